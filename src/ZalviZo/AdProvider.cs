using UnityEngine;
using System;

namespace ZalviZo
{
	// Base of the ad networks' managers; a rewarded ad's result goes back to whoever asked for it.
	public abstract class AdProvider : MonoBehaviour
	{
		private Action<bool, string, int>	m_incentivisedResultCallback;

		public abstract bool AllowsIncentivised();

		public abstract bool AllowsInterstitials();

		public abstract bool IsInterstitialReady(int zoneIndex);

		public abstract bool IsIncentivisedReady(int zoneIndex);

		protected abstract void DoShowInterstitial(int zoneIndex);

		protected abstract void DoShowIncentivised(int zoneIndex);

		// Called by the ad placements of the game's UI, which this project lacks.
		public void ShowInterstitial(int zoneIndex)
		{
			DoShowInterstitial(zoneIndex);
		}

		// Called by the rewarded-ad placements of the game's UI, which this project lacks. onResult gets
		// (success, reward name, amount); a later request replaces a pending one.
		public void ShowIncentivised(int zoneIndex, Action<bool, string, int> onResult)
		{
			m_incentivisedResultCallback = onResult;
			DoShowIncentivised(zoneIndex);
		}

		protected void IncentivisedCallback(bool success, string name, int amount)
		{
			Action<bool, string, int> callback = m_incentivisedResultCallback;
			m_incentivisedResultCallback = null;

			if(callback != null)
			{
				callback(success, name, amount);
			}
		}
	}
}
