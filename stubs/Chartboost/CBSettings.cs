// Stand-in for the Chartboost SDK's settings asset (CBSettings): holds the ids set on it; written
// for this project, not the SDK's code.
using UnityEngine;

namespace ChartboostSDK
{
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
}
