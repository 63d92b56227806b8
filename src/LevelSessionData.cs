/*
 * Holds the counters for one attempt, read and updated by the game as moves are made. Moves left
 * are the level's moves plus extra moves minus turns used. Score and special matches accumulate,
 * and the per-move piece count keeps growing until ClearCurrentMoveData. Subscribers to
 * OnPointsScored stay attached across StartNewLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// One attempt at a level. StartNewLevel resets all but the pre-game boost (chosen before the board is
// set up; only ClearBoostData removes it).
public class LevelSessionData
{
    public event Action<int, Transform, BoardEffects.EffectColor> OnPointsScored;

    private BoardTemplate m_board;

    private int m_movesForLevel;
    private int m_turnsUsed;
    private int m_invalidMovesTried;
    private int m_extraMoves;
    private int m_extremeMoveCount;

    private int m_score;
    private List<SpecialCombination> m_specialMatches = new List<SpecialCombination>();

    private int m_piecesClearedDuringCurrentMove;

    private int m_continuesUsed;

    /// <summary>
    /// These say why the round ended; StartNewLevel resets both to false.
    /// </summary>
    private bool m_didRoundEndBecauseNoValidMoves;
    private bool m_didRoundEndBecauseBombExploded;

    private BoostData m_preGameBoost;

    public void StartNewLevel(BoardTemplate board)
    {
        m_board = board;

        // This stays zero until SetNumberOfMovesForLevel, so GetMovesLeft reports 0 in between
        // unless extra moves were given.
        m_movesForLevel = 0;
        m_turnsUsed = 0;
        m_invalidMovesTried = 0;
        m_extraMoves = 0;
        m_extremeMoveCount = 0;

        m_score = 0;
        m_specialMatches.Clear();

        m_piecesClearedDuringCurrentMove = 0;

        m_continuesUsed = 0;

        m_didRoundEndBecauseNoValidMoves = false;
        m_didRoundEndBecauseBombExploded = false;
    }

    public BoardTemplate GetBoard()
    {
        return m_board;
    }

    // Set by the level's rules once the attempt has started.
    public void SetNumberOfMovesForLevel(int numberOfMoves)
    {
        m_movesForLevel = numberOfMoves;
    }

    public int GetMovesLeft()
    {
        // The result is floored at 0: 20 moves plus 5 extra with 27 turns used gives 0, not -2.
        // Turns are not capped, so the floor is needed.
        return Math.Max(0, m_movesForLevel + m_extraMoves - m_turnsUsed);
    }

    public void UseTurn()
    {
        m_turnsUsed++;
    }

    public void AddInvalidMoveTried()
    {
        m_invalidMovesTried++;
    }

    public void GiveExtraMoves(int numberOfMoves)
    {
        m_extraMoves += numberOfMoves;
    }

    public int GetExtremeMoveCount()
    {
        return m_extremeMoveCount;
    }

    public void UseExtremeMove()
    {
        // The count never drops below 0; with none left, the call does nothing.
        if (m_extremeMoveCount > 0)
        {
            m_extremeMoveCount--;
        }
    }

    public void ScorePoints(int points, Transform origin, BoardEffects.EffectColor effectColor)
    {
        // Points are added before listeners are told, so GetScore inside a handler already
        // includes them.
        m_score += points;

        if (OnPointsScored != null)
        {
            OnPointsScored(points, origin, effectColor);
        }
    }

    public int GetScore()
    {
        return m_score;
    }

    public void AddSpecialMatch(SpecialCombination specialCombination)
    {
        m_specialMatches.Add(specialCombination);
    }

    public void AddPiecesClearedDuringCurrentMove(int numberOfPieces)
    {
        // This keeps adding across calls until ClearCurrentMoveData or StartNewLevel resets it.
        m_piecesClearedDuringCurrentMove += numberOfPieces;
    }

    public int GetTotalPiecesClearedDuringCurrentMove()
    {
        return m_piecesClearedDuringCurrentMove;
    }

    public void ClearCurrentMoveData()
    {
        m_piecesClearedDuringCurrentMove = 0;
    }

    // Paid and free continues: the count picks the price tier of the next continue.
    public int GetNumberOfContinuesUsed()
    {
        return m_continuesUsed;
    }

    public void AddContinueUsed()
    {
        m_continuesUsed++;
    }

    // A continue earned by inviting friends; it is not counted, so it does not move the price tier on.
    public void InvitedFriendsForFreeContinue()
    {
    }

    public void SetDidRoundEndBecauseNoValidMoves(bool didRoundEnd)
    {
        m_didRoundEndBecauseNoValidMoves = didRoundEnd;
    }

    public void SetDidRoundEndBecauseBombExploded(bool didRoundEnd)
    {
        m_didRoundEndBecauseBombExploded = didRoundEnd;
    }

    public void SetPreGameBoostForCurrentAttempt(BoostData boost)
    {
        // The boost is kept through StartNewLevel, and passing null clears it just as
        // ClearBoostData does.
        m_preGameBoost = boost;
    }

    public BoostData GetSelectedPreGameBoost()
    {
        return m_preGameBoost;
    }

    public int GetSelectedPreGameBoostCostInBeans()
    {
        return GetSelectedPreGameBoostCostIn(PurchaseCurrency.SoftCurrency);
    }

    public int GetSelectedPreGameBoostCostInGems()
    {
        return GetSelectedPreGameBoostCostIn(PurchaseCurrency.HardCurrency);
    }

    private int GetSelectedPreGameBoostCostIn(PurchaseCurrency currency)
    {
        // The cost counts only in the boost's own currency, else 0. A boost costing 50 in
        // SoftCurrency gives beans 50 and gems 0, and no boost gives 0 for both.
        return m_preGameBoost != null && m_preGameBoost.GetPurchaseCurrency() == currency ? m_preGameBoost.GetCost() : 0;
    }

    public void ClearBoostData()
    {
        m_preGameBoost = null;
    }
}
