// The engine's part for a short run: builds the objects of the game's scene, runs frames, then
// makes one call of each job and prints what comes back.
using System;
using Dordevel;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// Runs count engine frames of 0.1 seconds each. Ad loads, ad closes and store answers are queued
// for a later frame, so their results show only after frames run.
static void Frames(int count)
{
    for (int i = 0; i < count; i++)
    {
        Engine.RunFrame(0.1f);
    }
}

// A sprite covering a whole blank square texture of size pixels, pivoted at its center.
static Sprite Blank(int size)
{
    return Sprite.Create(new Texture2D(size, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
}

// Set first, since the purchasing builder picks each product's GooglePlay id only when the
// platform is Android.
Application.platform = RuntimePlatform.Android;
var plugin = new GameObject().AddComponent<DordevelPlugin>();

var shop = new GameObject("Shop");
var purchaser = new GameObject("Store").AddComponent<Purchaser>();
purchaser.gameObject.AddComponent<Buyer>();
purchaser.screen = shop.AddComponent<ScreenController>();
purchaser.screen.purchaser = purchaser;
// Each id gets a catalogue price and a Text child of Shop named after it, where setPrices writes
// that price.
foreach (var id in new[] { "money_50k", "money_250k", "money_1000k_new2", "train_wagon", "train_engine_new", "train_stop_new2", "train_brake", "no_ads" })
{
    StoreStandIn.Catalogue[id] = "$0.99";
    new GameObject(id).AddComponent<Text>().transform.SetParent(shop.transform);
}

var share = new GameObject("Share");
Engine.AddComponent<Share>(share, ("shareController", share.AddComponent<ShareController>()));

var title = new GameObject("Title");
title.AddComponent<Text>();
title.AddComponent<FontFitter>();
((RectTransform)title.transform).anchorMax = new Vector2(0.5f, 0.6f);

var logo = new GameObject("Logo");
logo.AddComponent<Image>().sprite = Blank(8);
logo.AddComponent<ImageLocalizer>().russian = Blank(8);

var road = new GameObject("Road");
road.transform.rotation = Quaternion.Euler(90, 0, 0);
road.AddComponent<SpriteRenderer>().sprite = Blank(100);
road.AddComponent<RepeatImage>();

// Three frames give the store's queued initialization answer time to arrive before the price is
// read.
Frames(3);
Console.WriteLine("Plugin: " + plugin.gameObject.name + ", no_ads price: " + purchaser.GetPrice("no_ads"));
Console.WriteLine("Title font size: " + title.GetComponent<Text>().fontSize + ", road sprites: " + road.transform.GetComponentsInChildren<SpriteRenderer>(true).Length);

plugin.ShowBanner();
Console.WriteLine("ShowBanner: showing = " + BannerView.last.isShowing);
plugin.HideBanner();
Console.WriteLine("HideBanner: showing = " + BannerView.last.isShowing);
plugin.ShowInterstitial();
Console.WriteLine("ShowInterstitial: shown " + InterstitialAd.last.shown);
// The rewarded result comes from events raised on later frames, so this callback can only run
// during the frames that follow.
plugin.ShowRewardedVideoAd(rewarded => Console.WriteLine("ShowRewardedVideoAd: rewarded = " + rewarded));
Frames(2);

var label = new GameObject().AddComponent<Text>();
var click = plugin.ShowNativeOn(new GameObject().AddComponent<Image>(), label);
click();
Console.WriteLine("ShowNativeOn: \"" + label.text + "\", clicked " + string.Join(", ", CustomNativeTemplateAd.last.clicks));

// Amplitude's id is empty, so it is started here; an event logged before init is dropped.
Amplitude.Instance.init("example");
plugin.SendEvent("Level", "1", "Completed");
// ApprovePayment is never set true here, so a purchase started through the store is declined on
// the next frame.
purchaser.BuyProduct(Enums.BuyProduct.NoAds);
purchaser.RestorePurchases();
share.GetComponent<Share>().OnShareSimpleText("Play with me!");
share.GetComponent<Share>().OnShareTextWithImage("My train", new Texture2D(4, 4), "shot");
Frames(1);

Console.WriteLine("GOStack Get: " + new GOStack(new GameObject("Wagons"), new GameObject("Wagon"), 3).Get().name);
Console.WriteLine("SFun: " + SFun.ColorToHex(new Color32(255, 128, 0, 255)) + ", " + SFun.systemLangShort() + ", " + SFun.getSizeGameObject(title).y);
