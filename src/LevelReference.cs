// A level set and a level's index in it; a null set is resolved to the current one when it is made.
public class LevelReference
{
    private readonly string m_levelSet;
    private readonly int m_index;

    public LevelReference(string levelSet, int index)
    {
        m_levelSet = ResolveLevelSet(levelSet);
        m_index = index;
    }

    // The name, else the session's current set (the default set until one is chosen), else "".
    public static string ResolveLevelSet(string levelSet)
    {
        if (levelSet == null && SessionData.Instance != null)
        {
            levelSet = SessionData.Instance.GetCurrentAreaSessionData().GetCurrentLevelSet();
        }

        return levelSet ?? string.Empty;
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
        return allAreaData != null ? allAreaData.GetMapTemplate().GetBoardForLevelIndex(m_index) : null;
    }

    public string GetId()
    {
        return m_levelSet + ":" + m_index;
    }

    public string GetHighScoreTableName()
    {
        return m_levelSet + "_" + m_index;
    }

    public override bool Equals(object obj)
    {
        LevelReference other = obj as LevelReference;
        return other != null && m_index == other.m_index && m_levelSet == other.m_levelSet;
    }

    public override int GetHashCode()
    {
        return (m_levelSet == null ? 0 : m_levelSet.GetHashCode()) * 31 + m_index;
    }
}
