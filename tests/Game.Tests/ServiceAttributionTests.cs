/*
 * Checks which Adjust events and Facebook app events the attribution manager sends, against fake
 * SDKs that record every start and tracked event. One-off milestones must go out only once per
 * device, even across repeated purchases, repeated logins and a restart on the same saved data.
 * Revenue, by contrast, is tracked on every purchase. Attribution() steps a frame so the manager
 * has started before any token is read.
 */
using System;
using System.IO;
using System.Linq;
using com.adjust.sdk;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using ZalviZo;
using static ServiceFixture;
using Milestone = AttributionManager.AttributionEvent;

public class ServiceAttributionTests : GameTest
{
	private static AttributionManager Attribution()
	{
		Step();
		return AttributionManager.Instance;
	}

	/// <summary>
	/// Reads the first recorded SDK start as "token environment".
	/// </summary>
	private static string Start() => Adjust.Starts[0].AppToken + " " + Adjust.Starts[0].Environment;

	private static string Tokens() => string.Join(" ", Adjust.TrackedEvents.Select(e => e.EventToken));

	[Fact]
	public void MilestonesAreSentOnce()
	{
		Boot();
		Attribution();
		Assert.Equal("ADJUST_APP_TOKEN Production", Start());

		// Two approved purchases and two logins, the second of them failed, then a successful
		// login afterwards: each milestone token still appears exactly once.
		for (int i = 0; i < 2; i++)
		{
			AppStore.ApproveNextPurchase();
			Buy();
			FacebookManager.Instance.HandleLogInFinished(i == 0);
		}
		FacebookManager.Instance.HandleLogInFinished(true);
		Assert.Equal("FIRST_RUN_EVENT_TOKEN FIRST_PURCHASE_EVENT_TOKEN FACEBOOK_EVENT_TOKEN", Tokens());
		Assert.Equal(new[] { "ActivateApp", "LogAppEvent AppFirstPurchaseMade", "LogAppEvent ConnectedToFacebook" }, FB.Calls.Where(c => c == "ActivateApp" || c.StartsWith("LogAppEvent")));
	}

	[Fact]
	public void AmazonTokensAndRevenueEveryTime()
	{
		Boot();
		// An Amazon store build with the sandbox profile switches both the app token and the
		// environment.
		Set(BuildConfig.Instance, "m_androidAppStore", BuildConfig.AndroidAppStore.Amazon, "m_currentBuildProfile", new BuildConfig.BuildProfile { m_useAdjustSandbox = true });
		AttributionManager attribution = Attribution();
		attribution.DoAttribution(Milestone.AppTenthLevelComplete);
		attribution.TrackRevenue(1.99, new IAPReceiptData("receipt", "t1"));
		attribution.TrackRevenue(1.99, new IAPReceiptData("receipt", "t2"));

		Assert.Equal("ADJUST_APP_TOKEN_AMAZON Sandbox", Start());
		Assert.Equal("AMAZON_FIRST_RUN_EVENT_TOKEN AMAZON_TENTH_LEVEL_EVENT_TOKEN AMAZON_REVENUE_EVENT_TOKEN AMAZON_REVENUE_EVENT_TOKEN", Tokens());
		AdjustEvent revenue = Adjust.TrackedEvents[3];
		Assert.Equal(1.99, revenue.Revenue);
		// The last revenue event carries the second transaction id, with USD as the currency.
		Assert.Equal("USD receipt t2", revenue.Currency + " " + revenue.Receipt + " " + revenue.TransactionId);
	}

	[Fact]
	public void ARestartSendsNoMilestoneAgain()
	{
		string device = Path.Combine(Path.GetTempPath(), "service-device-" + Guid.NewGuid());
		try
		{
			// Each run resets the engine and the Adjust recorder but points at the same directory,
			// so the second boot sees what the first one saved; the empty list therefore reflects
			// the second run alone.
			for (int run = 0; run < 2; run++)
			{
				EngineHost.Reset();
				Adjust.Reset();
				EngineHost.PersistentDataPath = device;
				Boot();
				Attribution();
			}
			Assert.Empty(Adjust.TrackedEvents);
			AttributionManager.Instance.DoAttribution(Milestone.AppFirstLevelComplete);
			Assert.Equal("FIRST_LEVEL_EVENT_TOKEN", Tokens());
		}
		finally
		{
			EngineHost.Reset();
			Directory.Delete(device, true);
		}
	}
}
