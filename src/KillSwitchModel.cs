/*
 * Holds the deserialized switch values from the m_data JSON property and answers lookups by key,
 * treating any missing key as enabled after logging a warning.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class KillSwitchModel
{
    [JsonProperty]
    private Dictionary<string, bool> m_data;

    public bool GetIsEnabled(string key)
    {
        if (m_data.ContainsKey(key))
        {
            return m_data[key];
        }

        DebugLog.LogWarning("KillSwitchModel has no value for " + key + ", enabling by default");
        return true;
    }

    public override string ToString()
    {
        string debugString = "KillSwitchModel: \n";
        foreach(string key in m_data.Keys)
        {
            // One line per key, for debug output.
            debugString += "key == " + key + ", value == " + m_data[key] + "\n";
        }
        return debugString;
    }
}
