/*
 * Polls Screen.orientation every frame and raises OnOrientationChanged with the matching
 * DeviceOrientation whenever it differs from the last value seen.
 */
using System;
using UnityEngine;

public class RunTimeOrientationChangeDetector : Singleton<RunTimeOrientationChangeDetector>
{
    public event Action<DeviceOrientation> OnOrientationChanged;

    private ScreenOrientation m_lastOrientation;

    private void Awake()
    {
        // Taking the starting orientation here means no event fires for the orientation the app
        // opens in.
        m_lastOrientation = Screen.orientation;
    }

    private void Update()
    {
        ScreenOrientation orientation = Screen.orientation;
        if (orientation != m_lastOrientation)
        {
            // The new value is stored before the event is raised, so each change is reported once
            // even if a handler throws.
            m_lastOrientation = orientation;

            if (OnOrientationChanged != null)
            {
                OnOrientationChanged(ToDeviceOrientation(orientation));
            }
        }
    }

    private static DeviceOrientation ToDeviceOrientation(ScreenOrientation orientation)
    {
        switch (orientation)
        {
            case ScreenOrientation.Portrait:
                return DeviceOrientation.Portrait;
            case ScreenOrientation.PortraitUpsideDown:
                return DeviceOrientation.PortraitUpsideDown;
            case ScreenOrientation.LandscapeLeft:
                return DeviceOrientation.LandscapeLeft;
            case ScreenOrientation.LandscapeRight:
                return DeviceOrientation.LandscapeRight;
            default:
                // Any other value, such as the auto-rotation settings, maps to Unknown.
                return DeviceOrientation.Unknown;
        }
    }
}
