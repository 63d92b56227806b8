using System;

/// <summary>
/// Names one level: a level set and the zero-based index of the level in it. A null level set
/// means the level set the player is in now, and is resolved when the reference is made, so two
/// references to the same level are equal whichever way they were made.
/// </summary>
public class LevelReference : IEquatable<LevelReference>
{
    private readonly string m_levelSet;
    private readonly int m_index;

    public LevelReference(string levelSet, int index)
    {
        m_levelSet = ResolveLevelSet(levelSet);
        m_index = index;
    }

    /// <summary>
    /// The name itself when there is one; otherwise the current level set of the session, or the
    /// default level set when there is no session; an empty name when there is neither.
    /// </summary>
    public static string ResolveLevelSet(string levelSet)
    {
        if (levelSet != null)
        {
            return levelSet;
        }

        SessionData sessionData = SessionData.Instance;
        if (sessionData != null)
        {
            string current = sessionData.GetCurrentAreaSessionData().GetCurrentLevelSet();
            if (current != null)
            {
                return current;
            }
        }

        AreaDataManager areaDataManager = AreaDataManager.Instance;
        if (areaDataManager != null)
        {
            string defaultLevelSet = areaDataManager.GetDefaultLevelSet();
            if (defaultLevelSet != null)
            {
                return defaultLevelSet;
            }
        }

        return string.Empty;
    }

    public string GetLevelSet()
    {
        return m_levelSet;
    }

    public int GetIndex()
    {
        return m_index;
    }

    /// <summary>
    /// The board of this level from its level set's map template (a downloaded replacement wins);
    /// null when the level set or the level does not exist.
    /// </summary>
    public BoardTemplate GetBoard()
    {
        AllAreaData allAreaData = AreaDataManager.Instance.GetAllAreaData(m_levelSet);
        if (allAreaData == null || allAreaData.GetMapTemplate() == null)
        {
            return null;
        }

        return allAreaData.GetMapTemplate().GetBoardForLevelIndex(m_index);
    }

    /// <summary>
    /// A readable id, e.g. "main:4" for the fifth level of the set "main".
    /// </summary>
    public string GetId()
    {
        return m_levelSet + ":" + m_index;
    }

    /// <summary>
    /// The name under which high scores of this level are kept, e.g. "main_4".
    /// </summary>
    public string GetHighScoreTableName()
    {
        return m_levelSet + "_" + m_index;
    }

    public bool Equals(LevelReference other)
    {
        if (ReferenceEquals(other, null))
        {
            return false;
        }

        return m_index == other.m_index && string.Equals(m_levelSet, other.m_levelSet, StringComparison.Ordinal);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as LevelReference);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(StringComparer.Ordinal.GetHashCode(m_levelSet), m_index);
    }

    public static bool operator ==(LevelReference a, LevelReference b)
    {
        if (ReferenceEquals(a, null))
        {
            return ReferenceEquals(b, null);
        }

        return a.Equals(b);
    }

    public static bool operator !=(LevelReference a, LevelReference b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return "[LevelReference " + GetId() + "]";
    }
}
