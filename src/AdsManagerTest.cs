/*
 * Drives an ad test scene. It configures four aggregate debug panels bound to AdsManager's show
 * and hide calls, and once AdsManager is initialized it builds one ShowAdDebugPanel per platform
 * support in each row. If initialization has not happened at Start, OnInitializeClick starts it
 * and OnInitialized builds the rows. Every frame, Update polls AdsManager for availability,
 * remaining delays and the ads-free flag and pushes them into the panels and LEDs. Completion,
 * failure and skip callbacks are written to a timestamped response text, and OnDestroy unhooks
 * from the singleton.
 */
using FenbeTec;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AdsManagerTest : MonoBehaviour {
    public Color bannerColor;
    public Color videoColor;
    public Color rewardedVideoColor;
    public Color interstitialColor;

    public AdsDebugPanel bannerDebugPanel;
    public AdsDebugPanel videoDebugPanel;
    public AdsDebugPanel rewardedVideoDebugPanel;
    public AdsDebugPanel interstitialDebugPanel;

    public HorizontalLayoutGroup bannerRow;
    public HorizontalLayoutGroup videoRow;
    public HorizontalLayoutGroup rewardedVideoRow;
    public HorizontalLayoutGroup interstitialRow;
    public Led adsFreeLed;

    public ShowAdDebugPanel showAdsPanelPrefab;

    public Text responseText;
    public string backSceneName;


    void Start() {
        Initialize();
        // Rows need the supports lists, so they are built here only if AdsManager initialized
        // earlier; otherwise OnInitialized builds them.
        if (AdsManager.Instance.IsInitialized) {
            BuildRows();
        }
    }

    void Initialize() {
        // Removing before adding keeps a handler from being attached twice if Initialize runs
        // again; removing a delegate that was never attached does nothing.
        UnregisterForEvents();
        RegisterForEvents();
        ConfigureDebugPanels();
    }

    void OnDestroy() {
        // Checks that the AdsManager singleton is not null before unsubscribing from it during
        // teardown.
        if (AdsManager.Instance != null) {
            AdsManager.Instance.OnInitialize -= OnInitialized;
            UnregisterForEvents();
        }
    }

    void RegisterForEvents() {
        AdsManager.Instance.OnAdShowComplete += OnAdShowCompleted;
        AdsManager.Instance.OnAdShowFail += OnAdShowFailed;
        AdsManager.Instance.OnAdShowSkip += OnAdShowSkiped;
    }

    void UnregisterForEvents() {
        AdsManager.Instance.OnAdShowComplete -= OnAdShowCompleted;
        AdsManager.Instance.OnAdShowFail -= OnAdShowFailed;
        AdsManager.Instance.OnAdShowSkip -= OnAdShowSkiped;
    }

    void ConfigureDebugPanels() {
        ConfigureBannerDebugPanel();
        ConfigureVideoDebugPanel();
        ConfigureRewardedVideoDebugPanel();
        ConfigureInterstitialDebugPanel();
    }

    void ConfigureInterstitialDebugPanel() {
        // The colour is rebuilt from r, g and b only, so alpha becomes 1 whatever the inspector
        // value.
        interstitialDebugPanel.AdColor = new Color(interstitialColor.r, interstitialColor.g, interstitialColor.b);
        interstitialDebugPanel.Title = "Interstitial";
        interstitialDebugPanel.IsHideButtonEnabled = false;
        interstitialDebugPanel.isDelayEnabled = true;
        // Interstitial and video panels show the delay section because AdsManager exposes a
        // remaining delay for those two types, which UpdateDelayViews pushes each frame.
        interstitialDebugPanel.OnShowClick += AdsManager.Instance.ShowAvailableInterstitial;
    }

    void ConfigureRewardedVideoDebugPanel() {
        rewardedVideoDebugPanel.AdColor = new Color(rewardedVideoColor.r, rewardedVideoColor.g, rewardedVideoColor.b);
        rewardedVideoDebugPanel.Title = "Rewarded Video";
        rewardedVideoDebugPanel.IsHideButtonEnabled = false;
        rewardedVideoDebugPanel.isDelayEnabled = false;
        rewardedVideoDebugPanel.OnShowClick += AdsManager.Instance.ShowRewardedVideoAd;
    }

    void ConfigureVideoDebugPanel() {
        videoDebugPanel.AdColor = new Color(videoColor.r, videoColor.g, videoColor.b);
        videoDebugPanel.Title = "Video";
        videoDebugPanel.IsHideButtonEnabled = false;
        videoDebugPanel.isDelayEnabled = true;
        videoDebugPanel.OnShowClick += AdsManager.Instance.ShowAvailableVideoAd;
    }

    void ConfigureBannerDebugPanel() {
        bannerDebugPanel.AdColor = new Color(bannerColor.r, bannerColor.g, bannerColor.b);
        bannerDebugPanel.Title = "Banner";
        // Banner is the only type with a hide action, so only its hide button is shown and wired
        // to AdsManager.HideBanner.
        bannerDebugPanel.IsHideButtonEnabled = true;
        bannerDebugPanel.isDelayEnabled = false;
        bannerDebugPanel.OnShowClick += AdsManager.Instance.ShowAvailableBanner;
        bannerDebugPanel.OnHideClick += AdsManager.Instance.HideBanner;
    }

    void OnAdShowSkiped() {
        ShowResponseMessage("Ad skiped.");
    }

    void OnAdShowFailed(string failMessage) {
        ShowResponseMessage("Ad Failed: " + failMessage);
    }

    void OnAdShowCompleted() {
        ShowResponseMessage("Ad Completed.");
    }

    void ShowResponseMessage(string message) {
        Debug.Log(message);
        // Prefixes Time.time to two decimals, so at 12.5 seconds a completion reads "Response :
        // 12.50 Ad Completed.".
        responseText.text = "Response : " + Time.time.ToString("0.00") + " " + message;
    }

    void Update() {
        UpdateAvailabilityViews();
        UpdateDelayViews();
        UpdateAdsFreeView();
    }

    /// <summary>
    /// Banner availability is not polled here; the per-platform banner panels update their own
    /// LEDs.
    /// </summary>
    void UpdateAvailabilityViews() {
        videoDebugPanel.IsAvailable = AdsManager.Instance.IsVideoAdAvailable();
        rewardedVideoDebugPanel.IsAvailable = AdsManager.Instance.IsRewardedVideoAdAvailable();
        interstitialDebugPanel.IsAvailable = AdsManager.Instance.IsInterstitialAvailable();
    }

    void UpdateDelayViews() {
        videoDebugPanel.Delay = AdsManager.Instance.RemainingVideoDelay;
        interstitialDebugPanel.Delay = AdsManager.Instance.RemainingInterstitialDelay;
    }

    void UpdateAdsFreeView() {
        
        if (AdsManager.Instance.IsAdsFreeEnabled) {
            adsFreeLed.SetOk();
        }
        else {
            adsFreeLed.SetBusy();
        }
    }

    public void OnInitializeClick() {
        // Nothing happens when AdsManager is already initialized. The handler is removed and then
        // added, so repeated clicks before completion still attach it only once.
        if (!AdsManager.Instance.IsInitialized) {
            AdsManager.Instance.OnInitialize -= OnInitialized;
            AdsManager.Instance.OnInitialize += OnInitialized;
            AdsManager.Instance.Initialize();
        }
    }


    private void OnInitialized(bool success) {
        Debug.Log("AdsManagerTest.OnInitialized " + success);
        // Rows are built even when success is false, using whatever supports AdsManager lists.
        BuildRows();
    }

    private void BuildRows() {
        BuildBannerRow();
        BuildVideoRow();
        BuildRewardedVideoRow();
        BuildInterstitialRow();
    }

    private void BuildBannerRow() {
        foreach (BannerSupport bannerSupport in AdsManager.Instance.BannerSupports) {
            // Instantiate already returns a ShowAdDebugPanel, so GetComponent resolves to that
            // same component. Reparenting under the row's layout group lets the layout position
            // each panel.
            var panel = Instantiate<ShowAdDebugPanel>(showAdsPanelPrefab).GetComponent<ShowAdDebugPanel>();
            panel.GetComponent<RectTransform>().SetParent(bannerRow.transform);

            // Each panel calls this platform's own support directly rather than going through
            // AdsManager. Its title comes from the PlatformName of the platform's BaseAdsPlatform
            // component.
            panel.OnShowClick += bannerSupport.ShowBanner;
            panel.OnHideClick += bannerSupport.HideBanner;
            panel.AdDebugType = ShowAdDebugPanel.AdDebugTypes.Banner;
            panel.Title = bannerSupport.GetComponent<BaseAdsPlatform>().PlatformName;
            panel.adColor = new Color(bannerColor.r, bannerColor.g, bannerColor.b);
            panel.adsSuppport = bannerSupport;
        }
    }

    private void BuildVideoRow() {
        foreach (VideoAdsSupport videoSupport in AdsManager.Instance.VideoAdsSupports) {
            var panel = Instantiate<ShowAdDebugPanel>(showAdsPanelPrefab).GetComponent<ShowAdDebugPanel>();
            panel.GetComponent<RectTransform>().SetParent(videoRow.transform);

            panel.OnShowClick += videoSupport.ShowVideoAd;
            panel.AdDebugType = ShowAdDebugPanel.AdDebugTypes.Video;
            panel.Title = videoSupport.GetComponent<BaseAdsPlatform>().PlatformName;
            panel.adColor = new Color(videoColor.r, videoColor.g, videoColor.b);
            panel.adsSuppport = videoSupport;
        }
    }

    private void BuildRewardedVideoRow() {
        // Reuses the VideoAdsSupports list, giving each video support a second panel. Its type is
        // RewardedVideo, so ShowAdDebugPanel polls IsRewardedAvailable instead of IsAvailable.
        foreach (VideoAdsSupport videoSupport in AdsManager.Instance.VideoAdsSupports) {
            var panel = Instantiate<ShowAdDebugPanel>(showAdsPanelPrefab).GetComponent<ShowAdDebugPanel>();
            panel.GetComponent<RectTransform>().SetParent(rewardedVideoRow.transform);

            panel.OnShowClick += videoSupport.ShowRewardedVideoAd;
            panel.AdDebugType = ShowAdDebugPanel.AdDebugTypes.RewardedVideo;
            panel.Title = videoSupport.GetComponent<BaseAdsPlatform>().PlatformName;
            panel.adColor = new Color(rewardedVideoColor.r, rewardedVideoColor.g, rewardedVideoColor.b);
            panel.adsSuppport = videoSupport;
        }
    }

    private void BuildInterstitialRow() {
        // Interstitial panels get no hide handler, and setting AdDebugType to Interstitial hides
        // their hide button.
        foreach (InterstitialSupport interstitialSupport in AdsManager.Instance.InterstitialSupports) {
            var panel = Instantiate<ShowAdDebugPanel>(showAdsPanelPrefab).GetComponent<ShowAdDebugPanel>();
            panel.GetComponent<RectTransform>().SetParent(interstitialRow.transform);

            panel.OnShowClick += interstitialSupport.ShowInterstitial;
            panel.AdDebugType = ShowAdDebugPanel.AdDebugTypes.Interstitial;
            panel.Title = interstitialSupport.GetComponent<BaseAdsPlatform>().PlatformName;
            panel.adColor = new Color(interstitialColor.r, interstitialColor.g, interstitialColor.b);
            panel.adsSuppport = interstitialSupport;
        }
    }

    public void OnEnableAdsClick() {
        // The ads-free LED picks up this change on the next frame through UpdateAdsFreeView.
        AdsManager.Instance.EnableAdsFree();
    }

    public void OnDisableAdsClick() {
        AdsManager.Instance.DisableAdsFree();
    }

    public void OnBackClick() {
        SceneManager.LoadScene(backSceneName);
    }






}
