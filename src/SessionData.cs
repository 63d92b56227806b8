using UnityEngine;

// The state of this run only (not saved): the area and level set, and the level being played.
public class SessionData : Singleton<SessionData>
{
    private AreaSessionData m_areaSessionData = new AreaSessionData();
    private LevelSessionData m_levelSessionData = new LevelSessionData();

    public AreaSessionData GetCurrentAreaSessionData()
    {
        return m_areaSessionData;
    }

    public LevelSessionData GetCurrentLevelSessionData()
    {
        return m_levelSessionData;
    }
}
