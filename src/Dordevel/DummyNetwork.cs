/*
 * Stands in for an ad network when ads are off: every interstitial, rewarded and native query
 * answers false, and every init, load, show and update call does nothing. A caller that checks
 * readiness or support before showing will therefore skip the ad.
 */
using System;
using UnityEngine.UI;

namespace Dordevel
{
	/// <summary>
	/// Ads OFF Network
	/// </summary>
	public class DummyNetwork : NetworkSingleton, INetworkInterstitial, INetworkRewarded, INetworkNative
	{
		#region INetworkInterstitial implementation
		void INetworkInterstitial.OnInitInterstitial()
		{

		}

		void INetworkInterstitial.OnBeginLoadInterstitial()
		{

		}

		bool INetworkInterstitial.IsInterstitialReady()
		{
			return false;
		}

		void INetworkInterstitial.ShowInterstitial()
		{

		}

		bool INetworkInterstitial.IsInterstitialEnabled()
		{
			return false;
		}
		#endregion

		#region INetworkRewarded implementation
		/// <summary>
		/// onComplete is never invoked, so code waiting on this callback to finish rewarded setup
		/// gets no result.
		/// </summary>
		void INetworkRewarded.OnInitRewarded(Action<bool> onComplete)
		{

		}

		void INetworkRewarded.OnBeginLoadRewarded()
		{

		}

		bool INetworkRewarded.IsRewardedReady()
		{
			return false;
		}

		void INetworkRewarded.ShowRewarded()
		{

		}

		bool INetworkRewarded.IsRewardedEnabled()
		{
			return false;
		}
		#endregion

		#region INetworkNative implementation
		public void OnInitNative()
		{

		}
		
		public void LoadNative()
		{

		}

		public bool IsSupported()
		{ 
			return false;
		}

		public void OnUpdateNative()
		{

		}

		public bool IsNativeLoaded()
		{
			return false;
		}

		/// <summary>
		/// Returns null instead of an action and leaves icon and label unchanged.
		/// </summary>
		public Action ShowNative(Image icon, Text label)
		{
			return null;
		}
		#endregion
	}
}
