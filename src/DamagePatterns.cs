using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the destroy patterns that special pieces and combinations set off: rows, columns, crosses,
/// areas and every piece of a type, hitting space after space with a delay.
/// </summary>
public class DamagePatterns : MonoBehaviour
{
    public enum DestroyStyle
    {
        None,
        Horizontal,
        Vertical,
        Cross,
        Area,
        AllOfType,
    }

    /// <summary>
    /// How many patterns are under way. The board waits for none before it goes on.
    /// </summary>
    private int m_runningPatterns;

    /// <summary>
    /// Clears (or damages) the spaces of the pattern around origin, width wide, scoring score for
    /// each, waiting delay between hits; comboIgnoreA and comboIgnoreB are left alone. effect is the
    /// effect already shown for the piece that set it off (may be null). Counts as running until it
    /// ends.
    /// </summary>
    public IEnumerator DoDestroyStyle(GameBoard board, DestroyStyle style, int width, string audioEvent, GameBoardSpace origin, int score, float delay, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, GameObject effect)
    {
        throw new NotImplementedException();
    }

    public bool IsRunning()
    {
        return m_runningPatterns > 0;
    }

    /// <summary>
    /// Forgets every pattern under way (the board has stopped their coroutines).
    /// </summary>
    public void TearDown()
    {
        StopAllCoroutines();
        m_runningPatterns = 0;
    }
}
