/*
 * Tests the level map: node states and stars drawn from saved progress, a timed gate and its
 * explanation, the unlock-all setting, the order in which a gate decides to pass, switching level
 * sets, boards replaced by downloaded ones, and the scroll limiter. Times are real UtcNow offsets,
 * so checks use ranges or prefixes rather than exact values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZalviZo;
using Xunit;
using static EligibilityCondition.ConditionType;

public class FlowMapTests : GameTest
{
	[Fact]
	public void NodesShowTheProgressTheirStarsAGateAndUnlockAll()
	{
		// Eight levels and a gate at level 5 with a 30-minute wait whose own condition never
		// holds; levels 0 to 4 are completed, the last 10 minutes ago.
		FlowFixture.Boot(new[] { 8 }, true, FlowFixture.Gate(5, 30, Never));
		FlowFixture.Complete(5, TimeSpan.FromMinutes(10));
		FlowFixture.Load("Area1");

		for (int i = 0; i < 5; i++)
		{
			Assert.Equal("Unlocked", FlowFixture.State(i));
			Assert.Equal(i % 3 + 1, FlowFixture.Stars(i));
		}
		// Levels 6 and 7 lie past the gated next level, so both are locked.
		Assert.Equal(new[] { "Locked", "Locked" }, new[] { FlowFixture.State(6), FlowFixture.State(7) });
		Assert.True(FlowFixture.Node(7).transform.Find("Locked").gameObject.activeSelf);

		// The gate holds the next node until its wait is over.
		Assert.Equal("NextLevelEligibilityLocked", FlowFixture.State(5));
		Transform gate = FlowFixture.Node(5).transform.Find("Gated/Gate(Clone)");
		// 30 minutes minus the 10 already gone leaves just under 20, shown as 00:19:…
		Assert.StartsWith("00:19:", gate.Find("TimeRemaining").GetComponent<tk2dTextMesh>().text);
		// Tapping the gated node opens its explanation in place, not a popup.
		FlowFixture.Tap("5");
		Assert.True(gate.Find("Explanation").gameObject.activeSelf);
		Assert.False(UIPopupManager.Instance.IsCurrentlyShowingPopup);
		// Moving level 4's completion 31 minutes back passes the 30-minute wait; one Step
		// refreshes the node.
		FlowFixture.CompletedAt(4, DateTime.UtcNow.AddMinutes(-31));
		Step();
		Assert.Equal("IsNextLevel", FlowFixture.State(5));
		Assert.True(FlowFixture.Node(5).transform.Find("Next").gameObject.activeSelf);
		// The label is one-based: index 5 shows 6.
		Assert.Equal("6", FlowFixture.Node(5).transform.Find("Number").GetComponent<tk2dTextMesh>().text);

		SaveData.Instance.SettingsModel.UnlockAllLevels = true;
		// The nodes are refreshed by hand after the setting changes.
		UnityEngine.Object.FindObjectOfType<AreaMap>().RefreshLevelNodes(null);
		Assert.All(Enumerable.Range(0, 8), i => Assert.Equal("Unlocked", FlowFixture.State(i)));
	}

	[Fact]
	public void AGatePassesByConfigurationSpendOrWaitElseByItsConditionsAndPausingSchedulesItsOpening()
	{
		MapTemplateLockCondition gate = FlowFixture.Gate(2, 60, Never);
		FlowFixture.Boot(new[] { 4 }, true, gate);
		// Level 1 finished 45 minutes ago against a 60-minute wait leaves 15, which both the
		// notification and GetTimeRemaining report.
		FlowFixture.Complete(2, TimeSpan.FromMinutes(45));
		FlowFixture.Load("Area1");

		// Pausing the app schedules exactly one local notification, timed for the gate's opening.
		EngineHost.SendApplicationPause(true);
		LocalNotificationScheduler.ScheduledNotification notification = Assert.Single(EngineHost.GetField<List<LocalNotificationScheduler.ScheduledNotification>>(LocalNotificationScheduler.Instance, "m_scheduledNotifications"));
		Assert.InRange((notification.FireTime - DateTime.UtcNow).TotalMinutes, 14.9, 15.1);
		Assert.Equal("notification_gate_open", notification.Title);

		Assert.False(gate.Passes("main"));
		Assert.InRange(gate.GetTimeRemaining("main").TotalMinutes, 14.9, 15.1);
		// A gate whose condition always holds passes before its wait is over.
		Assert.True(FlowFixture.Gate(2, 60, Always).Passes("main"));

		// While the configured friend-gate condition holds, the gate stays shut; once it fails,
		// the gate passes even though its own condition never holds; null then takes it out of the
		// later checks.
		Configuration.Current.MiscData.FriendGatesEnabledConditions = new List<EligibilityCondition> { FlowFixture.Condition(Always) };
		Assert.False(gate.Passes("main"));
		Configuration.Current.MiscData.FriendGatesEnabledConditions[0].Type = Never;
		Assert.True(gate.Passes("main"));
		Configuration.Current.MiscData.FriendGatesEnabledConditions = null;

		// With skip-if-spender on, the gate stays shut until a spend of 0.99 is tracked, then
		// passes.
		Set(gate, "m_skipIfSpender", true);
		Assert.False(gate.Passes("main"));
		SaveData.Instance.ProgressModel.TrackPlayerSpend(0.99);
		Assert.True(gate.Passes("main"));
		Set(gate, "m_skipIfSpender", false);

		// 61 minutes since level 1 is past the 60-minute wait, so the gate passes on time alone.
		FlowFixture.CompletedAt(1, DateTime.UtcNow.AddMinutes(-61));
		Assert.True(gate.Passes("main"));
	}

	[Fact]
	public void ALevelSetButtonLoadsTheFirstAreaOfItsSetAndALevelsBoardIsADownloadedOneOfTheSameNameFirst()
	{
		AllAreaData main = FlowFixture.Boot(new[] { 3 });
		// Installs main and a two-area event set; starting from area index 1 shows that the switch
		// resets to the first area.
		MapScene.Install(main, FlowFixture.AreaData("event", new[] { 2, 2 }));
		AreaSessionData area = SessionData.Instance.GetCurrentAreaSessionData();
		area.SetAreaDefinitionIndex(1);
		GameObject go = new GameObject("EventButton");
		go.SetActive(false);
		// Built inactive so the private fields are set before the button wakes.
		Set(go.AddComponent<LevelSetSelectButton>(), "m_levelSetToSwitchTo", "event", "m_uiItem", go.AddComponent<tk2dUIItem>());
		go.SetActive(true);
		Step();

		FlowFixture.Tap("EventButton");
		Step(2);
		Assert.Equal("event", area.GetCurrentLevelSet());
		Assert.Equal(0, area.GetAreaDefinitionIndex());
		Assert.True(EngineHost.GetField<bool>(GameFlowCoordinator.Instance, "m_loadingAlreadyVisitedArea"));
		Assert.Equal("Area1", SceneManager.GetActiveScene().name);
		// The event's first area has two levels, so node 1 exists and node 2 does not.
		Assert.NotNull(FlowFixture.Node(1));
		Assert.Null(FlowFixture.Node(2));

		MapTemplate template = main.GetMapTemplate();
		BoardTemplate downloaded = ScriptableObject.CreateInstance<BoardTemplate>();
		downloaded.name = "main1";
		// A loaded board named "main1" replaces level 1's board; level 0 keeps its template, and
		// index 3 is past the three levels, so it gives null.
		AssetVersionCatalogue.Instance.AddLoadedAssetBundle("levels", new UnityEngine.Object[] { downloaded });
		Assert.Same(downloaded, template.GetBoardForLevelIndex(1));
		Assert.Same(template.m_boardTemplates[0], template.GetBoardForLevelIndex(0));
		Assert.Null(template.GetBoardForLevelIndex(3));
	}

	[Fact]
	public void TheScrollLimiterKeepsTheMapInsideItsBounds()
	{
		FlowFixture.Boot(new[] { 3 });
		FlowFixture.Load("Area1");
		Transform content = GameObject.Find("MapContent").transform;

		// With the default axis only y is clamped, to 0 above and -600 below; x values of 600 and
		// -700 pass untouched.
		content.localPosition = new Vector3(600, 100, 0);
		Step();
		Assert.Equal(new Vector3(600, 0, 0), content.localPosition);
		content.localPosition = new Vector3(-700, -700, 0);
		Step();
		Assert.Equal(new Vector3(-700, -600, 0), content.localPosition);

		// Switching the limiter to the x axis clamps x as well, pulling -700 to -600.
		Set(content.parent.GetComponent<tk2dScrollAreaLimiter>(), "m_axis", tk2dUIScrollableArea.Axes.XAxis);
		Step();
		Assert.Equal(new Vector3(-600, -600, 0), content.localPosition);
	}
}
