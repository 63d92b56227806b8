using Newtonsoft.Json;

/// <summary>
/// The player's saved settings.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class PlayerSettingsModel
{
    [JsonProperty("UnlockAllLevels")]
    private bool m_unlockAllLevels;

    /// <summary>
    /// Shows every level of the map as completed and playable (a test setting).
    /// </summary>
    public bool UnlockAllLevels
    {
        get
        {
            return m_unlockAllLevels;
        }
        set
        {
            m_unlockAllLevels = value;
        }
    }
}
