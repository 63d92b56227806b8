using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the hints shown after a lost level, each until the player has seen it.
/// </summary>
public class PostGameHintProvider : Singleton<PostGameHintProvider>
{
    [NamedText][SerializeField] private string[] m_hintTextKeys;

    private readonly List<string> m_seenHints = new List<string>();

    /// <summary>
    /// The text key of the first hint not yet seen, or null once all are seen.
    /// </summary>
    public string GetCurrentHint()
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

    public bool HasSeenHint(string hintTextKey)
    {
        return m_seenHints.Contains(hintTextKey);
    }

    /// <summary>
    /// The current hint counts as seen, so the next one becomes current.
    /// </summary>
    public void MarkCurrentHintAsSeen()
    {
        string hint = GetCurrentHint();
        if (hint != null)
        {
            m_seenHints.Add(hint);
        }
    }
}
