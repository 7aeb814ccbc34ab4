/*
 * Serves AdMob interstitials, rewarded videos and custom native ads to the Dordevel wrappers,
 * which reach it through NetworkSingleton.Queue. Each format's init must run before its load or
 * show, because the interstitial and the native loader are created there and the rewarded close
 * handler is attached there. Every request is built by DordevelBannerWrapper.BuildAdmobRequest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Dordevel.IDChecker;

namespace Dordevel
{
	/// <summary>
	/// Ads ON Network: AdMob. A format is enabled when its id is set.
	/// </summary>
	public class AdmobNetwork : NetworkSingleton, INetworkInterstitial, INetworkRewarded, INetworkNative
	{
		private InterstitialAd interstitial;
		/// <summary>
		/// Set by OnAdRewarded and read when the video closes, then cleared so that a skipped next
		/// video reports false.
		/// </summary>
		private bool rewarded;
		private AdLoader nativeLoader;
		private CustomNativeTemplateAd nativeAd;

		private static bool IsSet(TokenType type)
		{
			return !string.IsNullOrEmpty(DordevelIDChecker.GetTokenByType(type));
		}

		#region INetworkInterstitial implementation
		void INetworkInterstitial.OnInitInterstitial()
		{
			interstitial = new InterstitialAd(DordevelIDChecker.GetTokenByType(TokenType.AdMob_Interstitial));
			// A shown interstitial is spent, so the next one loads as soon as it closes.
			interstitial.OnAdClosed += (System.Object sender, EventArgs args) =>
			{
				((INetworkInterstitial)this).OnBeginLoadInterstitial();
			};
		}

		void INetworkInterstitial.OnBeginLoadInterstitial()
		{
			interstitial.LoadAd(DordevelBannerWrapper.BuildAdmobRequest());
		}

		bool INetworkInterstitial.IsInterstitialReady()
		{
			// False until OnInitInterstitial has created the ad.
			return interstitial != null && interstitial.IsLoaded();
		}

		void INetworkInterstitial.ShowInterstitial()
		{
			interstitial.Show();
		}

		bool INetworkInterstitial.IsInterstitialEnabled()
		{
			return IsSet(TokenType.AdMob_Interstitial);
		}
		#endregion

		#region INetworkRewarded implementation
		void INetworkRewarded.OnInitRewarded(Action<bool> onComplete)
		{
			RewardBasedVideoAd.Instance.OnAdRewarded += (System.Object sender, EventArgs args) =>
			{
				rewarded = true;
			};
			RewardBasedVideoAd.Instance.OnAdClosed += (System.Object sender, EventArgs args) =>
			{
				// Example: when the reward event came before the close, onComplete(true) runs;
				// when the video was skipped, only the close fires and onComplete(false) runs.
				onComplete(rewarded);
				rewarded = false;
			};
		}

		void INetworkRewarded.OnBeginLoadRewarded()
		{
			RewardBasedVideoAd.Instance.LoadAd(DordevelBannerWrapper.BuildAdmobRequest(), DordevelIDChecker.GetTokenByType(TokenType.AdMob_Rewarded));
		}

		bool INetworkRewarded.IsRewardedReady()
		{
			return RewardBasedVideoAd.Instance.IsLoaded();
		}

		void INetworkRewarded.ShowRewarded()
		{
			RewardBasedVideoAd.Instance.Show();
		}

		bool INetworkRewarded.IsRewardedEnabled()
		{
			return IsSet(TokenType.AdMob_Rewarded);
		}
		#endregion

		#region INetworkNative implementation
		public void OnInitNative()
		{
			nativeLoader = new AdLoader.Builder(DordevelIDChecker.GetTokenByType(TokenType.AdMob_Native))
				.ForCustomNativeAd(DordevelIDChecker.GetTokenByType(TokenType.AdMob_NativeTemplate)).Build();
			nativeLoader.OnCustomNativeTemplateAdLoaded += (System.Object sender, CustomNativeEventArgs args) =>
			{
				// Keeps only the newest ad; from here on IsNativeLoaded is true.
				nativeAd = args.nativeAd;
			};
		}

		public void LoadNative()
		{
			nativeLoader.LoadAd(DordevelBannerWrapper.BuildAdmobRequest());
		}

		public bool IsSupported()
		{
			// Both the ad unit id and the template id must be set, since the loader is built from
			// both.
			return IsSet(TokenType.AdMob_Native) && IsSet(TokenType.AdMob_NativeTemplate);
		}

		public void OnUpdateNative()
		{

		}

		public bool IsNativeLoaded()
		{
			return nativeAd != null;
		}

		/// <summary>
		/// The loaded ad stays shown until a fresh one replaces it.
		/// </summary>
		public Action ShowNative(Image icon, Text label)
		{
			// Copied to a local so the returned click acts on this ad even after a newer one
			// replaces nativeAd.
			CustomNativeTemplateAd ad = nativeAd;
			Texture2D texture = ad.GetTexture2D("Icon");
			// The whole icon texture becomes the sprite, pivoted at its center.
			icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			label.text = ad.GetText("Headline");
			ad.RecordImpression();
			return () => ad.PerformClick("Headline");
		}
		#endregion
	}
}
