/*
 * Drives CameraSwitcher against a tk2dCamera: focusing on a cell tweens position and zoom, a
 * change of orientation re-picks the zoom base while focused, and Return goes back to the origin
 * at the new base. The camera object is built inactive so its private settings are in place before
 * its components wake.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FlowCameraTests : GameTest
{
	[Fact]
	public void FocusTweensToTheCellAtTheScreensZoomBaseTurningKeepsItAtTheNewBaseAndReturnGoesBack()
	{
		new GameObject("Orientation").AddComponent<RunTimeOrientationChangeDetector>();
		GameObject go = new GameObject("Camera");
		go.SetActive(false);
		tk2dCamera camera = go.AddComponent<tk2dCamera>();
		// Zoom base 1.2 from an aspect ratio of 1.7 up, else 1.5.
		Type settingType = typeof(CameraSwitcher).GetNestedType("ZoomSetting", BindingFlags.NonPublic);
		// The nested type is private, so the array and its elements are made by reflection, each
		// filled with Set before it is stored.
		Array settings = Array.CreateInstance(settingType, 2);
		settings.SetValue(Set(Activator.CreateInstance(settingType), "m_aspectRatio", 1.7f, "m_zoomBase", 1.2f), 0);
		settings.SetValue(Set(Activator.CreateInstance(settingType), "m_aspectRatio", 0.5f, "m_zoomBase", 1.5f), 1);
		CameraSwitcher switcher = Set(go.AddComponent<CameraSwitcher>(), "m_2dCamera", camera, "m_zoomSettings", settings);
		go.SetActive(true);
		// The starting screen falls below the 1.7 ratio, so the 1.5 base applies.
		Assert.Equal(1.5f, camera.ZoomFactor);
		GameObject cell = new GameObject("Cell");
		cell.transform.localPosition = new Vector3(100, 50, 7);

		// The second argument scales the zoom base: 1.5 × 2 gives the 3 checked once the tween has
		// ended, just over a second in.
		switcher.FocusOn(cell, 2f);
		EngineHost.Advance(0.5f);
		// Halfway through, x lies between the start 0 and the target 100.
		Assert.InRange(camera.transform.localPosition.x, 1f, 99f);
		EngineHost.Advance(0.6f);
		// The camera keeps z at 0 and does not take the cell's 7.
		Assert.Equal(new Vector3(100, 50, 0), camera.transform.localPosition);
		Assert.Equal(3f, camera.ZoomFactor, 3);

		// 1136 / 640 ≈ 1.78 meets the 1.7 threshold, so the base becomes 1.2 and the focused zoom
		// 1.2 × 2 = 2.4.
		EngineHost.ScreenWidth = 1136;
		EngineHost.ScreenHeight = 640;
		EngineHost.ScreenOrientation = ScreenOrientation.LandscapeLeft;
		EngineHost.Advance(0.1f);
		Assert.Equal(2.4f, camera.ZoomFactor, 3);

		// Return tweens back to the origin at the plain base, now 1.2.
		switcher.Return();
		EngineHost.Advance(1.05f);
		Assert.Equal(Vector3.zero, camera.transform.localPosition);
		Assert.Equal(1.2f, camera.ZoomFactor, 3);
	}
}
