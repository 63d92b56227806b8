using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WingroveAudio;

public class DamagePatterns : MonoBehaviour
{
    // Horizontal/Vertical: width rows/columns centred on the origin; Cross: both; Area: every space
    // within width of the origin (width 1: 3x3); AllOfType: every piece of the combined partner's
    // type (the most common type without one).
    public enum DestroyStyle
    {
        None,
        Horizontal,
        Vertical,
        Cross,
        Area,
        AllOfType,
    }

    private int m_runningPatterns;

    // Clears (or damages) the pattern's spaces around origin nearest first, scoring score for each
    // piece, delay seconds apart. The two combo spaces are left to the board. Started on the board.
    public IEnumerator DoDestroyStyle(GameBoard board, DestroyStyle style, int width, string audioEvent, GameBoardSpace origin, int score, float delay, GameBoardSpace comboIgnoreA, GameBoardSpace comboIgnoreB, GameObject effect)
    {
        m_runningPatterns++;
        WingroveRoot.Instance.PostEvent(audioEvent);

        PieceType type = board.GetMostCommonType();
        foreach (GameBoardSpace partner in new[] { comboIgnoreA, comboIgnoreB })
        {
            if (partner != null && partner.GetPieceModification() == null && partner.IsFilled() && partner.GetActivePiece().IsMatchable())
            {
                type = partner.GetPieceType();
            }
        }

        int ox = origin.GetX();
        int oy = origin.GetY();
        List<GameBoardSpace> hits = new List<GameBoardSpace>();
        foreach (GameBoardSpace gbs in board.GetSpaces())
        {
            int dx = Math.Abs(gbs.GetX() - ox);
            int dy = Math.Abs(gbs.GetY() - oy);
            bool row = gbs.GetY() - oy >= -(width - 1) / 2 && gbs.GetY() - oy <= width / 2;
            bool column = gbs.GetX() - ox >= -(width - 1) / 2 && gbs.GetX() - ox <= width / 2;
            if (gbs != comboIgnoreA && gbs != comboIgnoreB && gbs.IsFilled() &&
                (style == DestroyStyle.Horizontal && row || style == DestroyStyle.Vertical && column || style == DestroyStyle.Cross && (row || column)
                || style == DestroyStyle.Area && dx <= width && dy <= width || style == DestroyStyle.AllOfType && gbs.GetPieceType() == type))
            {
                hits.Add(gbs);
            }
        }
        hits.Sort((a, b) => (Math.Abs(a.GetX() - ox) + Math.Abs(a.GetY() - oy)).CompareTo(Math.Abs(b.GetX() - ox) + Math.Abs(b.GetY() - oy)));

        foreach (GameBoardSpace gbs in hits)
        {
            if (delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            if (gbs.IsFilled())
            {
                board.Score(gbs, score);
                yield return board.StartCoroutine(board.ClearSpaceRegular(gbs, comboIgnoreA, comboIgnoreB, false));
            }
        }
        m_runningPatterns--;
    }

    public bool IsRunning()
    {
        return m_runningPatterns > 0;
    }

    // The board has stopped the patterns' coroutines (they run on the board).
    public void TearDown()
    {
        m_runningPatterns = 0;
    }
}
