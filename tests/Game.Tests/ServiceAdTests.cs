/*
 * Drives the two ad managers against simulated AdColony and Chartboost SDKs after a full boot, and
 * checks both what each manager asks of the SDK and what it reports back. Rewarded video takes its
 * zones from remote configuration, and no zone index counts as ready until they arrive.
 * Interstitials are cached at the default location and shown with input locked. After a close they
 * are cached again, and after a load failure they are retried.
 */
using System.Collections.Generic;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using ZalviZo;
using static ServiceFixture;

public class ServiceAdTests : GameTest
{
	/// <summary>
	/// Counts cache requests for the default location in the SDK's call log; the interstitial test
	/// compares the count before and after each event.
	/// </summary>
	private static int Caches() => Chartboost.Calls.Count(c => c == "cacheInterstitial Default");

	[Fact]
	public void RewardedVideoIsShownByZoneIndexAfterConfiguration()
	{
		Boot();
		AdColonyManager ads = Object.FindObjectOfType<AdColonyManager>();
		AdColony.SetZoneAvailable("z2", "Gems", 5);
		Step(2);
		// Zone z2 already holds an ad, but index 1 is not ready while no zones are configured.
		Assert.False(ads.IsIncentivisedReady(1));

		AppConfiguration.Instance.SetConfiguration(new Dictionary<string, object> { { "ADCOLONY_APP_KEY_ANDROID", "key" }, { "ADCOLONY_ZONES_ANDROID", "z1,z2" } });
		Step();
		Assert.Equal(new[] { "z1", "z2" }, AdColony.ConfiguredZoneIds);
		// The index maps into the configured list: 1 is z2, which holds the ad, 0 is z1 with none,
		// and 2 lies past the end of the list.
		Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(ads.IsIncentivisedReady));
		List<string> results = new List<string>();
		ads.ShowIncentivised(1, (success, name, amount) => results.Add(success + name + amount));
		Assert.Equal(new[] { "TrueGems5" }, results);
	}

	[Fact]
	public void InterstitialsAreCachedShownWithInputLockedAndCachedAgainOrRetried()
	{
		Boot(new Dictionary<string, object> { { "CHARTBOOST_APP_ID_ANDROID", "id" }, { "CHARTBOOST_APP_SECRET_ANDROID", "secret" } });
		ChartboostManager ads = Object.FindObjectOfType<ChartboostManager>();
		CBSettings settings = EngineHost.GetField<CBSettings>(ads, "m_chartboostSettingsScriptableObject");
		Step();
		Assert.Equal("id secret 0", settings.androidAppId + " " + settings.androidAppSecret + " " + settings.AndroidPlatformIndex);
		Assert.Equal(1, ads.transform.childCount);
		Assert.False(ads.IsInterstitialReady(0));

		Chartboost.SimulateCached(CBLocation.Default);
		Assert.True(ads.IsInterstitialReady(0));
		ads.ShowInterstitial(0);
		Assert.True(Chartboost.IsShowing && !InputLayerInterface.Instance.AreAllLayersEnabled());
		Chartboost.SimulateClose(CBLocation.Default);
		Assert.True(InputLayerInterface.Instance.AreAllLayersEnabled());
		Assert.Equal(4, Caches());

		Chartboost.SimulateLoadFailed(CBLocation.Default, CBImpressionError.NoAdFound);
		Chartboost.SimulateLoadFailed(CBLocation.Default, CBImpressionError.NetworkFailure);
		// Two failures in a row add only one cache request, and it arrives between 2.9 and 3.1
		// seconds after them.
		EngineHost.Advance(2.9f);
		Assert.Equal(4, Caches());
		EngineHost.Advance(0.2f);
		Assert.Equal(5, Caches());
	}
}
