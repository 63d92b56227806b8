using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FlowCameraTests : GameTest
{
	private static CameraSwitcher Switcher(out tk2dCamera camera)
	{
		new GameObject("Orientation").AddComponent<RunTimeOrientationChangeDetector>();
		GameObject go = new GameObject("Camera");
		go.SetActive(false);
		camera = go.AddComponent<tk2dCamera>();
		CameraSwitcher switcher = go.AddComponent<CameraSwitcher>();
		Type settingType = typeof(CameraSwitcher).GetNestedType("ZoomSetting", BindingFlags.NonPublic);
		Array settings = Array.CreateInstance(settingType, 2);
		float[,] values = { { 1.7f, 1.2f }, { 0.5f, 1.5f } };
		for (int i = 0; i < 2; i++)
		{
			object setting = Activator.CreateInstance(settingType);
			Popups.Set(setting, "m_aspectRatio", values[i, 0]);
			Popups.Set(setting, "m_zoomBase", values[i, 1]);
			settings.SetValue(setting, i);
		}
		Popups.Set(switcher, "m_2dCamera", camera);
		Popups.Set(switcher, "m_zoomSettings", settings);
		go.SetActive(true);
		return switcher;
	}

	[Fact]
	public void FocusTweensToTheCellAtTheScreensZoomBaseAndReturnGoesBack()
	{
		CameraSwitcher switcher = Switcher(out tk2dCamera camera);
		Assert.Equal(1.5f, camera.ZoomFactor);
		GameObject cell = new GameObject("Cell");
		cell.transform.localPosition = new Vector3(100, 50, 7);

		switcher.FocusOn(cell, 2f);
		EngineHost.Advance(0.5f);
		Assert.InRange(camera.transform.localPosition.x, 1f, 99f);
		EngineHost.Advance(0.6f);
		Assert.Equal(new Vector3(100, 50, 0), camera.transform.localPosition);
		Assert.Equal(3f, camera.ZoomFactor, 3);

		switcher.Return();
		EngineHost.Advance(1.05f);
		Assert.Equal(Vector3.zero, camera.transform.localPosition);
		Assert.Equal(1.5f, camera.ZoomFactor, 3);
	}

	[Fact]
	public void TurningTheScreenRefocusesAtTheNewBase()
	{
		CameraSwitcher switcher = Switcher(out tk2dCamera camera);
		switcher.FocusOn(new GameObject("Cell"), 2f);
		EngineHost.Advance(1.1f);

		EngineHost.ScreenWidth = 1136;
		EngineHost.ScreenHeight = 640;
		EngineHost.ScreenOrientation = ScreenOrientation.LandscapeLeft;
		EngineHost.Advance(0.1f);
		Assert.Equal(2.4f, camera.ZoomFactor, 3);
	}
}
