using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FlowRulesTests : GameTest
{
	[Fact]
	public void LevelReferencesAreEqualByValueWithTheCurrentSetForNull()
	{
		FlowFixture.Boot(new[] { 3 });
		LevelReference level = new LevelReference(null, 2);
		Assert.Equal("main", level.GetLevelSet());
		Assert.True(level == new LevelReference("main", 2));
		Assert.True(level != new LevelReference("main", 1));
		Assert.True(level != new LevelReference("event", 2));
		Assert.False(level == null);
		Dictionary<LevelReference, int> byLevel = new Dictionary<LevelReference, int> { { new LevelReference("main", 2), 7 } };
		Assert.Equal(7, byLevel[level]);
	}

	[Fact]
	public void PopupsShowOneAtATimeFrontOfQueueFirst()
	{
		FlowFixture.Boot(new[] { 3 });
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject a = Popups.Dismissable(prefabs, "A", "OkA");
		GameObject b = new GameObject("B");
		b.transform.SetParent(prefabs.transform, false);
		GameObject c = Popups.Dismissable(prefabs, "C", "OkC");
		List<string> dismissed = new List<string>();
		UIPopupManager.Instance.PopupWasDismissed += p => dismissed.Add(p.Data.Prefab.name);
		ShopPopupData data = new ShopPopupData();

		UIPopupManager.Instance.DisplayPopup(a, data);
		UIPopupManager.Instance.DisplayPopup(b);
		UIPopupManager.Instance.AddPopupToFrontOfQueue(c);
		Assert.Equal("A", FlowFixture.Popup());
		Assert.Same(data, UIPopupManager.Instance.CurrentPopup.Data);
		Assert.Same(a, data.Prefab);

		FlowFixture.Step();
		FlowFixture.Tap("OkA");
		Assert.Equal("C", FlowFixture.Popup());
		UIPopupManager.Instance.CurrentPopup.DismissPopup();
		Assert.Equal("B", FlowFixture.Popup());
		UIPopupManager.Instance.DismissCurrentPopup();
		Assert.False(UIPopupManager.Instance.IsCurrentlyShowingPopup);
		Assert.Equal(new[] { "A", "C", "B" }, dismissed);
		FlowFixture.Step();
		Assert.Equal(0, UIPopupManager.Instance.transform.childCount);
	}

	[Fact]
	public void SavedDataIsReadBackAtTheNextStart()
	{
		FlowFixture.Boot(new[] { 5 });
		SaveData save = SaveData.Instance;
		save.ProgressModel.CompleteLevel(new LevelReference("main", 0), 2);
		save.ProgressModel.CompleteLevel(new LevelReference("main", 1), 3);
		save.ProgressModel.SetCurrency(PurchaseCurrency.HardCurrency, 42);
		save.SettingsModel.UnlockAllLevels = true;
		save.BoostModel.FreeContinues = 2;
		save.TutorialProgressModel.SetIsTutorialComplete("first", true);
		save.SaveModels(SaveData.SaveType.LocalOnly, false);
		Object.DestroyImmediate(GameObject.Find("Boot"));

		FlowFixture.Boot(new[] { 5 });
		save = SaveData.Instance;
		Assert.Equal(2, save.ProgressModel.GetNextLevelToComplete("main"));
		Assert.Equal(3, save.ProgressModel.GetStarsForLevel(new LevelReference("main", 1)));
		Assert.NotNull(save.ProgressModel.GetLevelCompletionTime(new LevelReference("main", 0)));
		Assert.Equal(42, save.ProgressModel.GetCurrency(PurchaseCurrency.HardCurrency));
		Assert.True(save.SettingsModel.UnlockAllLevels);
		Assert.Equal(2, save.BoostModel.FreeContinues);
		Assert.True(save.TutorialProgressModel.GetIsTutorialComplete("first"));
		Assert.Equal(2, save.ProgressModel.NumberOfSessions);
		Assert.Equal(2, save.StatusModel.CurrentLevel);
	}
}
