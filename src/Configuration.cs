// The game's tuning data; Current is an empty one until another is set.
public class Configuration
{
    private static Configuration s_current;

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
}
