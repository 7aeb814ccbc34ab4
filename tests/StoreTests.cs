using System;
using System.IO;
using Dordevel;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class StoreTests : SceneTest
{
	private readonly StringWriter log = new StringWriter();
	private IDordevel ads;
	private GameObject screen;

	// The shop scene: the ads plugin, and the store's object with its screen of price labels.
	private Purchaser Shop(int frames = 2)
	{
		// Debug.Log in the stub writes to the console, so this captures the purchaser's messages
		// for the log checks.
		Console.SetOut(log);
		ads = new GameObject().AddComponent<DordevelPlugin>();
		screen = new GameObject();
		foreach (var id in new[] { "money_50k", "money_250k", "money_1000k_new2", "train_wagon", "train_engine_new", "train_stop_new2", "train_brake", "no_ads" })
		{
			Child(screen, id).AddComponent<Text>();
		}
		var purchaser = new GameObject().AddComponent<Purchaser>();
		purchaser.gameObject.AddComponent<Buyer>();
		purchaser.screen = screen.AddComponent<ScreenController>();
		purchaser.screen.purchaser = purchaser;
		// The frames let Start run and the store's initialization answer arrive; Shop(0) leaves
		// the store uninitialized.
		Frames(frames);
		return purchaser;
	}

	private string Label(string id)
	{
		return SFun.getChildGameObject(screen, id).GetComponent<Text>().text;
	}

	[Fact]
	public void StartShowsPricesAndHandsReceiptsToBuyer()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		StoreStandIn.Catalogue["train.no_ads"] = "$1.99";
		StoreStandIn.Owned.Add("train_wagon");
		StoreStandIn.Owned.Add("no_ads");
		var purchaser = Shop(0);
		// Before initialization, every price reads Unavailable.
		Assert.Equal("Unavailable", purchaser.GetPrice("no_ads"));
		Frames(2);

		// no_ads takes its catalogue price. money_50k has no price, so its label stays empty, and
		// an unknown id gives Unavailable.
		Assert.Equal(new[] { "$1.99", "$1.99", "", "Unavailable" }, new[] { purchaser.GetPrice("no_ads"), Label("no_ads"), Label("money_50k"), purchaser.GetPrice("x") });
		// On iPhone, the owned wagon and no-ads products are granted at start; the engine is not
		// owned and stays 0.
		Assert.Equal(new[] { 1, 0, 1 }, new[] { PlayerPrefs.GetInt("TrainWagon"), PlayerPrefs.GetInt("TrainEngine"), PlayerPrefs.GetInt("NoAds") });
		Assert.False(ads.IsInterstitialLoaded);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void FailedStoreStartTakesTheSavedNoAdsState(int noAds)
	{
		PlayerPrefs.SetInt("NoAds", noAds);
		StoreStandIn.Unavailable = true;
		Shop();
		// With the store down, the saved NoAds flag decides: 0 lets the interstitial load, and 1
		// keeps it off.
		Assert.Equal(noAds == 0, ads.IsInterstitialLoaded);
	}

	[Fact]
	public void UnpaidPurchasesGrantNothing()
	{
		var purchaser = Shop(0);
		purchaser.BuyProduct(Enums.BuyProduct.Money50K);
		Assert.Contains("Not initialized", log.ToString());
		Frames(2);
		purchaser.BuyProduct(Enums.BuyProduct.Money50K);
		purchaser.BuyProduct(Enums.BuyProduct.TrainBrake);
		purchaser.BuyProduct(Enums.BuyProduct.NoAds);
		Frames(1);

		Assert.Contains("Product: 'no_ads', PurchaseFailureReason: PaymentDeclined", log.ToString());
		// Declined payments grant nothing and leave ads on.
		Assert.Equal(new[] { 0, 0 }, new[] { PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("TrainBrake") });
		Assert.True(ads.IsInterstitialLoaded);
	}

	[Fact]
	public void ApprovedPurchasesGrantWhatWasBought()
	{
		Amplitude.Instance.init("key");
		var purchaser = Shop();
		StoreStandIn.ApprovePayment = true;
		purchaser.BuyProduct(Enums.BuyProduct.Money250K);
		purchaser.BuyProduct(Enums.BuyProduct.Money1000K);
		purchaser.BuyProduct(Enums.BuyProduct.TrainStop);
		purchaser.BuyProduct(Enums.BuyProduct.NoAds);
		Frames(1);

		// Money250K plus Money1000K gives 250000 + 1000000 = 1250000.
		Assert.Equal(new[] { 1250000, 1 }, new[] { PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("TrainStop") });
		Assert.False(ads.IsInterstitialLoaded);
		// Of the four approved purchases, only one analytics event is expected, for NoAds.
		var bought = Assert.Single(Amplitude.Instance.events);
		Assert.Equal("GOOGLEPLAY_BUY.Completed", bought.Key);
		Assert.Equal("NoAds", bought.Value["Target"]);
	}

	[Fact]
	public void RestorePurchasesBringsBackOwnedProductsOnApplePlatformsOnly()
	{
		StoreStandIn.Owned.Add("train_brake");
		var purchaser = Shop(0);
		purchaser.RestorePurchases();
		Assert.Contains("RestorePurchases FAIL. Not initialized.", log.ToString());
		Frames(2);
		purchaser.RestorePurchases();
		Assert.Contains("Not supported on this platform", log.ToString());

		// Cleared first so that the 1 checked below comes from the restore on iPhone.
		PlayerPrefs.SetInt("TrainBrake", 0);
		Application.platform = RuntimePlatform.IPhonePlayer;
		purchaser.RestorePurchases();
		Frames(1);
		Assert.Equal(1, PlayerPrefs.GetInt("TrainBrake"));
	}
}
