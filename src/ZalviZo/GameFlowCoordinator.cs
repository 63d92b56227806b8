using System;
using System.Collections;
using UnityEngine;

namespace ZalviZo
{
    // Leads the player from screen to screen: the map, the choice of a level, the round (in the game
    // scene) and its end (won, out of moves, lost). Other parts follow the round through its events.
    public class GameFlowCoordinator : Singleton<GameFlowCoordinator>
    {
        public event Action OnRoundBegin;
        public event Action OnRoundExit;
        public event Action OnRoundWinConditionsMet;

        [SerializeField]
        private GameObject m_preGamePopupPrefab;
        [SerializeField]
        private GameObject m_outOfMovesPopupPrefab;
        [SerializeField]
        private GameObject m_levelLostPopupPrefab;
        [SerializeField]
        private string m_gameSceneName = "Game";
        [SerializeField]
        private float m_roundWonExitDelay = 1.5f;

        private bool m_isRoundRunning;
        private bool m_isMainPartOfRoundOver;
        private bool m_loadingAlreadyVisitedArea;
        private bool m_showLevelComplete;

        private void Start()
        {
            Singleton<UIPopupManager>.Instance.PopupWasDismissed += HandlePopupWasDismissed;
        }

        public bool IsRoundRunning()
        {
            return m_isRoundRunning;
        }

        // True once the round has been won or lost (or ran out of moves until a continue).
        public bool IsMainPartOfRoundOver()
        {
            return m_isMainPartOfRoundOver;
        }

        // The area about to be loaded has been visited before: its map intro is not played.
        public void SetLoadingAlreadyVisitedArea()
        {
            m_loadingAlreadyVisitedArea = true;
        }

        public void SelectLevel(LevelReference levelReference, bool skipPreGamePopup)
        {
            Singleton<SelectedLevel>.Instance.Set(levelReference);
            LevelSessionData levelSession = Singleton<SessionData>.Instance.GetCurrentLevelSessionData();
            levelSession.StartNewLevel(levelReference.GetBoard());
            levelSession.ClearBoostData();

            if (skipPreGamePopup)
            {
                BeginRound();
            }
            else
            {
                Singleton<UIPopupManager>.Instance.DisplayPopup(m_preGamePopupPrefab);
            }
        }

        // Shows the map of the area the player's progress is in (with its intro on a first visit).
        public void TryShowMapScreen()
        {
            if (Singleton<SceneTransitionManager>.Instance.IsShowing())
            {
                return;
            }

            AreaSessionData areaSession = Singleton<SessionData>.Instance.GetCurrentAreaSessionData();
            string levelSet = areaSession.GetCurrentLevelSet();
            int progress = Singleton<AreaDataManager>.Instance.GetLevelProgressForLevelSet(levelSet);
            areaSession.SetAreaDefinitionIndex(Singleton<AreaDataManager>.Instance.GetAllAreaData(levelSet).GetAreaIndexFor(progress));
            LoadMap();
        }

        private void LoadMap()
        {
            string sceneName = Singleton<SessionData>.Instance.GetCurrentAreaSessionData().GetCurrentlySelectedAreaDefinition().GetSceneName();
            Singleton<SceneTransitionManager>.Instance.LoadScene(sceneName, HandleMapLoaded);
        }

        private void HandleMapLoaded()
        {
            AreaSessionData areaSession = Singleton<SessionData>.Instance.GetCurrentAreaSessionData();
            string visitedKey = "VisitedArea_" + areaSession.GetCurrentLevelSet() + "_" + areaSession.GetAreaDefinitionIndex();
            bool firstVisit = !m_loadingAlreadyVisitedArea && PlayerPrefsWrapper.GetInt(visitedKey) == 0;
            m_loadingAlreadyVisitedArea = false;
            PlayerPrefsWrapper.SetInt(visitedKey, 1);
            PlayerPrefsWrapper.Save();

            MapSequenceController sequences = Singleton<MapSequenceController>.Instance;
            if (m_showLevelComplete)
            {
                m_showLevelComplete = false;
                sequences.StartCoroutine(DoLevelCompleteSequence(sequences, areaSession));
            }
            else if (firstVisit)
            {
                sequences.StartCoroutine(sequences.DoMapIntroSequence());
            }
        }

