/*
 * Adapts Chartboost to the AdProvider base for interstitials at the default location only, while
 * the incentivised calls report nothing available. Once app configuration is ready, it fills the
 * settings asset with the store index and the app ids and secrets from configuration, instantiates
 * the SDK prefab under this object, subscribes to the SDK events and requests a first cache. Input
 * layers are disabled while an ad is displayed and re-enabled on dismissal. A failed load retries
 * caching after three seconds, and closing or showing an ad requests the next one.
 */
using UnityEngine;
using ChartboostSDK;
using System.Collections;

namespace ZalviZo
{
	public class ChartboostManager : AdProvider 
	{
		[SerializeField]
		private GameObject			m_chartboostPrefab;
		
		[SerializeField]
		private ScriptableObject	m_chartboostSettingsScriptableObject;

		private CBSettings			m_chartboostSettingsInstance;
		private GameObject			m_chartboostGameObject;
		private bool				m_setUp;
		private bool				m_isRetryingCache;
		
		public override bool AllowsIncentivised()
		{
			return false;
		}
		
		public override bool IsIncentivisedReady(int zoneIndex)
		{
			return false;
		}
		
		protected override void DoShowIncentivised(int zoneIndex)
		{
		}
		
		public override bool AllowsInterstitials()
		{
			return true;
		}

		public override bool IsInterstitialReady(int zoneIndex)
		{
			// Checking readiness also requests a cache when none is loaded, so a later check can
			// return true.
			if (!Chartboost.hasInterstitial(CBLocation.Default))
			{
				Chartboost.cacheInterstitial(CBLocation.Default);
			}

			DebugLog.Log("[ChartboostManager]: IsInterstitialReady " + Chartboost.hasInterstitial(CBLocation.Default));
			return ( Chartboost.hasInterstitial(CBLocation.Default) );
		}

		protected override void DoShowInterstitial(int zoneIndex)
		{
			DebugLog.Log("[ChartboostManager]: DoShowInterstitial");

			if (Chartboost.hasInterstitial(CBLocation.Default))
			{		
				Chartboost.showInterstitial(CBLocation.Default);
			}
			// Caches again after every show attempt, whether or not an ad was ready.
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
		
		private IEnumerator Start()
		{
			while(!AppConfiguration.Instance.Initialised)
			{
				yield return null;
			}

			EnableChartboost();
		}
		
		void EnableChartboost()
		{
			DebugLog.Log("[ChartboostManager]: EnableChartboost");

			// The inspector asset has to be a CBSettings; any other type makes this cast yield
			// null.
			m_chartboostSettingsInstance = m_chartboostSettingsScriptableObject as CBSettings;
			
			// Amazon builds use settings platform index 1, and every other store uses index 0.
			if( BuildConfig.Instance.GetAndroidAppStore() == BuildConfig.AndroidAppStore.Amazon )
			{
				m_chartboostSettingsInstance.SetAndroidPlatformIndex(1);
			}
			else
			{
				m_chartboostSettingsInstance.SetAndroidPlatformIndex(0);
			}
			
			m_chartboostSettingsInstance.androidAppId = 		AppConfiguration.Instance.GetConfigurationString(	"CHARTBOOST_APP_ID_ANDROID"	);
			m_chartboostSettingsInstance.androidAppSecret = 	AppConfiguration.Instance.GetConfigurationString(	"CHARTBOOST_APP_SECRET_ANDROID"	);
			
			m_chartboostSettingsInstance.iOSAppId = 			AppConfiguration.Instance.GetConfigurationString(	"CHARTBOOST_APP_ID_IOS"		);
			m_chartboostSettingsInstance.iOSAppSecret = 		AppConfiguration.Instance.GetConfigurationString(	"CHARTBOOST_APP_SECRET_IOS"		);

			m_chartboostSettingsInstance.amazonAppId = 			AppConfiguration.Instance.GetConfigurationString(	"CHARTBOOST_APP_ID_AMAZON"	);
			m_chartboostSettingsInstance.amazonAppSecret = 		AppConfiguration.Instance.GetConfigurationString(	"CHARTBOOST_APP_SECRET_AMAZON"	);
			
			m_chartboostGameObject = SpawningHelpers.InstantiateUnderWithIdentityTransforms( m_chartboostPrefab, transform );

			// These handlers are subscribed once from Start and are not removed in this class.
			Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
			Chartboost.didCloseInterstitial += didCloseInterstitial;
			Chartboost.didDisplayInterstitial += didShowInterstitial;
			Chartboost.didDismissInterstitial += didDismissInterstitial;

			Chartboost.cacheInterstitial(CBLocation.Default);
		}

		void didShowInterstitial( ChartboostSDK.CBLocation location )
		{
			DebugLog.Log("[ChartboostManager]: didShowInterstitial");
			// Paired with didDismissInterstitial, which re-enables the layers that are disabled
			// here.
			InputLayerInterface.Instance.DisableAllLayers();
		}
		
		void didFailToLoadInterstitial( ChartboostSDK.CBLocation location, CBImpressionError error )
		{
			DebugLog.Log("[ChartboostManager] didFailToLoadInterstitial - error: " + error.ToString() );
			StartCoroutine( RetryCache() );
		}

		IEnumerator RetryCache()
		{
			// The flag prevents overlapping retries, so failures that arrive during the
			// three-second wait do not queue another delayed cache.
			if( ! m_isRetryingCache )
			{
				m_isRetryingCache = true;
				yield return new WaitForSeconds(3);
				Chartboost.cacheInterstitial(CBLocation.Default);
				m_isRetryingCache = false;
			}
		}

		void didDismissInterstitial( ChartboostSDK.CBLocation location )
		{
			InputLayerInterface.Instance.EnableAllLayers();
		}

		void didCloseInterstitial(CBLocation info)
		{
			// Requests the next interstitial as soon as the current one closes.
			Chartboost.cacheInterstitial(CBLocation.Default);
		}
	}
}
