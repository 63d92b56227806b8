/*
 * Drives the start screen. The Start button stays hidden until MapScene.Configure runs. A tap
 * while the daily reward is due shows the reward popup and leaves the Start scene active. Claiming
 * the reward pays soft currency, posts the map music event and loads Area1 with its map nodes. The
 * theory covers the other branch, where a popup rule fired by closing the start screen shows
 * instead.
 */
using System;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.SceneManagement;
using WingroveAudio;
using Xunit;

public class FlowStartScreenTests : GameTest
{
	[Fact]
	public void StartWaitsForTheDataThenShowsTheDailyRewardBeforeTheMap()
	{
		FlowFixture.Boot(new[] { 3 }, false);
		FlowFixture.Load("Start");
		GameObject start = EngineHost.GetField<tk2dUIItem>(Object.FindObjectOfType<StartScreen>(), "m_startButton").gameObject;
		Step(3);
		Assert.False(start.activeSelf);

		// Three frames were not enough; the button turns on only after configuration and one more
		// frame.
		MapScene.Configure();
		Step();
		Assert.True(start.activeSelf);

		// One hour before local midnight is yesterday at 23:00, so the reward is due today.
		SaveData.Instance.ProgressModel.DailyRewardLastClaimedDate = DateTime.Today.AddHours(-1).ToUniversalTime();
		FlowFixture.Tap("Start");
		Step(5);
		Assert.Equal("DailyRewardPopup", Popup());
		Assert.Equal("Start", SceneManager.GetActiveScene().name);
		// No audio event is posted yet; the map music comes only after the claim.
		Assert.Empty(WingroveRoot.Instance.PostedEvents);

		FlowFixture.Tap("Claim");
		Step(3);
		Assert.Equal(DateTime.Now.Date, SaveData.Instance.ProgressModel.DailyRewardLastClaimedDate.ToLocalTime().Date);
		Assert.Equal(100, CurrencyManager.Instance.GetCurrencyOwned(PurchaseCurrency.SoftCurrency));
		Assert.Equal("MAP_BGM_INITIAL_LOAD", WingroveRoot.Instance.PostedEvents[0]);
		Assert.Equal("Area1", SceneManager.GetActiveScene().name);
		Assert.NotNull(FlowFixture.Node(2));
	}

	// Claimed earlier today (local calendar), or its conditions fail: the rule popups come instead.
	[Theory]
	[InlineData(0, EligibilityCondition.ConditionType.Always)]
	[InlineData(2, EligibilityCondition.ConditionType.Never)]
	public void WithoutTheDailyRewardTheRulePopupsShow(int daysSinceClaim, EligibilityCondition.ConditionType rewardCondition)
	{
		FlowFixture.Boot(new[] { 3 });
		Configuration.Current.MiscData.DailyRewardEligibilityConditions = new System.Collections.Generic.List<EligibilityCondition> { FlowFixture.Condition(rewardCondition) };
		// The claim time is 00:01 local, going back daysSinceClaim days. With 0 it falls earlier
		// today, so the reward was already claimed. With 2 the date makes it due, but the Never
		// condition blocks it.
		SaveData.Instance.ProgressModel.DailyRewardLastClaimedDate = DateTime.Today.AddDays(-daysSinceClaim).AddMinutes(1).ToUniversalTime();
		// This is the rule's 24-hour cooldown on START_SCREEN_PROMPT. The final assertion shows
		// that the rule firing records that action's time.
		EligibilityCondition cooldown = new EligibilityCondition { Type = EligibilityCondition.ConditionType.HoursSinceActionPerformed, StringValue = "START_SCREEN_PROMPT", IntValue = 24 };
		Set(PopupRuleDisplayController.Instance, "m_popupRules", new[] { new PopupRuleDisplayController.PopupRule { m_gameEvent = GameEventType.OnStartScreenClose, m_popupPrefab = Popups.Dismissable(Prefabs(), "RulePopup", "Ok"), m_conditions = new[] { cooldown } } });
		FlowFixture.Load("Start");

		FlowFixture.Tap("Start");
		Assert.Equal("RulePopup", Popup());
		Assert.NotNull(DateTimeActionPerformedEvaluator.Instance.GetLastTimeActionPerformed("START_SCREEN_PROMPT"));
	}
}
