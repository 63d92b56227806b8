/*
 * Moves and zooms a tk2d camera with HOTween tweens. FocusOn and FocusOnImmediate tween the moved
 * transform to a target's local x and y, and the zoom factor to the requested zoom times a base.
 * Return tweens back to the origin and the base zoom. The base is the first ZoomSetting whose
 * aspect ratio the screen's width/height meets, or 1 if none match. It is recomputed on enable and
 * on orientation change, and an orientation change refocuses on the current target. Each move
 * first kills the tweens already running on the camera and the transform.
 */
using System;
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;
using System.Linq;
using ZalviZo;

public class CameraSwitcher : MonoBehaviour
{
    [SerializeField] private float m_tweenDuration = 1f;
    [SerializeField] private tk2dCamera m_2dCamera;
    [SerializeField] private Transform m_transformToMove;
    /// <summary>
    /// The first match wins, so entries should run from widest ratio to narrowest. At 1920x1080
    /// (1.78), the list [1.7→1.2, 1.3→1.0] gives base 1.2.
    /// </summary>
    [SerializeField] private ZoomSetting[] m_zoomSettings;

    [Serializable]
    private class ZoomSetting
    {
        [SerializeField] public float m_aspectRatio;
        [SerializeField] public float m_zoomBase;
    }

    /// <summary>
    /// Remembered so an orientation change can refocus; cleared by Return.
    /// </summary>
    private GameObject m_currentZoomTarget;
    private float m_currentZoomAmount;
    private float m_currentZoomBase;

    void OnEnable()
    {
        // With no separate transform assigned, the camera's own transform is moved.
        if (m_transformToMove == null)
        {
            m_transformToMove = m_2dCamera.transform;
        }

        m_currentZoomBase = 1f;
        foreach (ZoomSetting zs in m_zoomSettings)
        {
            if ((float)Screen.width / (float)Screen.height >= zs.m_aspectRatio)
            {
                m_currentZoomBase = zs.m_zoomBase;
                break;
            }
        }

        if (m_2dCamera == null)
        {
            DebugLog.LogError("Camera switcher has lost reference to camera!");
        }

        // Stops any tweens left over from before the disable, then snaps the position and zoom to
        // neutral.
        Tweener[] camera2dTweeners = HOTween.GetTweenersByTarget(m_2dCamera, true).ToArray();
        foreach (Tweener tw in camera2dTweeners)
        {
            tw.Kill();
        }

        Tweener[] cameraMoveTweens = HOTween.GetTweenersByTarget(m_transformToMove, true).ToArray();
        foreach (Tweener tw in cameraMoveTweens)
        {
            tw.Kill();
        }

        if (Singleton<RunTimeOrientationChangeDetector>.Instance != null)
            Singleton<RunTimeOrientationChangeDetector>.Instance.OnOrientationChanged += HandleOrientationChanged;

        m_transformToMove.localPosition = Vector3.zero;
        m_2dCamera.ZoomFactor = m_currentZoomBase;
    }

    void OnDisable()
    {
        if (Singleton<RunTimeOrientationChangeDetector>.Instance != null)
            Singleton<RunTimeOrientationChangeDetector>.Instance.OnOrientationChanged -= HandleOrientationChanged;
    }

    void HandleOrientationChanged (DeviceOrientation orientation)
    {
        m_currentZoomBase = 1f;
        foreach (ZoomSetting zs in m_zoomSettings)
        {
            if ((float)Screen.width / (float)Screen.height >= zs.m_aspectRatio)
            {
                m_currentZoomBase = zs.m_zoomBase;
                break;
            }
        }

        if (m_currentZoomTarget != null)
        {
            // Uses a near-zero duration so the view jumps to the recomputed framing.
            FocusOnImmediate(m_currentZoomTarget, m_currentZoomAmount);
        }
        else
        {
            m_2dCamera.ZoomFactor = m_currentZoomBase;
        }
    }

    public void FocusOn(GameObject go, float zoom)
    {
        StartCoroutine(DoFocus(go, zoom, m_tweenDuration));
    }

    public void FocusOnImmediate(GameObject go, float zoom)
    {
        StartCoroutine(DoFocus(go, zoom, 0.01f));
    }
	
	private IEnumerator DoFocus(GameObject go, float zoom, float duration)
    {
        // The target's position is read at the end of the frame, after the frame's updates have
        // run.
        yield return new WaitForEndOfFrame();

        m_currentZoomTarget = go;
        m_currentZoomAmount = zoom;

		Vector3 pos = m_transformToMove.transform.localPosition;

        // Copies only x and y; the moved transform keeps its own z.
        pos.x = go.transform.localPosition.x;
        pos.y = go.transform.localPosition.y;

        Tweener[] camera2dTweeners = HOTween.GetTweenersByTarget(m_2dCamera, true).ToArray();
        foreach (Tweener tw in camera2dTweeners)
        {
            tw.Kill();
        }

        Tweener[] cameraMoveTweens = HOTween.GetTweenersByTarget(m_transformToMove, true).ToArray();
        foreach (Tweener tw in cameraMoveTweens)
        {
            tw.Kill();
        }

        HOTween.To(m_transformToMove, duration, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseInOutQuad));
        // The zoom is scaled by the aspect base: zoom 2 with base 1.2 tweens ZoomFactor to 2.4.
        HOTween.To(m_2dCamera, duration, new TweenParms().Prop("ZoomFactor", zoom * m_currentZoomBase).Ease(EaseType.EaseInOutQuad));
    }

    public void Return()
    {
        Tweener[] camera2dTweeners = HOTween.GetTweenersByTarget(m_2dCamera, true).ToArray();
        foreach (Tweener tw in camera2dTweeners)
        {
            tw.Kill();
        }

        Tweener[] cameraMoveTweens = HOTween.GetTweenersByTarget(m_transformToMove, true).ToArray();
        foreach (Tweener tw in cameraMoveTweens)
        {
            tw.Kill();
        }

        // With the target cleared, a later orientation change only resets the zoom instead of
        // refocusing.
        if (m_currentZoomTarget != null)
            m_currentZoomTarget = null;

        // The duration is fixed at 1 second, independent of m_tweenDuration.
        HOTween.To(m_transformToMove, 1f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseInOutQuad));
        HOTween.To(m_2dCamera, 1f, new TweenParms().Prop("ZoomFactor", m_currentZoomBase).Ease(EaseType.EaseInOutQuad));
    }
}
