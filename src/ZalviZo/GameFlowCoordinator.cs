using System;
using UnityEngine;

namespace ZalviZo
{
    /// <summary>
    /// Leads the player from screen to screen: the map, the choice of a level, the round and its
    /// end (won, out of moves, lost). Other parts follow the round through its events.
    /// </summary>
    public class GameFlowCoordinator : Singleton<GameFlowCoordinator>
    {
        /// <summary>Raised when a round begins.</summary>
        public event Action OnRoundBegin;

        /// <summary>Raised when the player leaves a round (back to the map).</summary>
        public event Action OnRoundExit;

        /// <summary>Raised when the round's win conditions have been met.</summary>
        public event Action OnRoundWinConditionsMet;

        private bool m_isRoundRunning;
        private bool m_isMainPartOfRoundOver;
        private bool m_loadingAlreadyVisitedArea;

        /// <summary>
        /// True from the beginning of a round until the player leaves it.
        /// </summary>
        public bool IsRoundRunning()
        {
            return m_isRoundRunning;
        }

        /// <summary>
        /// True once the round has been won or lost (its end sequence may still be playing).
        /// </summary>
        public bool IsMainPartOfRoundOver()
        {
            return m_isMainPartOfRoundOver;
        }

        /// <summary>
        /// Marks that the area about to be loaded has been visited before, so its map intro is not
        /// played again.
        /// </summary>
        public void SetLoadingAlreadyVisitedArea()
        {
            m_loadingAlreadyVisitedArea = true;
        }

        public bool GetIsLoadingAlreadyVisitedArea()
        {
            return m_loadingAlreadyVisitedArea;
        }

        /// <summary>
        /// The player chose a level on the map: it becomes the selected level and its pre-game
        /// popup is shown.
        /// </summary>
        public void SelectLevel(LevelReference levelReference, bool showPreGamePopup)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Leaves the start screen for the map of the current area (with its intro on a first
        /// visit).
        /// </summary>
        public void TryShowMapScreen()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Begins the round of the selected level and raises OnRoundBegin.
        /// </summary>
        public void BeginRound()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A continue was used: the round goes on with the extra moves.
        /// </summary>
        public void HandleContinueUsed()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the out-of-moves popup (again).
        /// </summary>
        public void ShowOutOfMovesPopup()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the level-lost popup.
        /// </summary>
        public void ShowLevelLostPopup()
        {
            throw new NotImplementedException();
        }
    }
}
