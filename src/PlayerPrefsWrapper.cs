/*
 * Passes integer reads and writes and the save call straight through to Unity's PlayerPrefs, with
 * reads defaulting to 0.
 */
using UnityEngine;

public static class PlayerPrefsWrapper
{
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
