using UnityEngine;

/// <summary>
/// What the game keeps for this run of the app only (nothing here is saved): the area and level
/// set the player is in, and the state of the level being played.
/// </summary>
public class SessionData : Singleton<SessionData>
{
    private AreaSessionData m_areaSessionData = new AreaSessionData();
    private LevelSessionData m_levelSessionData = new LevelSessionData();

    public AreaSessionData GetCurrentAreaSessionData()
    {
        return m_areaSessionData;
    }

    /// <summary>
    /// The same object for the whole run; StartNewLevel resets it for each attempt.
    /// </summary>
    public LevelSessionData GetCurrentLevelSessionData()
    {
        return m_levelSessionData;
    }
}
