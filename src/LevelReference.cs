using System;

// A level set and a level's index in it; a null set is resolved to the current one when it is made.
public class LevelReference : IEquatable<LevelReference>
{
    private readonly string m_levelSet;
    private readonly int m_index;

    public LevelReference(string levelSet, int index)
    {
        m_levelSet = ResolveLevelSet(levelSet);
        m_index = index;
    }

    // The name, else the session's current set, else the default set, else "".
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

    // Null when the level set or the level does not exist.
    public BoardTemplate GetBoard()
    {
        AllAreaData allAreaData = AreaDataManager.Instance.GetAllAreaData(m_levelSet);
        if (allAreaData == null || allAreaData.GetMapTemplate() == null)
        {
            return null;
        }

        return allAreaData.GetMapTemplate().GetBoardForLevelIndex(m_index);
    }

    public string GetId()
    {
        return m_levelSet + ":" + m_index;
    }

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
