/*
 * Serialized build settings: the targeted Android store and a profile of flags.
 * GetCurrentBuildProfile returns the stored object itself, so changing its public fields also
 * changes what GetAreIAPsEnabled reports.
 */
using System;
using UnityEngine;

public class BuildConfig : Singleton<BuildConfig>
{
    public enum AndroidAppStore
    {
        GooglePlay,
        Amazon
    }

    [Serializable]
    public class BuildProfile
    {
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
        return m_currentBuildProfile.m_enableIAPs;
    }
}
