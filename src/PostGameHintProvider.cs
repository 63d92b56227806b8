/*
 * Walks m_hintTextKeys in order and treats the first key not in m_seenHints as current, so marking
 * a hint seen moves on to the next. Once every key is seen there is no current hint and marking
 * does nothing; the seen list is held in memory only.
 */
using System.Collections.Generic;
using UnityEngine;

// The hints shown after a lost level, each until the player has seen it.
public class PostGameHintProvider : Singleton<PostGameHintProvider>
{
    [NamedText][SerializeField] private string[] m_hintTextKeys;

    private readonly List<string> m_seenHints = new List<string>();

    private string GetCurrentHint()
    {
        if (m_hintTextKeys != null)
        {
            foreach (string hint in m_hintTextKeys)
            {
                if (!m_seenHints.Contains(hint))
                {
                    return hint;
                }
            }
        }
        return null;
    }

    public void MarkCurrentHintAsSeen()
    {
        string hint = GetCurrentHint();
        if (hint != null)
        {
            m_seenHints.Add(hint);
        }
    }
}
