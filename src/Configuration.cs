using Newtonsoft.Json;

// The game's tuning data; Current is an empty one until another is set.
[JsonObject(MemberSerialization.OptIn)]
public class Configuration
{
    private static Configuration s_current;

    [JsonProperty]
    public MiscData MiscData = new MiscData();

    public static Configuration Current
    {
        get
        {
            if (s_current == null)
            {
                s_current = new Configuration();
            }
            return s_current;
        }
        set
        {
            s_current = value;
        }
    }

    public static Configuration FromJson(string json)
    {
        Configuration configuration = JsonConvert.DeserializeObject<Configuration>(json);
        if (configuration != null && configuration.MiscData == null)
        {
            configuration.MiscData = new MiscData();
        }
        return configuration;
    }
}
