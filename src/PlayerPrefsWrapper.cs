using UnityEngine;

/// <summary>
/// The game's access to the engine's persistent key/value store.
/// </summary>
public static class PlayerPrefsWrapper
{
    /// <summary>
    /// The stored int, or defaultValue (0) when the key is not there.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}