        // The last level of an area plays the outro and then shows the next area's map.
        private IEnumerator DoLevelCompleteSequence(MapSequenceController sequences, AreaSessionData areaSession)
        {
            string levelSet = areaSession.GetCurrentLevelSet();
            AllAreaData allAreaData = Singleton<AreaDataManager>.Instance.GetAllAreaData(levelSet);
            int nextLevel = Singleton<AreaDataManager>.Instance.GetLevelProgressForLevelSet(levelSet);
            int nextArea = areaSession.GetAreaDefinitionIndex() + 1;
            AreaMap areaMap = FindObjectOfType<AreaMap>();
            areaMap.PlacePlayerAvatarAtLevel(nextLevel - 1);

            if (nextArea < allAreaData.GetNumAreas() && allAreaData.GetAreaIndexFor(nextLevel) == nextArea && areaMap.GetNextWorldMarker() != null)
            {
                yield return sequences.StartCoroutine(sequences.DoMapOutroSequence(areaMap.GetNextWorldMarker()));
                TryShowMapScreen();
            }
            else
            {
                yield return sequences.StartCoroutine(sequences.DoLevelCompleteSequence());
            }
        }

        // Loads the game scene, raises OnRoundBegin and sets its board up for the selected level.
        public void BeginRound()
        {
            m_isRoundRunning = true;
            m_isMainPartOfRoundOver = false;
            Singleton<SceneTransitionManager>.Instance.LoadScene(m_gameSceneName, HandleGameSceneLoaded);
        }

        private void HandleGameSceneLoaded()
        {
            // Raised before the board is set up: listeners stop what an earlier round left running.
            if (OnRoundBegin != null)
            {
                OnRoundBegin();
            }

            GameBoard board = FindObjectOfType<GameBoard>();
            board.SetUp();
            // An idle player is shown a move from the start, as after every move.
            board.ShowHints();
        }

        // The rules found the level's goals met: stars from the score, progress saved, then the map.
        public void HandleRoundWinConditionsMet()
        {
            if (m_isMainPartOfRoundOver)
            {
                return;
            }
            m_isMainPartOfRoundOver = true;

            LevelReference level = Singleton<SelectedLevel>.Instance.Get();
            BoardTemplate board = level.GetBoard();
            int score = Singleton<SessionData>.Instance.GetCurrentLevelSessionData().GetScore();
            int stars = 0;
            foreach (int starScore in board.m_starScores ?? new int[0])
            {
                if (score >= starScore)
                {
                    stars++;
                }
            }

            SaveData saveData = Singleton<SaveData>.Instance;
            int progressBefore = saveData.ProgressModel.GetNextLevelToComplete(level.GetLevelSet());
            saveData.ProgressModel.CompleteLevel(level, Math.Min(stars, 3));
            m_showLevelComplete = saveData.ProgressModel.GetNextLevelToComplete(level.GetLevelSet()) > progressBefore;
            if (board.m_boardTutorial != null)
            {
                saveData.TutorialProgressModel.SetIsTutorialComplete(board.m_boardTutorial.GetId(), true);
            }
            if (score > (saveData.StatusModel.GetHighScoreForLevel(level.GetHighScoreTableName()) ?? 0))
            {
                saveData.StatusModel.SetHighScoreForLevel(level.GetHighScoreTableName(), score);
            }
            saveData.SaveModels(SaveData.SaveType.SyncUpToServer, false);

            if (OnRoundWinConditionsMet != null)
            {
                OnRoundWinConditionsMet();
            }

            StartCoroutine(ExitRoundAfterWin());
        }

        private IEnumerator ExitRoundAfterWin()
        {
            yield return new WaitForSeconds(m_roundWonExitDelay);

            while (Singleton<UIPopupManager>.Instance.IsCurrentlyShowingPopup)
            {
                yield return null;
            }

            ExitRound();
        }

        public void HandleContinueUsed()
        {
            m_isMainPartOfRoundOver = false;
        }

        public void ShowOutOfMovesPopup()
        {
            m_isMainPartOfRoundOver = true;
            Singleton<UIPopupManager>.Instance.DisplayPopup(m_outOfMovesPopupPrefab);
        }

        // The round is lost; once the popup is dismissed the player goes back to the map.
        public void ShowLevelLostPopup()
        {
            m_isMainPartOfRoundOver = true;
            Singleton<UIPopupManager>.Instance.DisplayPopup(m_levelLostPopupPrefab);
        }

        private void HandlePopupWasDismissed(UIPopUp popup)
        {
            if (m_isRoundRunning && popup.Data.Prefab == m_levelLostPopupPrefab)
            {
                ExitRound();
            }
        }

        private void ExitRound()
        {
            m_isRoundRunning = false;
            Singleton<SessionData>.Instance.GetCurrentLevelSessionData().ClearBoostData();

            if (OnRoundExit != null)
            {
                OnRoundExit();
            }

            FindObjectOfType<GameBoard>().TearDown();
            LoadMap();
        }
    }
}
