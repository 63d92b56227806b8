// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): nothing loads or shows by itself;
// the host makes interstitials cached or failed and plays them through with the Simulate* methods,
// which raise the SDK's events. Written for this project, not the SDK's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        NetworkFailure,
        NoAdFound
    }

    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string m_name;

        private CBLocation(string name)
        {
            m_name = name;
        }

        public override string ToString()
        {
            return m_name;
        }
    }

    public class CBSettings : ScriptableObject
    {
        public string androidAppId;
        public string androidAppSecret;
        public string iOSAppId;
        public string iOSAppSecret;
        public string amazonAppId;
        public string amazonAppSecret;

        public int AndroidPlatformIndex { get; private set; }

        public void SetAndroidPlatformIndex(int index)
        {
            AndroidPlatformIndex = index;
        }
    }

    public static class Chartboost
    {
        private static readonly HashSet<CBLocation> s_cached = new HashSet<CBLocation>();
        private static readonly List<string> s_calls = new List<string>();

        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;

        public static bool hasInterstitial(CBLocation location)
        {
            return s_cached.Contains(location);
        }

        // Recorded only: a load completes through SimulateCached or SimulateLoadFailed.
        public static void cacheInterstitial(CBLocation location)
        {
            s_calls.Add("cacheInterstitial " + location);
        }

        // A cached interstitial is shown (no longer cached); otherwise the load fails, NoAdFound.
        public static void showInterstitial(CBLocation location)
        {
            s_calls.Add("showInterstitial " + location);
            if (s_cached.Remove(location))
            {
                IsShowing = true;
                didDisplayInterstitial?.Invoke(location);
            }
            else
            {
                didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
            }
        }

        // Host/tests: every call as "method location", oldest first.
        public static IList<string> Calls => s_calls.AsReadOnly();

        // Host/tests: an interstitial is on screen (between display and dismiss).
        public static bool IsShowing { get; private set; }

        // Host: an interstitial for location has loaded.
        public static void SimulateCached(CBLocation location)
        {
            s_cached.Add(location);
        }

        public static void SimulateLoadFailed(CBLocation location, CBImpressionError error)
        {
            s_cached.Remove(location);
            didFailToLoadInterstitial?.Invoke(location, error);
        }

        // Host: the player closes the ad (dismiss, then close).
        public static void SimulateClose(CBLocation location)
        {
            IsShowing = false;
            didDismissInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
        }

        // Clears the cache, the records and every event subscriber.
        public static void Reset()
        {
            s_cached.Clear();
            s_calls.Clear();
            IsShowing = false;
            didFailToLoadInterstitial = null;
            didDisplayInterstitial = null;
            didDismissInterstitial = null;
            didCloseInterstitial = null;
        }
    }
}
