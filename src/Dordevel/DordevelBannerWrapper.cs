using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Dordevel.IDChecker;

namespace Dordevel
{
    /// <summary>
    /// Owns one bottom banner view, created lazily and reused for every later Show, Hide and
    /// reload.
    /// </summary>
    public class DordevelBannerWrapper
    {
        #region init

        private BannerView admobBannerView;

        #endregion

        public DordevelBannerWrapper()
        {
        }

        /// <summary>
        /// Called at App Start
        /// </summary>
        public void Load(bool ShowBannerAtLoad)
        {
            if (ShowBannerAtLoad)
            {
                isEnabled = true;
                RequestAdmobBanner();
            }
            else
            {
                // A banner that never loaded stays absent here; the first Show creates and
                // requests it.
                isEnabled = false;
            }
        }

        /// <summary>
        /// Called when Banner Should be shown =)
        /// </summary>
        public void Show()
        {
            isEnabled = true;
            if (admobBannerView != null)
            {
                admobBannerView.Show();
            }
            else
            {
                // No view exists yet, so Show falls back to creating and loading one.
                RequestAdmobBanner();
            }
        }

        /// <summary>
        /// Called when Banner Should be hide =D
        /// </summary>
        public void Hide()
        {
            isEnabled = false;
            if (admobBannerView != null)
            {
                admobBannerView.Hide();
            }
        }

        private bool isEnabled = true;

        private void RequestAdmobBanner()
        {
            if (admobBannerView == null)
            {
                admobBannerView = new BannerView(DordevelIDChecker.GetTokenByType(TokenType.AdMob_Banner), AdSize.SmartBanner, AdPosition.Bottom);
                // A load can finish after Hide was called; the handler re-hides it so a late load
                // never appears while disabled.
                admobBannerView.OnAdLoaded += (System.Object obj, EventArgs args) =>
                {
                    if (!isEnabled)
                    {
                        admobBannerView.Hide();
                    }
                };
            }

            admobBannerView.LoadAd(BuildAdmobRequest());
        }

        /// <summary>
        /// The request of every AdMob load: test devices, and no personalized ads when they are off.
        /// </summary>
        public static AdRequest BuildAdmobRequest()
        {
            // Every call builds a fresh request, so a repeated Show before a view exists reloads
            // with current settings.
            var adReq = new AdRequest.Builder();
            adReq.AddTestDevice("SIMULATOR"); // Если запущено на компьютере =) Доступно только для теста
            if (DordevelTestDevices.AdmobTestDevices != null)
            {
                for (var i = 0; i < DordevelTestDevices.AdmobTestDevices.Length; i++)
                {
                    adReq.AddTestDevice(DordevelTestDevices.AdmobTestDevices[i]); // Test device ID
                }
            }
            // The consent flag is read at request time, so a change affects only later loads.
            if (!DordevelLocator.getPlugin().IsPersonalizedAdsEnabled)
            {
                adReq.AddExtra("npa", "1"); // Отключение для admob рекламы
            }

            return adReq.Build();
        }

    }
}
