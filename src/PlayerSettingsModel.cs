using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class PlayerSettingsModel
{
    [JsonProperty("UnlockAllLevels")]
    private bool m_unlockAllLevels;

    // A test setting: every level shows as completed and playable.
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
