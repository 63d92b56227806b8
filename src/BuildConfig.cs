using System;
using UnityEngine;

/// <summary>
/// Settings of this build: the Android store it is made for and its build profile.
/// </summary>
public class BuildConfig : Singleton<BuildConfig>
{
    public enum AndroidAppStore
    {
        GooglePlay,
        Amazon
    }

    /// <summary>
    /// What differs between a development build and a release build.
    /// </summary>
    [Serializable]
    public class BuildProfile
    {
        [SerializeField]
        public string m_name;

        [SerializeField]
        public bool m_useAdjustSandbox;

        [SerializeField]
        public bool m_enableIAPs;
    }

    [SerializeField]
    private AndroidAppStore m_androidAppStore = AndroidAppStore.GooglePlay;

    [SerializeField]
    private BuildProfile m_currentBuildProfile = new BuildProfile();

    public AndroidAppStore GetAndroidAppStore()
    {
        return m_androidAppStore;
    }

    public BuildProfile GetCurrentBuildProfile()
    {
        return m_currentBuildProfile;
    }

    public bool GetAreIAPsEnabled()
    {
        return m_currentBuildProfile != null && m_currentBuildProfile.m_enableIAPs;
    }
}
