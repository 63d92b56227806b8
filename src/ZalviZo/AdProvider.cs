using UnityEngine;
using System;

namespace ZalviZo
{
	/// <summary>
	/// Base of the ad networks' managers. Each network says which kinds of ad it serves and whether
	/// one is ready; the game asks through ShowInterstitial and ShowIncentivised, and the result of
	/// a rewarded ad is handed back to whoever asked for it.
	/// </summary>
	public abstract class AdProvider : MonoBehaviour
	{
		/// <summary>
		/// The callback of the rewarded ad being shown, null when none is pending.
		/// </summary>
		private Action<bool, string, int>	m_incentivisedResultCallback;

		public abstract bool AllowsIncentivised();

		public abstract bool AllowsInterstitials();

		public abstract bool IsInterstitialReady(int zoneIndex);

		public abstract bool IsIncentivisedReady(int zoneIndex);

		protected abstract void DoShowInterstitial(int zoneIndex);

		protected abstract void DoShowIncentivised(int zoneIndex);

		/// <summary>
		/// Callers check IsInterstitialReady first.
		/// </summary>
		public void ShowInterstitial(int zoneIndex)
		{
			DoShowInterstitial(zoneIndex);
		}

		/// <summary>
		/// Shows a rewarded ad; onResult receives (success, reward name, reward amount) once the
		/// network reports. Callers check IsIncentivisedReady first. A later request replaces the
		/// callback of one still pending.
		/// </summary>
		public void ShowIncentivised(int zoneIndex, Action<bool, string, int> onResult)
		{
			m_incentivisedResultCallback = onResult;
			DoShowIncentivised(zoneIndex);
		}

		/// <summary>
		/// Called by the network's manager with the result of the rewarded ad. The callback is
		/// cleared before it runs, so it is called once only.
		/// </summary>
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
