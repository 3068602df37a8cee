/*
 * Downloads ad settings from a server, starts the ad networks found among its child objects and
 * serves ads from them by priority. Initialize starts the download, and OnDataDownloaded then
 * configures every BaseAdsPlatform, builds priority-sorted lists for each ad kind, hooks the
 * supports' result events and creates the delay timers before raising OnInitialize(true). Each
 * Show method checks availability, takes the first ready support in its list, marks an ad as
 * showing and hands off. The support's complete, skip or fail event clears the showing flags and
 * is raised again as this class's matching event. Ad-free mode blocks plain video, interstitial
 * and banner ads, but not rewarded video.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace FenbeTec
{
    public class AdsManager : Singleton<AdsManager>
    {

        public const string adsInfoUrl = "https://ads.example/AdsAdminRelease/ws/getAppData.php";

        /// <summary>
        /// Each event starts with an empty handler, so it can be raised without a null check even
        /// when nothing subscribed.
        /// </summary>
        public event Action<bool> OnInitialize = (a) => { };
        public event Action OnAdShowComplete = () => { };
        public event Action OnAdShowSkip = () => { };
        public event Action<string> OnAdShowFail = (a) => { };

        /// <summary>
        /// Public, so it can be set directly, but only EnableAdsFree also hides a banner that is
        /// already on screen.
        /// </summary>
        public bool isAdsFreeEnabled;

        #region Fields

        /// <summary>
        /// Filled from child objects only after a successful download, and null until then.
        /// </summary>
        List<BaseAdsPlatform> adsPlatforms;

        /// <summary>
        /// Ascending by priority number, so index 0 holds the smallest number and is tried first.
        /// </summary>
        List<VideoAdsSupport> sortedVideoAdsSupports;
        List<InterstitialSupport> sortedInterstitialSupports;
        List<BannerSupport> sortedBannerSupports;

        /// <summary>
        /// The support picked last for each kind; the banner one is kept so it can be hidden before
        /// a replacement is shown.
        /// </summary>
        VideoAdsSupport currentVideoAdsSupport;
        InterstitialSupport currentInterstitialSupport;
        BannerSupport currentBannerSupport;

        GameAdvertisementInfo gameAdvertisementInfo;

        AdsTimer videoAdsTimer;
        AdsTimer interstitialTimer;

        /// <summary>
        /// Set when a show starts and cleared only by a support's result event, so a support that
        /// never reports keeps that ad kind unavailable.
        /// </summary>
        bool isShowingVideo;
        bool isShowingInterstitial;

        bool isInitialized;

        #endregion

        #region Properties

        public List<VideoAdsSupport> VideoAdsSupports { get { return sortedVideoAdsSupports; } }
        public List<InterstitialSupport> InterstitialSupports { get { return sortedInterstitialSupports; } }
        public List<BannerSupport> BannerSupports { get { return sortedBannerSupports; } }

        public bool IsAdsFreeEnabled { get { return isAdsFreeEnabled; } }

        /// <summary>
        /// Zero before initialization, when no timer exists yet.
        /// </summary>
        public float RemainingVideoDelay { get { return videoAdsTimer != null ? videoAdsTimer.RemainingTime : 0; } }
        public float RemainingInterstitialDelay { get { return interstitialTimer != null ? interstitialTimer.RemainingTime : 0; } }

        public bool IsInitialized { get { return isInitialized; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// A second call after success reports false without downloading again; a real attempt
        /// reports its result later through OnDataDownloaded.
        /// </summary>
        public void Initialize()
        {
            if (isInitialized)
            {
                Debug.LogWarning("AdsManager already initialized.");
                OnInitialize(false);
                return;
            }

            StartCoroutine(PriledexAdsUtils.DownloadAdsInfo(adsInfoUrl, OnDataDownloaded));
        }

        public void EnableAdsFree()
        {
            isAdsFreeEnabled = true;
            HideBanner();
        }

        public void DisableAdsFree()
        {
            isAdsFreeEnabled = false;
        }

        public void ShowAvailableVideoAd()
        {
            if (IsVideoAdAvailable())
            {
                currentVideoAdsSupport = FindFirstAvailableVideoAdsSupport();

                isShowingVideo = true;
                // Starting the delay here keeps IsVideoAdAvailable false until
                // videoAdsTimer.IsFinished, whatever the ad's outcome.
                videoAdsTimer.Start();

                currentVideoAdsSupport.ShowVideoAd();
            }
            else
            {
                OnAdShowFail("No video ad available");
            }
        }

        public bool IsVideoAdAvailable()
        {
            // isInitialized is tested first, so the timer, which is null before initialization, is
            // never reached early; the found support converts to bool through Unity's object test,
            // which is true when it is non-null and not destroyed.
            return isInitialized && !isShowingVideo && videoAdsTimer.IsFinished() && FindFirstAvailableVideoAdsSupport() && !isAdsFreeEnabled;
        }

        public void ShowRewardedVideoAd()
        {
            if (IsRewardedVideoAdAvailable())
            {
                currentVideoAdsSupport = FindFirstAvailableRewardedVideoAdsSupport();

                // Unlike plain video, this path does not start videoAdsTimer.
                isShowingVideo = true;

                currentVideoAdsSupport.ShowRewardedVideoAd();
            }
            else
            {
                OnAdShowFail("No rewarded video ad available");
            }
        }

        public bool IsRewardedVideoAdAvailable()
        {
            // Only initialization, a running video and a ready rewarded support gate this; the
            // video delay and ad-free mode play no part.
            return isInitialized && !isShowingVideo && FindFirstAvailableRewardedVideoAdsSupport();
        }

        public void ShowAvailableInterstitial()
        {
            if (IsInterstitialAvailable())
            {
                currentInterstitialSupport = FindFirstAvailableInterstitialSupport();

                isShowingInterstitial = true;
                // The next interstitial must wait for this timer, even if this one fails at once.
                interstitialTimer.Start();

                currentInterstitialSupport.ShowInterstitial();
            }
            else
            {
                OnAdShowFail("No interstitial availalbe");
            }
        }

        public bool IsInterstitialAvailable()
        {
            return isInitialized && !isShowingInterstitial && interstitialTimer.IsFinished() && FindFirstAvailableInterstitialSupport() && !isAdsFreeEnabled;
        }

        public void ShowAvailableBanner()
        {
            if (isAdsFreeEnabled || !isInitialized) return;

            // The old banner is always hidden first; if no banner is ready, currentBannerSupport
            // becomes null and nothing is shown.
            if (currentBannerSupport)
            {
                currentBannerSupport.HideBanner();
            }

            currentBannerSupport = FindFirstAvailableBannerSupport();

            if (currentBannerSupport)
            {
                currentBannerSupport.ShowBanner();
            }
        }

        /// <summary>
        /// Leaves currentBannerSupport set, so a later ShowAvailableBanner hides it again before
        /// choosing.
        /// </summary>
        public void HideBanner()
        {
            if (currentBannerSupport && isInitialized)
            {
                currentBannerSupport.HideBanner();
            }
        }

        #endregion

        #region Unity Messages

        void Awake()
        {
            // Keeps this object, and with it the child platforms and supports, alive across scene
            // loads.
            DontDestroyOnLoad(gameObject);
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Callback from the download coroutine; on failure isInitialized stays false, so
        /// Initialize can be called again.
        /// </summary>
        void OnDataDownloaded(bool success, GameAdvertisementInfo gameAdvertisementInfo)
        {
            if (success)
            {
                this.gameAdvertisementInfo = gameAdvertisementInfo;
                InitializeAfterDataDownloaded();
            }
            else
            {
                OnInitialize(false);
            }
        }

        /// <summary>
        /// The order is fixed. Platforms are initialized first because that is where each support
        /// gets the priority the sort uses, and the timers must exist before isInitialized lets
        /// availability checks reach them. If InitializePlatforms throws, isInitialized stays false
        /// and OnInitialize is not raised.
        /// </summary>
        void InitializeAfterDataDownloaded()
        {
            // GetComponentsInChildren covers this object and its active children only.
            adsPlatforms = new List<BaseAdsPlatform>(GetComponentsInChildren<BaseAdsPlatform>());

            InitializePlatforms();

            BuildSortedSupports();
            RegisterSupportEvents();
            CreateTimers();

            isInitialized = true;

            OnInitialize(true);
        }

        void CreateTimers()
        {
            interstitialTimer = new AdsTimer(gameAdvertisementInfo.WaitTimeInterstitial);
            videoAdsTimer = new AdsTimer(gameAdvertisementInfo.WaitTimeVideos);
        }

        void InitializePlatforms()
        {
            // Server entries without a child platform only log a warning; a child platform without
            // a server entry throws below.
            WarnMissingAdsPlatforms();

            foreach (BaseAdsPlatform adPlatform in adsPlatforms)
            {
                PlatformInfo platformInfo = FindPlatformInfoByName(adPlatform.PlatformName);
                if (platformInfo != null)
                {
                    adPlatform.Initialize(platformInfo);
                }
                else
                {
                    throw new Exception("No platformInfo provided for AdsPlatform " + adPlatform.PlatformName);
                }
            }

        }

        /// <summary>
        /// Each platform adds at most one support per kind. For example, video supports with
        /// priorities 3, 1 and 2 end up ordered 1, 2, 3.
        /// </summary>
        void BuildSortedSupports()
        {
            sortedVideoAdsSupports = new List<VideoAdsSupport>();
            sortedInterstitialSupports = new List<InterstitialSupport>();
            sortedBannerSupports = new List<BannerSupport>();

            foreach (BaseAdsPlatform adPlatform in adsPlatforms)
            {
                if (adPlatform.HasVideoAdsSupport)
                {
                    sortedVideoAdsSupports.Add(adPlatform.VideoAdsSupport);
                }

                if (adPlatform.HasInterstitialSupport)
                {
                    sortedInterstitialSupports.Add(adPlatform.InterstitialSupport);
                }

                if (adPlatform.HasBannerSupport)
                {
                    sortedBannerSupports.Add(adPlatform.BannerSupport);
                }

                sortedVideoAdsSupports.Sort(ComparePriority);
                sortedInterstitialSupports.Sort(ComparePriority);
                sortedBannerSupports.Sort(ComparePriority);
            }
        }

        void RegisterSupportEvents()
        {
            // Removing before adding stops a handler from being attached twice if this runs again
            // on the same supports.
            foreach (VideoAdsSupport support in sortedVideoAdsSupports)
            {
                support.OnVideoAdComplete -= OnAdShowCompleted;
                support.OnVideoAdSkip -= OnAdShowSkiped;
                support.OnVideoAdFail -= OnAdShowFailed;

                support.OnVideoAdComplete += OnAdShowCompleted;
                support.OnVideoAdSkip += OnAdShowSkiped;
                support.OnVideoAdFail += OnAdShowFailed;
            }

            // An interstitial closing counts as completion, since interstitials have no skip
            // event.
            foreach (InterstitialSupport support in sortedInterstitialSupports)
            {
                support.OnInterstitialClose -= OnAdShowCompleted;
                support.OnInterstitialFail -= OnAdShowFailed;

                support.OnInterstitialClose += OnAdShowCompleted;
                support.OnInterstitialFail += OnAdShowFailed;
            }
        }


        /// <summary>
        /// All supports share this handler, so any result clears both flags, not only the flag for
        /// the ad kind that reported.
        /// </summary>
        void OnAdShowCompleted()
        {
            isShowingVideo = false;
            isShowingInterstitial = false;
            OnAdShowComplete();
        }

        void OnAdShowSkiped()
        {
            isShowingVideo = false;
            isShowingInterstitial = false;
            OnAdShowSkip();
        }

        void OnAdShowFailed(string failMessage)
        {
            isShowingVideo = false;
            isShowingInterstitial = false;
            OnAdShowFail(failMessage);
        }

        /// <summary>
        /// Smaller numbers sort first; List.Sort is unstable, so supports with equal priorities
        /// keep no guaranteed order.
        /// </summary>
        int ComparePriority(BaseAdsSupport adsSupport1, BaseAdsSupport adsSupport2)
        {
            return adsSupport1.priority.CompareTo(adsSupport2.priority);
        }

        /// <summary>
        /// Walks the list in priority order and returns the first support whose IsAvailable is
        /// true, or null if none is; the other FindFirst methods work the same way.
        /// </summary>
        VideoAdsSupport FindFirstAvailableVideoAdsSupport()
        {
            for (int i = 0; i < sortedVideoAdsSupports.Count; i++)
            {
                VideoAdsSupport support = sortedVideoAdsSupports[i];
                if (support.IsAvailable())
                {
                    return support;
                }
            }
            return null;
        }

        /// <summary>
        /// Tests IsRewardedAvailable, so the same list can yield a different support than for plain
        /// video.
        /// </summary>
        VideoAdsSupport FindFirstAvailableRewardedVideoAdsSupport()
        {
            for (int i = 0; i < sortedVideoAdsSupports.Count; i++)
            {
                VideoAdsSupport support = sortedVideoAdsSupports[i];
                if (support.IsRewardedAvailable())
                {
                    return support;
                }
            }
            return null;
        }

        InterstitialSupport FindFirstAvailableInterstitialSupport()
        {
            for (int i = 0; i < sortedInterstitialSupports.Count; i++)
            {
                InterstitialSupport support = sortedInterstitialSupports[i];
                if (support.IsAvailable())
                {
                    return support;
                }
            }
            return null;
        }

        BannerSupport FindFirstAvailableBannerSupport()
        {
            for (int i = 0; i < sortedBannerSupports.Count; i++)
            {
                BannerSupport support = sortedBannerSupports[i];
                if (support.IsAvailable())
                {
                    return support;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no child platform has that exact name.
        /// </summary>
        BaseAdsPlatform FindPlatformByName(string platformName)
        {
            return adsPlatforms.Find((adsPlatform) =>
            {
                return adsPlatform.PlatformName == platformName;
            });
        }

        /// <summary>
        /// Exact, case-sensitive match against the downloaded list; returns null when no entry has
        /// that name.
        /// </summary>
        PlatformInfo FindPlatformInfoByName(string platformInfoName)
        {
            return gameAdvertisementInfo.adsplatforms.Find((platformInfo) =>
            {
                return platformInfo.Name.Equals(platformInfoName);
            });
        }

        void WarnMissingAdsPlatforms()
        {
            foreach (PlatformInfo platformInfo in gameAdvertisementInfo.adsplatforms)
            {
                BaseAdsPlatform adsPlatform = FindPlatformByName(platformInfo.Name);
                if (!adsPlatform)
                {
                    Debug.LogWarning("No AdsPlatform found for PlatformInfo " + platformInfo.Name);
                }
            }
        }

        #endregion

    }

}
