/*
 * Declares the plugin's surface that game code reaches through DordevelLocator.getPlugin: ad
 * readiness flags, banner, interstitial, rewarded and native ad calls, turning ads off, and
 * analytics events of one to five parts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    public interface IDordevel
    {
        bool IsInterstitialLoaded { get; }
        bool IsRewardedVideoLoaded { get; }
        bool IsRewardedVideoShowing { get; }
        bool IsPersonalizedAdsEnabled { get; }

        GameObject GetGameObject();
        void Init();
        void DisableAds();

        void ShowBanner();
        void HideBanner();
        void ShowInterstitial();
        void ShowRewardedVideoAd(Action<bool> callback);
        Action ShowNativeOn(Image icon, Text label);

        void SendEvent(string p1);
        void SendEvent(string p1, string p2);
        void SendEvent(string p1, string p2, string p3);
        void SendEvent(string p1, string p2, string p3, string p4);
        void SendEvent(string p1, string p2, string p3, string p4, string p5);
    }
}
