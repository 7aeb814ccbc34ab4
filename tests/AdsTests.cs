using System.Collections.Generic;
using System.Linq;
using Dordevel;
using Dordevel.IDChecker;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests : SceneTest
{
	private readonly List<bool> results = new List<bool>();

	/// <summary>
	/// Builds the plugin on a fresh object; each name and value pair sets a field by reflection
	/// before Awake, as a scene would.
	/// </summary>
	private static DordevelPlugin Plugin(params (string, object)[] fields)
	{
		return Engine.AddComponent<DordevelPlugin>(new GameObject(), fields);
	}

	[Fact]
	public void StartKeepsOnePluginAndLoadsOnInit()
	{
		var plugin = Plugin();
		Assert.Equal("UnityDordevelSDKPlugin", plugin.gameObject.name);
		Assert.NotNull(plugin.GetComponent<DordevelAds>());
		// The stub's == treats a destroyed object as null, so this holds only if the second plugin
		// destroyed itself.
		Assert.True(Plugin() == null);
		Assert.Same(plugin, DordevelLocator.getPlugin());
		Assert.Null(Amplitude.Instance.apiKey);

		// A fresh scene, so the next plugin, with InitAtAwake off, is the only one.
		Engine.Reset();
		BannerView.last = null;
		DordevelIDChecker.amplitudeID = "key";
		plugin = Plugin(("InitAtAwake", false));
		// Two frames without Init must leave every ad unloaded; after Init, one frame is enough
		// for all three.
		Frames(2);
		Assert.False(plugin.IsInterstitialLoaded || plugin.IsRewardedVideoLoaded || BannerView.last != null);
		plugin.Init();
		Frames(1);
		Assert.True(plugin.IsInterstitialLoaded && plugin.IsRewardedVideoLoaded && BannerView.last.isShowing);
		Assert.Empty(BannerView.last.request.extras);
		plugin.HideBanner();
		Assert.False(BannerView.last.isShowing);
		Assert.Equal("key", Amplitude.Instance.apiKey);
	}

	[Fact]
	public void BannerCarriesTheRequestSettingsAndAHiddenLateLoadStaysHidden()
	{
		DordevelTestDevices.AdmobTestDevices = new[] { "device-1" };
		var plugin = Plugin(("ShowBannerAtLoad", false), ("isPersonalizedEnabled", false));
		Frames(1);
		Assert.Null(BannerView.last);
		plugin.ShowBanner();
		plugin.HideBanner();
		Frames(1);
		Assert.False(BannerView.last.isShowing);
		Assert.Equal(new[] { "SIMULATOR", "device-1" }, BannerView.last.request.testDevices);
		Assert.Equal("1", BannerView.last.request.extras["npa"]);
		plugin.ShowBanner();
		Assert.True(BannerView.last.isShowing);
	}

	[Fact]
	public void InterstitialWaitsTheMinimalDelayBetweenShows()
	{
		var plugin = Plugin();
		Frames(10);
		plugin.ShowInterstitial();
		Assert.False(plugin.IsInterstitialLoaded);
		Frames(2);
		Assert.True(plugin.IsInterstitialLoaded);
		plugin.ShowInterstitial();
		Assert.Equal(1, InterstitialAd.last.shown);
		// One 5-second frame moves Time.time past the minimal delay, so the next call adds a
		// second show to the same ad.
		Frames(1, 5);
		plugin.ShowInterstitial();
		Assert.Equal(2, InterstitialAd.last.shown);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RewardedVideoTellsWhetherTheViewerWasRewarded(bool skips)
	{
		RewardBasedVideoAd.Instance.viewerSkips = skips;
		var plugin = Plugin();
		// Asked before any frame has loaded the video, so it does not show and sends no answer;
		// results ends up holding only the second call's reward flag.
		plugin.ShowRewardedVideoAd(results.Add);
		Frames(1);
		Assert.False(plugin.IsRewardedVideoShowing);
		plugin.ShowRewardedVideoAd(results.Add);
		Assert.True(plugin.IsRewardedVideoShowing);
		Frames(1);
		Assert.Equal(new[] { !skips }, results);
		Assert.False(plugin.IsRewardedVideoShowing);
		// One more frame after the video closes, and a new one is loaded.
		Frames(1);
		Assert.True(plugin.IsRewardedVideoLoaded);
	}

	[Fact]
	public void NativeShowsTheAdAndRefreshesAfterTheShowRate()
	{
		var plugin = Plugin();
		var icon = new GameObject().AddComponent<Image>();
		var label = new GameObject().AddComponent<Text>();
		// Gives null until a native ad has loaded. Once one has, the returned action fills the
		// label and icon and records one Headline click and one impression.
		Assert.Null(plugin.ShowNativeOn(icon, label));
		Frames(1);
		var ad = CustomNativeTemplateAd.last;
		plugin.ShowNativeOn(icon, label)();
		Assert.Equal(ad.GetText("Headline"), label.text);
		Assert.NotNull(icon.sprite.texture);
		Assert.Equal(new[] { "Headline" }, ad.clicks);
		Assert.Equal(1, ad.impressions);

		// Game time goes from 0.1 s to 19.9 s with the same ad, then to 20.9 s, by which point a
		// new ad has been requested.
		Frames(2, 9.9f);
		Assert.Same(ad, CustomNativeTemplateAd.last);
		Frames(2, 0.5f);
		Assert.NotSame(ad, CustomNativeTemplateAd.last);
	}

	[Fact]
	public void DisableAdsHidesTheBannerAndStopsEveryShow()
	{
		var plugin = Plugin();
		Frames(10);
		plugin.DisableAds();
		Assert.False(BannerView.last.isShowing);
		plugin.ShowBanner();
		plugin.ShowInterstitial();
		plugin.ShowRewardedVideoAd(results.Add);
		Frames(2);
		Assert.False(BannerView.last.isShowing);
		Assert.Equal(0, InterstitialAd.last.shown);
		Assert.Empty(results);
	}

	[Fact]
	public void SendEventJoinsItsPartsIntoOneEvent()
	{
		DordevelIDChecker.amplitudeID = "key";
		var plugin = Plugin();
		plugin.SendEvent("a");
		plugin.SendEvent("a", "b");
		plugin.SendEvent("a", "b", "c");
		plugin.SendEvent("a", "b", "c", "d");
		plugin.SendEvent("a", "b", "c", "d", "e");
		// Each call's parts are joined with dots into one event name, recorded in call order.
		Assert.Equal(new[] { "a", "a.b", "a.b.c", "a.b.c.d", "a.b.c.d.e" }, Amplitude.Instance.events.Select(e => e.Key));
	}
}
