/*
 * Checks two flow rules. The popup manager shows one popup at a time, and a front-of-queue request
 * goes ahead of popups queued earlier. Progress saved locally is read back after the boot object
 * is torn down and the game boots again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FlowRulesTests : GameTest
{
	[Fact]
	public void PopupsShowOneAtATimeFrontOfQueueFirst()
	{
		FlowFixture.Boot(new[] { 3 });
		GameObject prefabs = Prefabs();
		GameObject a = Popups.Dismissable(prefabs, "A", "OkA");
		GameObject b = Popups.Child(prefabs, "B");
		GameObject c = Popups.Dismissable(prefabs, "C", "OkC");
		List<string> dismissed = new List<string>();
		// The handler records prefab names, so the list gives the dismissal order: A by its
		// button, C by itself, B through the manager.
		UIPopupManager.Instance.PopupWasDismissed += p => dismissed.Add(p.Data.Prefab.name);
		ShopPopupData data = new ShopPopupData();

		UIPopupManager.Instance.DisplayPopup(a, data);
		UIPopupManager.Instance.DisplayPopup(b);
		// C is added after B yet goes ahead of it; A is already showing and stays current.
		UIPopupManager.Instance.AddPopupToFrontOfQueue(c);
		Assert.Equal("A", Popup());
		Assert.Same(data, UIPopupManager.Instance.CurrentPopup.Data);
		Assert.Same(a, data.Prefab);

		Step();
		FlowFixture.Tap("OkA");
		Assert.Equal("C", Popup());
		UIPopupManager.Instance.CurrentPopup.DismissPopup();
		Assert.Equal("B", Popup());
		UIPopupManager.Instance.DismissCurrentPopup();
		Assert.False(UIPopupManager.Instance.IsCurrentlyShowingPopup);
		Assert.Equal(new[] { "A", "C", "B" }, dismissed);
		// The dismissed popups leave the manager's children only after one more frame.
		Step();
		Assert.Equal(0, UIPopupManager.Instance.transform.childCount);
	}

	[Fact]
	public void SavedDataIsReadBackAtTheNextStart()
	{
		FlowFixture.Boot(new[] { 5 });
		SaveData save = SaveData.Instance;
		save.ProgressModel.CompleteLevel(new LevelReference("main", 0), 2);
		save.ProgressModel.CompleteLevel(new LevelReference("main", 1), 3);
		// Destroying Boot before booting again means the second SaveData.Instance must read the
		// saved models back from the local save.
		save.SaveModels(SaveData.SaveType.LocalOnly, false);
		Object.DestroyImmediate(GameObject.Find("Boot"));

		FlowFixture.Boot(new[] { 5 });
		save = SaveData.Instance;
		// Levels 0 and 1 are complete, so the next level is 2, and level 1 keeps its three stars.
		Assert.Equal(2, save.ProgressModel.GetNextLevelToComplete("main"));
		Assert.Equal(3, save.ProgressModel.GetStarsForLevel(new LevelReference("main", 1)));
	}
}
