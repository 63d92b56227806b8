/*
 * Tests the Helpshift manager against a fake SDK that logs calls, metadata, tags and breadcrumbs.
 * Support() boots with or without the spend and session thresholds, gives the manager an app id
 * and turns the kill switch on before stepping. Installation waits for both the configuration and
 * the switch. Tags combine a new-or-not part from the session count with either free or a paid
 * tier from tracked spend. The FAQ config allows contacting support always once the player has
 * paid. Breadcrumbs record errors, purchases, shown screens and round starts, but only while the
 * switch is on.
 */
using System.Collections.Generic;
using System.Linq;
using Helpshift;
using Parse;
using UnityEngine;
using Xunit;
using ZalviZo;
using static ServiceFixture;

public class ServiceHelpshiftTests : GameTest
{
	private static readonly Dictionary<string, object> s_config = new Dictionary<string, object>
	{
		{ "HELPSHIFT_DOLLARS_SPENT_THRESHOLD_TIER_0", 5 }, { "HELPSHIFT_DOLLARS_SPENT_THRESHOLD_TIER_1", 20 },
		{ "HELPSHIFT_DOLLARS_SPENT_THRESHOLD_TIER_2", 50 }, { "HELPSHIFT_NEW_USER_SESSIONS_THRESHOLD", 3 },
	};

	private static HelpshiftManager Support(bool configured = true)
	{
		Boot(configured ? s_config : null);
		HelpshiftManager support = Set(HelpshiftManager.Instance, "m_appId", "app");
		KillSwitch(true);
		Step(2);
		return support;
	}

	private static int Calls(string call) => HelpshiftSdk.Calls.Count(c => c == call);

	/// <summary>
	/// Joins the hs-tags metadata array with spaces.
	/// </summary>
	private static string Tags() => string.Join(" ", (string[])HelpshiftSdk.MetaData["hs-tags"]);

	[Fact]
	public void SupportInstallsWhenAllowedAndSendsThePlayersDetails()
	{
		HelpshiftManager support = Support(false);
		// Without configuration nothing installs; setting it and turning the switch on again
		// installs exactly once.
		Assert.Equal(0, Calls("install app"));
		AppConfiguration.Instance.SetConfiguration(s_config);
		Step();
		KillSwitch(true);
		Assert.Equal(1, Calls("install app"));

		ParseUser.CurrentUser = new ParseUser { ObjectId = "user1" };
		CurrencyManager.Instance.AwardCurrency(PurchaseCurrency.HardCurrency, 30);
		support.ShowFAQs();
		Assert.Equal("user1", HelpshiftSdk.UserIdentifier);
		// One session is below the threshold of 3, so the tags start with new, and nothing spent
		// gives free.
		Assert.Equal(new object[] { 1, 30, "1" }, new[] { "furthest_level_reached", "hard_currency_count", "number_of_sessions" }.Select(k => HelpshiftSdk.MetaData[k]));
		Assert.Equal("new free", Tags());
		Assert.True(Sent("OpenHelpshiftFAQ"));
		DebugLog.LogError("boom");
		Assert.Equal("Error: boom", HelpshiftSdk.Breadcrumbs[0]);
		Assert.StartsWith("Callstack: ", HelpshiftSdk.Breadcrumbs[1]);

		// With the switch off, a logged error adds no breadcrumb and ShowFAQs never reaches the
		// SDK.
		KillSwitch(false);
		DebugLog.LogError("off");
		support.ShowFAQs();
		Assert.Equal(2, HelpshiftSdk.Breadcrumbs.Count);
		Assert.Equal(1, Calls("showFAQs"));
	}

	[Fact]
	public void TierTagsFollowTheSpendThresholds()
	{
		HelpshiftManager support = Support();
		// Four sessions exceed the threshold of 3, so new drops out of the tags.
		Set(SaveData.Instance.ProgressModel, "m_numberOfSessions", 4);
		support.ShowConversation();
		Assert.Equal("free", Tags());
		Assert.Equal("after_viewing_faqs", support.CreateFaqConfig(true, true, false, false)["enableContactUs"]);
		// Spend accumulates against the thresholds 5, 20 and 50: running totals of 1, 7, 25 and
		// 100 give tier0, tier1, tier2 and tier3.
		foreach (string spend in new[] { "1 tier0", "6 tier1", "18 tier2", "75 tier3" })
		{
			SaveData.Instance.ProgressModel.TrackPlayerSpend(int.Parse(spend.Split(' ')[0]));
			support.ShowConversation();
			Assert.Equal("paid " + spend.Split(' ')[1], Tags());
		}
		Assert.Equal("always", support.CreateFaqConfig(true, true, false, false)["enableContactUs"]);
	}

	[Fact]
	public void BreadcrumbsAndTheUnreadBadgeFollowTheGame()
	{
		FlowFixture.Boot(new[] { 1 });
		MapScene.Install(MapScene.AreaData("main", LevelSet.Build().Boards, new[] { 1 }));
		KillSwitch(true);
		GameObject holder = new GameObject("Toaster");
		GameObject toaster = Hidden(holder, "Badge");
		tk2dTextMesh count = Popups.Text(holder, "Count");
		Set(holder.AddComponent<HelpshiftToasterController>(), "m_toasterToActivate", toaster, "m_numberToShow", count);
		Step();
		// The first purchase is cancelled, the second fails because nothing approved it, and the
		// third is approved, giving the three purchase breadcrumbs in that order.
		AppStore.CancelNextPurchase();
		Buy();
		Buy();
		AppStore.ApproveNextPurchase();
		Buy();
		HelpshiftSdk.NotificationCount = 2;
		UIScreenManager.Instance.ShowScreen(new GameObject("Map").AddComponent<UIScreen>());
		// Showing a screen refreshes the unread badge from the SDK count; resuming the app
		// refreshes it again and hides the badge at zero.
		Assert.True(toaster.activeSelf && count.text == "2");
		HelpshiftSdk.NotificationCount = 0;
		EngineHost.SendApplicationPause(false);
		Assert.False(toaster.activeSelf || count.text != "0");

		SelectedLevel.Instance.Set(new LevelReference("main", 0));
		GameFlowCoordinator.Instance.BeginRound();
		Step(3);
		Assert.Equal(new[] { "[IAP] OnPurchaseCancelled: Gems - Reason: cancelled", "[IAP] OnPurchaseFailure: Gems - Reason: unpaid",
			"[IAP] OnSuccessfulPurchaseMade: Gems", "[ScreenShown] Map", "[OnRoundBegin] Level:main:0" }, HelpshiftSdk.Breadcrumbs);
	}

	[Fact]
	public void DebugButtonsOpenTheSupportScreens()
	{
		Add<TestHelpShiftGUI>("SupportDebug", "m_helpshift", Support());
		// Each debug button maps to its own SDK call, made in the order the buttons were pressed.
		foreach (string label in new[] { "FAQ", "CONVERSATION", "SHOW FAQ 1", "SHOW BILLING FAQ SECTION" })
		{
			EngineHost.PressGUIButton(label);
		}
		Step();
		Assert.Equal(new[] { "showFAQs", "showConversation", "showSingleFAQWithMeta 1", "showFAQSection #2" }, HelpshiftSdk.Calls.Where(c => c.StartsWith("show")));
	}
}
