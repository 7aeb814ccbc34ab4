// Stand-in for Google Mobile Ads: no ad server is asked. A load finishes on the next engine frame,
// a shown full-screen ad closes on the frame after, and `last` keeps each format's newest ad for a
// test to look at.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize { public static readonly AdSize SmartBanner = new AdSize(); }

	public enum AdPosition { Bottom }

	public class AdRequest
	{
		public readonly List<string> testDevices = new List<string>();
		public readonly Dictionary<string, string> extras = new Dictionary<string, string>();

		public class Builder
		{
			private readonly AdRequest request = new AdRequest();

			public Builder AddTestDevice(string deviceId)
			{
				request.testDevices.Add(deviceId);
				return this;
			}

			public Builder AddExtra(string key, string value)
			{
				request.extras[key] = value;
				return this;
			}

			public AdRequest Build() { return request; }
		}
	}

	// Shows itself when its load finishes.
	public class BannerView
	{
		public static BannerView last;

		public AdRequest request;
		public bool isShowing;

		public event EventHandler<EventArgs> OnAdLoaded;

		/// <summary>
		/// This stub ignores the ad unit id, size and position; the SDK requests a banner of that
		/// size from that unit.
		/// </summary>
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { last = this; }

		public void LoadAd(AdRequest request)
		{
			this.request = request;
			Engine.Later(() =>
			{
				isShowing = true;
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Show() { isShowing = true; }

		public void Hide() { isShowing = false; }
	}

	public class InterstitialAd
	{
		public static InterstitialAd last;

		public int shown;
		private bool loaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { last = this; }

		public void LoadAd(AdRequest request) { Engine.Later(() => loaded = true); }

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			loaded = false;
			shown++;
			Engine.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}
	}

	// The viewer watches to the end and is rewarded, unless a test sets viewerSkips.
	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance = new RewardBasedVideoAd();

		public bool viewerSkips;
		private bool loaded;

		public event EventHandler<EventArgs> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		/// <summary>
		/// Both arguments are ignored here and a load never fails, unlike the SDK, which requests
		/// from that ad unit.
		/// </summary>
		public void LoadAd(AdRequest request, string adUnitId) { Engine.Later(() => loaded = true); }

		public bool IsLoaded() { return loaded; }

		public void Show()
		{
			loaded = false;
			Engine.Later(() =>
			{
				if (!viewerSkips)
				{
					OnAdRewarded?.Invoke(this, EventArgs.Empty);
				}
				OnAdClosed?.Invoke(this, EventArgs.Empty);
			});
		}
	}

	public class AdLoader
	{
		private string templateId;

		public event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

		public class Builder
		{
			private readonly AdLoader loader = new AdLoader();

			public Builder(string adUnitId) { }

			public Builder ForCustomNativeAd(string templateId)
			{
				loader.templateId = templateId;
				return this;
			}

			public AdLoader Build() { return loader; }
		}

		public void LoadAd(AdRequest request)
		{
			Engine.Later(() => OnCustomNativeTemplateAdLoaded?.Invoke(this, new CustomNativeEventArgs { nativeAd = new CustomNativeTemplateAd(templateId) }));
		}
	}

	public class CustomNativeEventArgs : EventArgs { public CustomNativeTemplateAd nativeAd; }

	public class CustomNativeTemplateAd
	{
		public static CustomNativeTemplateAd last;

		public readonly List<string> clicks = new List<string>();
		public int impressions;
		private readonly string templateId;

		public CustomNativeTemplateAd(string templateId)
		{
			this.templateId = templateId;
			last = this;
		}

		// A blank placeholder image.
		public Texture2D GetTexture2D(string key) { return new Texture2D(64, 64); }

		/// <summary>
		/// Made up from the key and template id here; the SDK returns the ad's own text asset.
		/// </summary>
		public string GetText(string key) { return key + " of template " + templateId; }

		public void RecordImpression() { impressions++; }

		public void PerformClick(string assetName) { clicks.Add(assetName); }
	}
}
