/*
 * Runs the ad and analytics setup as one persistent MonoBehaviour: Awake calls PreInit, which
 * keeps a single instance across scenes, adds a DordevelAds component and, if InitAtAwake is set,
 * calls Init. Init builds the interstitial, banner, rewarded and native wrappers once, then starts
 * Amplitude when a token exists. Update ticks the rewarded and native wrappers every frame. The
 * public Show and Hide calls do nothing until their wrapper exists, and SendEvent forwards to
 * DordevelAds. The banner wrapper reads IsPersonalizedAdsEnabled on every AdMob request it builds.
 */
using UnityEngine;
using UnityEngine.UI;

using Dordevel.IDChecker;

using System;

namespace Dordevel
{
    public class DordevelPlugin : MonoBehaviour, IDordevel
    {
        #region admob inits

        #region Wrappers
        DordevelInterstitialWrapper _interstitial;
        DordevelBannerWrapper _banner;
        DordevelRewardedWrapper _rewarded;
        DordevelNativeWrapper _native;
        #endregion


        #endregion

        #region flags
        /// <summary>
        /// When false, DordevelBannerWrapper.BuildAdmobRequest adds the "npa" extra set to "1" to
        /// each AdMob request it builds.
        /// </summary>
        [SerializeField]
        bool isPersonalizedEnabled = true;
        #endregion

        #region serialize_fields
        [HideInInspector]
        [SerializeField]
        bool ShowDordevelAdsWithoutDelay = false;
        #endregion

        #region inspector_params

        [SerializeField]
        bool InitAtAwake = true;

        [Tooltip("Amplitude инитится по id, зашитому в приложение (не выкачивается с сервера по старту)")]
        [SerializeField]
        bool InitAmplitude = true;

        [SerializeField]
        bool ShowBannerAtLoad = true;

        [SerializeField]
        float InterstitialMinimalDelay = 5.0f;

        /// <summary>
        /// Only passed to the DordevelNativeWrapper constructor; changing it after Init has no
        /// effect.
        /// </summary>
        [SerializeField]
        int NativeMinimalShowRate = 20;

        #endregion

        #region inits

        DordevelAds _dordevelAds;
        private readonly AnalyticsLoader _analytics = new AnalyticsLoader();

        /// <summary>
        /// Set only at the end of InitAfterQueueLoaded and never cleared, so the wrappers are built
        /// once, even after DisableAds drops them.
        /// </summary>
        private bool _inited = false;
        private bool _preInited = false;

        #endregion

        #region is_showing methods

        public bool IsInterstitialLoaded {
            get {
                return _interstitial != null && _interstitial.IsLoaded;
            }
        }

        public bool IsRewardedVideoLoaded {
            get {
                return _rewarded != null && _rewarded.IsLoaded;
            }
        }

        public bool IsRewardedVideoShowing {
            get {
                return _rewarded != null && _rewarded.IsShowing;
            }
        }

        public bool IsPersonalizedAdsEnabled {
            get {
                return isPersonalizedEnabled;
            }
        }

        #endregion

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        private static DordevelPlugin _instance;

        /// <summary>
        /// The rename runs on every copy, including a duplicate that PreInit then destroys.
        /// </summary>
        void Awake()
        {
            gameObject.name = "UnityDordevelSDKPlugin";
            PreInit();
        }

        /// <summary>
        /// Both wrappers stay null until Init, so nothing is ticked before then.
        /// </summary>
        void Update()
        {
            if (_rewarded != null)
            {
                _rewarded.OnUpdate();
            }
            
            if (_native != null)
            {
                _native.OnUpdate();
            }
        }

        /// <summary>
        /// Keeps one instance across scenes: a second copy destroys itself before it can add its
        /// own DordevelAds or load ads.
        /// </summary>
        void PreInit()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else
            if (_instance != this)
            {
                Destroy(gameObject);
                return;
            }

            // Init calls PreInit again; this guard stops a second DordevelAds component and a
            // second DontDestroyOnLoad.
            if (_preInited)
            {
                return;
            }
            _preInited = true;

            DontDestroyOnLoad(gameObject);

            _dordevelAds = gameObject.AddComponent<DordevelAds>();

            if (InitAtAwake)
            {
                Init();
            }
        }

