// Stand-in for the Chartboost ads SDK (namespace ChartboostSDK): nothing loads or shows by itself;
// the host makes interstitials cached or failed and plays them through with the Simulate* methods,
// which raise the SDK's events. Written for this project, not the SDK's code.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        Internal,
        InternetUnavailable,
        TooManyConnections,
        WrongOrientation,
        FirstSessionInterstitialsDisabled,
        NetworkFailure,
        NoAdFound,
        SessionNotStarted,
        ImpressionAlreadyVisible,
        UserCancellation,
        InvalidLocation,
        Unknown
    }

    public static class Chartboost
    {
        private static readonly HashSet<CBLocation> s_cached = new HashSet<CBLocation>();
        private static readonly List<string> s_calls = new List<string>();

        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;

        public static bool hasInterstitial(CBLocation location)
        {
            return s_cached.Contains(location);
        }

        // Records the request; a load only ever completes through SimulateCached/SimulateLoadFailed.
        public static void cacheInterstitial(CBLocation location)
        {
            s_calls.Add("cacheInterstitial " + location);
        }

        // A cached interstitial is shown (display raised, no longer cached); otherwise the load
        // fails with NoAdFound.
        public static void showInterstitial(CBLocation location)
        {
            s_calls.Add("showInterstitial " + location);
            if (s_cached.Remove(location))
            {
                IsShowing = true;
                Raise(didDisplayInterstitial, location);
            }
            else
            {
                Action<CBLocation, CBImpressionError> handler = didFailToLoadInterstitial;
                if (handler != null)
                {
                    handler(location, CBImpressionError.NoAdFound);
                }
            }
        }

        // Host/tests: every call as "method location", oldest first.
        public static IList<string> Calls
        {
            get { return s_calls.AsReadOnly(); }
        }

        // Host/tests: an interstitial is on screen (between display and dismiss/close).
        public static bool IsShowing { get; private set; }

        // Host: an interstitial for location has loaded (didCacheInterstitial raised).
        public static void SimulateCached(CBLocation location)
        {
            s_cached.Add(location);
            Raise(didCacheInterstitial, location);
        }

        // Host: loading for location failed (didFailToLoadInterstitial raised).
        public static void SimulateLoadFailed(CBLocation location, CBImpressionError error)
        {
            s_cached.Remove(location);
            Action<CBLocation, CBImpressionError> handler = didFailToLoadInterstitial;
            if (handler != null)
            {
                handler(location, error);
            }
        }

        public static void SimulateDisplay(CBLocation location)
        {
            s_cached.Remove(location);
            IsShowing = true;
            Raise(didDisplayInterstitial, location);
        }

        public static void SimulateClick(CBLocation location)
        {
            Raise(didClickInterstitial, location);
        }

        public static void SimulateDismiss(CBLocation location)
        {
            IsShowing = false;
            Raise(didDismissInterstitial, location);
        }

        public static void SimulateClose(CBLocation location)
        {
            IsShowing = false;
            Raise(didCloseInterstitial, location);
        }

        // Clears the cache, the records and every event subscriber.
        public static void Reset()
        {
            s_cached.Clear();
            s_calls.Clear();
            IsShowing = false;
            didCacheInterstitial = null;
            didFailToLoadInterstitial = null;
            didDisplayInterstitial = null;
            didDismissInterstitial = null;
            didCloseInterstitial = null;
            didClickInterstitial = null;
        }

        private static void Raise(Action<CBLocation> handler, CBLocation location)
        {
            if (handler != null)
            {
                handler(location);
            }
        }
    }

    public sealed class CBLocation
    {
        private static readonly Dictionary<string, CBLocation> s_locations = new Dictionary<string, CBLocation>();

        public static readonly CBLocation Default = locationFromName("Default");
        public static readonly CBLocation Startup = locationFromName("Startup");
        public static readonly CBLocation GameScreen = locationFromName("Game Screen");
        public static readonly CBLocation LevelComplete = locationFromName("Level Complete");

        private readonly string m_name;

        private CBLocation(string name)
        {
            m_name = name;
        }

        public static CBLocation locationFromName(string name)
        {
            CBLocation location;
            if (!s_locations.TryGetValue(name, out location))
            {
                location = new CBLocation(name);
                s_locations[name] = location;
            }
            return location;
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
