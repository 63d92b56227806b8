/*
 * Adapts AdColony to the AdProvider base for incentivised videos only, while the interstitial
 * calls report nothing available and do nothing. Start waits for app configuration, then reads the
 * Android app key and a comma-separated zone list from the configured keys. It configures the SDK
 * with them and routes the SDK's reward result into IncentivisedCallback. Readiness checks and
 * showing address zones by their index in that list.
 */
using UnityEngine;
using System.Collections;

namespace ZalviZo
{
	public class AdColonyManager : AdProvider 
	{
		[SerializeField]
		private string			m_adColonyConfigKey_appKey_iOS;

		[SerializeField]
		private string			m_adColonyConfigKey_appKey_android;

		[SerializeField]
		private string			m_adColonyConfigKey_adZones_iOS;

		[SerializeField]
		private string			m_adColonyConfigKey_adZones_android;

		private	bool			m_isSetUp;
		private string[]		m_adZones;

		public override bool AllowsIncentivised()
		{
			return true;
		}

		public override bool AllowsInterstitials()
		{
			return false;
		}

		public override bool IsInterstitialReady(int zoneIndex)
		{
			return false;
		}
		
		protected override void DoShowInterstitial(int zoneIndex)
		{
		}

		private IEnumerator Start()
		{
			// Polls once per frame until configuration is ready; m_isSetUp stays false meanwhile,
			// so IsIncentivisedReady returns false.
			while(!AppConfiguration.Instance.Initialised)
			{
				yield return null;
			}
			
			string appKey = AppConfiguration.Instance.GetConfigurationString(m_adColonyConfigKey_appKey_android);
			string adZonesString = AppConfiguration.Instance.GetConfigurationString(m_adColonyConfigKey_adZones_android);

			DebugLog.Log("[AdColonyManager] Configure Version : " + VersionNumber.Instance.GetVersionString());
			DebugLog.Log("[AdColonyManager] Configure Application Key : " + appKey);
			DebugLog.Log("[AdColonyManager] Configure AdZones : " + adZonesString);

			// For example, a configured value of "z1,z2" gives zone index 0 = "z1" and index 1 =
			// "z2".
			m_adZones = adZonesString.Split(',');

			AdColony.Configure( VersionNumber.Instance.GetVersionString(),
								appKey,
								m_adZones);

			AdColony.OnV4VCResult = HandleIncentivisedVideoResult;

			m_isSetUp = true;
		}

		public override bool IsIncentivisedReady(int zoneIndex)
		{
			// m_isSetUp is checked first because m_adZones stays null until Start has finished.
			if(m_isSetUp && zoneIndex < m_adZones.Length)
			{
				bool isReady = AdColony.IsV4VCAvailable(m_adZones[zoneIndex]);
				DebugLog.Log("[AdColonyManager] V4VC available == " + isReady);
				return isReady;
			}
			DebugLog.Log("[AdColonyManager] V4VC not available : not set up!");
			return false;
		}

		protected override void DoShowIncentivised(int zoneIndex)
		{
			DebugLog.Log("[AdColonyManager] DoShowIncentivised");
			// The index is used without a range check here.
			AdColony.ShowV4VC(false, m_adZones[zoneIndex]);
		}

		private void HandleIncentivisedVideoResult(bool success, string name, int amount)
		{
			DebugLog.Log("[AdColonyManager] HandleIncentivisedVideoResult success == " + success);
			IncentivisedCallback(success, name, amount);
		}
	}
}