        public void Init()
        {
            if (_inited)
            {
                return;
            }
            // Lets Init run when InitAtAwake is off and Awake has not happened yet, ensuring the
            // singleton check and DordevelAds exist first.
            PreInit();

            InitAfterQueueLoaded();
            if (InitAmplitude && !string.IsNullOrEmpty(DordevelIDChecker.GetTokenByType(TokenType.Amplitude)))
            {
                _analytics.InitAmplitude(DordevelIDChecker.GetTokenByType(TokenType.Amplitude));
            }
        }

        void InitAfterQueueLoaded()
        {
            if (_inited)
            {
                return;
            }

            _interstitial = new DordevelInterstitialWrapper();
            _interstitial.Load();

            _banner = new DordevelBannerWrapper();
            _banner.Load(ShowBannerAtLoad);

            _rewarded = new DordevelRewardedWrapper();
            _rewarded.Load();

            // Unlike the other three wrappers, the native one gets no Load call here.
            _native = new DordevelNativeWrapper(NativeMinimalShowRate);
            _inited = true;

        }
        #region boilerplate methods
        /// <summary>
        /// Leaves _native and _inited untouched, so native ads still work and Init will not rebuild
        /// the dropped wrappers; after this, ShowBanner, ShowInterstitial and ShowRewardedVideoAd
        /// do nothing.
        /// </summary>
        public void DisableAds()
        {
            _rewarded = null;
            _interstitial = null;

            if (_banner != null)
            {
                _banner.Hide();
            }

            _banner = null;
        }
        #endregion

        #region wrapper calls

        /// <summary>
        /// Unlike HideBanner, this also needs Init to have finished.
        /// </summary>
        public void ShowBanner()
        {
            if (_inited && _banner != null)
            {
                _banner.Show();
            }
        }

        public void HideBanner()
        {
            if (_banner != null)
            {
                _banner.Hide();
            }
        }

        /// <summary>
        /// Starts at 0, which CheckInterstitialDelay treats as never shown.
        /// </summary>
        private float _lastTimeInterstitialShown;

        /// <summary>
        /// A stamp below 0.5 s counts as never shown; otherwise the last show must be older than
        /// InterstitialMinimalDelay. With a delay of 5 and a show at 10.0, a call at 14.0 gives 10
        /// &lt; 9, false; at 15.5 it gives 10 &lt; 10.5, true.
        /// </summary>
        private bool CheckInterstitialDelay()
        {
            if (_lastTimeInterstitialShown < 0.5f || _lastTimeInterstitialShown < Time.time - InterstitialMinimalDelay)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void SetInterstitialShownTime()
        {
            _lastTimeInterstitialShown = Time.time;
        }

        public void ShowInterstitial()
        {
            // The delay is checked before loading, and the stamp is set only after a real Show, so
            // a call with no loaded ad does not restart the delay.
            if (!CheckInterstitialDelay())
                return;

            if (_interstitial != null && _interstitial.IsLoaded)
            {
                _interstitial.Show();
                SetInterstitialShownTime();
            }
        }

        /// <summary>
        /// When no rewarded ad is loaded, this method returns without calling the callback.
        /// </summary>
        public void ShowRewardedVideoAd(Action<bool> callback)
        {
            if (_rewarded != null && _rewarded.IsLoaded)
            {
                _rewarded.Show(callback);
            }
        }

        /// <summary>
        /// Returns null before Init, so callers must check the result before invoking it.
        /// </summary>
        public Action ShowNativeOn(Image icon, Text label)
        {
            Action show = null;
            if (_native != null)
            {
                show = _native.Show(icon, label);
            }
            return show;
        }
        #endregion

        #region analytics

        /// <summary>
        /// Valid only after Awake has run PreInit; before that _dordevelAds is null.
        /// </summary>
        public void SendEvent(string p1)
        {
            _dordevelAds.SendEvent(p1);
        }

        /// <summary>
        /// Each overload forwards the same way and has the same need for Awake to have run first.
        /// </summary>
        public void SendEvent(string p1, string p2)
        {
            _dordevelAds.SendEvent(p1, p2);
        }

        public void SendEvent(string p1, string p2, string p3)
        {
            _dordevelAds.SendEvent(p1, p2, p3);
        }

        public void SendEvent(string p1, string p2, string p3, string p4)
        {
            _dordevelAds.SendEvent(p1, p2, p3, p4);
        }

        public void SendEvent(string p1, string p2, string p3, string p4, string p5)
        {
            _dordevelAds.SendEvent(p1, p2, p3, p4, p5);
        }
        #endregion

    }
}
