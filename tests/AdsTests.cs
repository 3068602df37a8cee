/*
 * Exercises the ad manager, store purchases and achievements inside a running game. MenuAds plays
 * the real game to the main menu, so its manager loads the settings it downloads. TestAds builds a
 * manager whose two platforms carry the test supports below, so a test can set each support's
 * readiness and see which one AdsManager picks. Order prints a support list as platform name and
 * priority, which lets one string check both membership and sort order. ServePng runs a small
 * local HTTP server so native ads download an image of a chosen size.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CompleteProject;
using FenbeTec;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests : TestBase
{
    // Supports whose readiness a test sets, so AdsManager's own rules decide what is shown.
    class TestVideo : VideoAdsSupport
    {
        /// <summary>
        /// ready answers both availability checks, and shown records that a Show method ran, so a
        /// test can tell which platform's support the manager picked. Finish raises the completion
        /// event on demand, so the test decides when the video ends.
        /// </summary>
        public bool ready = true, shown;
        /// <summary>
        /// Starting each event with an empty delegate lets Finish raise it when nothing has
        /// subscribed, instead of throwing on a null event.
        /// </summary>
        public override event Action OnVideoAdComplete = delegate { };
        public override event Action<string> OnVideoAdFail = delegate { };
        public override event Action OnVideoAdSkip = delegate { };
        public override void Initialize() { }
        public override bool IsAvailable() => ready;
        public override bool IsRewardedAvailable() => ready;
        public override void ShowVideoAd() => shown = true;
        public override void ShowRewardedVideoAd() => shown = true;
        public void Finish() => OnVideoAdComplete();
    }

    class TestInterstitial : InterstitialSupport
    {
        /// <summary>
        /// Close raises the close event on demand, which ends a showing interstitial and starts its
        /// delay in the manager.
        /// </summary>
        public bool ready = true, shown;
        public override event Action OnInterstitialClose = delegate { };
        public override event Action<string> OnInterstitialFail = delegate { };
        public override void Initialize() { }
        public override bool IsAvailable() => ready;
        public override void ShowInterstitial() => shown = true;
        public void Close() => OnInterstitialClose();
    }

    class TestBanner : BannerSupport
    {
        /// <summary>
        /// HideBanner clears shown, so a test can see when the manager hides a banner, as enabling
        /// ads-free does.
        /// </summary>
        public bool ready = true, shown;
        public override void Initialize() { }
        public override bool IsAvailable() => ready;
        public override void ShowBanner() => shown = true;
        public override void HideBanner() => shown = false;
    }

    /// <summary>Starts the game, plays to the menu and returns its AdsManager while it downloads its settings.</summary>
    static AdsManager MenuAds(string bundle = null)
    {
        Host.Start();
        // The bundle id is set after starting and before the menu loads; with an unknown id the
        // manager finds no platform entry, which
        // AnUnknownBundleGetsNoPlatformsAndLeavesAdsUninitialised relies on.
        if (bundle != null) Application.identifier = bundle;
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu", 20);
        return AdsManager.Instance;
    }

    /// <summary>An AdsManager whose Fyber and Priledex platforms hold test supports, initialised from the settings server.</summary>
    static AdsManager TestAds()
    {
        // The known bundle id gives the settings entries for both platforms, and the names and ids
        // set here (1 and 2) must match those entries or the platform's Initialize throws, as
        // APlatformTakesOnlySettingsWithItsIdAndName shows.
        Application.identifier = "com.example.runnergame";
        var ads = Build.Obj("AdsManager", (Transform)null, typeof(AdsManager)).GetComponent<AdsManager>();
        foreach (var (name, id, type) in new[] { ("Fyber", 1, typeof(FyberAdsPlatform)), ("Priledex", 2, typeof(PriledexNativeAdsPlatform)) })
        {
            // Each platform object is a child of the manager carrying all three test supports, so
            // Support can find it by name; the platform component is added after them and given
            // its name and id through Build.Set.
            var go = Build.Obj(name, ads.gameObject, typeof(TestVideo), typeof(TestInterstitial), typeof(TestBanner));
            Build.Set((BaseAdsPlatform)go.AddComponent(type), new { platformName = name, id });
        }
        ads.Initialize();
        // The test waits for IsInitialized instead of reading it straight after Initialize.
        RunUntil(() => ads.IsInitialized, 1);
        return ads;
    }

    /// <summary>
    /// Finds the platform's child object by name and returns its support of type T, which lives on
    /// the same object as the platform.
    /// </summary>
    static T Support<T>(AdsManager ads, string platform) where T : Component => ads.transform.Find(platform).GetComponent<T>();

    /// <summary>
    /// Each entry is the platform's name followed by the support's priority, in list order, so an
    /// expected string like the ones below checks that lower priority numbers come first.
    /// </summary>
    static string Order<T>(System.Collections.Generic.List<T> supports) where T : BaseAdsSupport =>
        string.Join(", ", supports.Select(s => s.GetComponent<BaseAdsPlatform>().PlatformName + " " + s.priority));

    /// <summary>
    /// With the real settings, video comes only from the id-1 platform, while interstitial and
    /// banner lists put the id-2 platform first at priority 1. Right after startup the interstitial
    /// delay has at most 10 seconds left and the video delay between 10 and 20, matching delays of
    /// 10 and 20 seconds counted from time zero.
    /// </summary>
    [Fact]
    public void TheMenuInitialisesAdsFromTheSettingsServer()
    {
        var ads = MenuAds();
        bool? initialized = null;
        ads.OnInitialize += ok => initialized = ok;
        RunUntil(() => initialized != null, 1);

        Assert.True(initialized);
        Assert.True(ads.IsInitialized);
        Assert.Equal("Fyber 1", Order(ads.VideoAdsSupports));
        Assert.Equal("Priledex 1, Fyber 2", Order(ads.InterstitialSupports));
        Assert.Equal("Priledex 1, Fyber 2", Order(ads.BannerSupports));
        Assert.Equal("fyber-rewarded-video", ads.VideoAdsSupports[0].code);
        Assert.InRange(ads.RemainingInterstitialDelay, 0, 10);
        Assert.InRange(ads.RemainingVideoDelay, 10, 20);
        Assert.Contains("Fyber started for app 10001", log);

        // Initializing again reports false through OnInitialize; the handler is still attached, so
        // initialized turns from true to false.
        ads.Initialize();
        Assert.False(initialized);
        AssertNoErrors();

        // The settings' decimals read the same where the decimal separator is a comma.
        var culture = CultureInfo.CurrentCulture;
        // es-ES writes decimals with a comma and groups with a dot, so a culture-dependent parse
        // of "2.5" would give 25; the assertion requires 2.5 under that culture, and the finally
        // restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        try { Assert.Equal(2.5f, JsonUtility.FromJson<GameAdvertisementInfo>("{\"wait_time_videos_android\": \"2.5\"}").WaitTimeVideos); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    /// <summary>
    /// With no settings entry for the id-1 platform its Initialize throws; the exception is logged,
    /// the manager stays uninitialised, and a rewarded request reports failure through OnAdShowFail
    /// instead of throwing.
    /// </summary>
    [Fact]
    public void AnUnknownBundleGetsNoPlatformsAndLeavesAdsUninitialised()
    {
        var ads = MenuAds("com.example.unknown");
        Engine.Run(1);

        Assert.Contains("Exception: Exception: No platformInfo provided for AdsPlatform Fyber", log);
        Assert.False(ads.IsInitialized);
        string fail = null;
        ads.OnAdShowFail += m => fail = m;
        ads.ShowRewardedVideoAd();
        Assert.Equal("No rewarded video ad available", fail);
    }

    [Fact]
    public void TheMenuShowsRewardedVideoInterstitialAndBannerButNoPlainVideo()
    {
        var ads = MenuAds();
        string result = null;
        ads.OnAdShowComplete += () => result = "complete";
        ads.OnAdShowFail += m => result = m;
        // Waiting up to 12 seconds covers the interstitial's 10-second startup delay.
        RunUntil(ads.IsInterstitialAvailable, 12);

        // Rewarded video carries no delay and completes within a second here.
        ads.ShowRewardedVideoAd();
        RunUntil(() => result != null, 1);
        Assert.Equal("complete", result);

        // At about 12 seconds the plain video is still inside its 20-second delay, so the call
        // fails at once with its message.
        ads.ShowAvailableVideoAd();
        Assert.Equal("No video ad available", result);

        result = null;
        // The native interstitial is instantiated under the main camera; its Close button reports
        // completion, destroys the instance and restarts the interstitial delay, so it is
        // unavailable straight away.
        ads.ShowAvailableInterstitial();
        Assert.NotNull(Host.Find("Main Camera/NativeInterstitial(Clone)"));
        Host.Click("NativeInterstitial(Clone)/Close");
        Assert.Equal("complete", result);
        Assert.Null(Host.Find("NativeInterstitial(Clone)"));
        Assert.False(ads.IsInterstitialAvailable());

        // A frame runs before the banner's image is checked; clicking the banner opens its link,
        // logged as OpenURL, and HideBanner destroys the banner.
        ads.ShowAvailableBanner();
        Engine.Frame();
        Assert.NotNull(Host.Find("Main Camera/NativeBanner(Clone)").GetComponent<NativeBanner>().image.sprite);
        Host.Click("NativeBanner(Clone)/Banner");
        Assert.Contains("OpenURL: https://www.example.com/banner", log);
        ads.HideBanner();
        Assert.Null(Host.Find("NativeBanner(Clone)"));
        AssertNoErrors();
    }

    /// <summary>
    /// The id-2 platform leads the interstitial and banner lists and the id-1 platform the video
    /// list, so each case shows who serves when one is not ready: both ready gives id-2 for
    /// interstitial and banner and id-1 for video, only id-1 ready moves all three to it, only id-2
    /// ready moves video to id-2 as well, and none ready shows nothing.
    /// </summary>
    [Theory]
    [InlineData(true, true, "Priledex", "Fyber")]
    [InlineData(false, true, "Fyber", "Fyber")]
    [InlineData(true, false, "Priledex", "Priledex")]
    [InlineData(false, false, null, null)]
    public void EachAdComesFromTheFirstReadySupportByPriority(bool priledexReady, bool fyberReady, string interstitialAndBanner, string video)
    {
        var ads = TestAds();
        // Twenty seconds let the 10-second interstitial and 20-second video startup delays run out
        // before anything is shown.
        Engine.Run(20);
        foreach (var (platform, ready) in new[] { ("Priledex", priledexReady), ("Fyber", fyberReady) })
        {
            Support<TestVideo>(ads, platform).ready = ready;
            Support<TestInterstitial>(ads, platform).ready = ready;
            Support<TestBanner>(ads, platform).ready = ready;
        }

        ads.ShowAvailableInterstitial();
        ads.ShowRewardedVideoAd();
        ads.ShowAvailableBanner();

        // name is the platform object's name, and SingleOrDefault fails the test if two supports
        // of one kind were shown, so each assertion proves exactly one platform or none served.
        Assert.Equal(interstitialAndBanner, ads.GetComponentsInChildren<TestInterstitial>().SingleOrDefault(s => s.shown)?.name);
        Assert.Equal(interstitialAndBanner, ads.GetComponentsInChildren<TestBanner>().SingleOrDefault(s => s.shown)?.name);
        Assert.Equal(video, ads.GetComponentsInChildren<TestVideo>().SingleOrDefault(s => s.shown)?.name);
    }

    [Fact]
    public void AnAdKeepsItsKindUnavailableWhileShowingAndThenForItsDelay()
    {
        // Straight after initialisation only rewarded video is available; interstitial and plain
        // video wait out their startup delays.
        var ads = TestAds();
        Assert.False(ads.IsInterstitialAvailable());
        Assert.False(ads.IsVideoAdAvailable());
        Assert.True(ads.IsRewardedVideoAdAvailable());
        RunUntil(ads.IsInterstitialAvailable, 10);

        // Closing the interstitial restarts its full 10-second delay, so 9.9 to 10 seconds remain
        // right after the close.
        ads.ShowAvailableInterstitial();
        Support<TestInterstitial>(ads, "Priledex").Close();
        Assert.False(ads.IsInterstitialAvailable());
        Assert.InRange(ads.RemainingInterstitialDelay, 9.9f, 10);
        RunUntil(ads.IsInterstitialAvailable, 10.1f);

        // While a rewarded video shows, rewarded is unavailable; finishing makes it available
        // again at once, since rewarded has no delay.
        ads.ShowRewardedVideoAd();
        Assert.False(ads.IsRewardedVideoAdAvailable());
        Support<TestVideo>(ads, "Fyber").Finish();
        Assert.True(ads.IsRewardedVideoAdAvailable());
        RunUntil(ads.IsVideoAdAvailable, 10);

        // A plain video also blocks rewarded while it shows; when it finishes, rewarded returns at
        // once but plain video restarts its 20-second delay.
        ads.ShowAvailableVideoAd();
        Assert.False(ads.IsRewardedVideoAdAvailable());
        Support<TestVideo>(ads, "Fyber").Finish();
        Assert.False(ads.IsVideoAdAvailable());
        Assert.True(ads.IsRewardedVideoAdAvailable());
        Assert.InRange(ads.RemainingVideoDelay, 19.9f, 20);
    }

    /// <summary>
    /// Enabling ads-free hides a banner already showing and makes banner, plain video and
    /// interstitial requests fail with their messages, while rewarded video is still shown.
    /// Disabling lets the banner show again.
    /// </summary>
    [Fact]
    public void AdsFreeBlocksVideoInterstitialAndBannerButNotRewardedVideo()
    {
        var ads = TestAds();
        Engine.Run(20);
        var banner = Support<TestBanner>(ads, "Priledex");
        ads.ShowAvailableBanner();
        string fail = null;
        ads.OnAdShowFail += m => fail = m;

        ads.EnableAdsFree();
        Assert.False(banner.shown);
        ads.ShowAvailableBanner();
        Assert.False(banner.shown);
        ads.ShowAvailableVideoAd();
        Assert.Equal("No video ad available", fail);
        ads.ShowAvailableInterstitial();
        Assert.Equal("No interstitial availalbe", fail);
        ads.ShowRewardedVideoAd();
        Assert.True(Support<TestVideo>(ads, "Fyber").shown);

        ads.DisableAdsFree();
        ads.ShowAvailableBanner();
        Assert.True(banner.shown);
    }

    /// <summary>
    /// The settings entry carries id 1, a name, video priority 4 and video code v. A platform whose
    /// id and name both match copies these onto its video support; a mismatch throws with both
    /// values in the message and leaves the support at its defaults, code null and priority 0.
    /// </summary>
    [Theory]
    [InlineData("Fyber", 1, null)]
    [InlineData("Fyber", 3, "AdsPlatform id mismatch. AdsPlatform id: 3; PlatformInfo id: 1")]
    [InlineData("Fyber2", 1, "AdsPlatform name mismatch. AdsPlatform name: Fyber2; PlatformInfo name: Fyber")]
    public void APlatformTakesOnlySettingsWithItsIdAndName(string name, int id, string error)
    {
        var go = Build.Obj("Fyber", (Transform)null, typeof(TestVideo));
        var platform = Build.Add<FyberAdsPlatform>(go, new { platformName = name, id });
        var info = JsonUtility.FromJson<PlatformInfo>("{\"idAdsPlatform\":\"1\",\"name\":\"Fyber\",\"android_video_priority\":\"4\",\"android_video_code\":\"v\",\"android_app_code\":\"1#t\"}");

        Assert.Equal(error, Record.Exception(() => platform.Initialize(info))?.Message);
        Assert.Equal(error == null ? "v" : null, go.GetComponent<TestVideo>().code);
        Assert.Equal(error == null ? 4 : 0, go.GetComponent<TestVideo>().priority);
    }

    /// <summary>Serves a PNG header of the given size to two requests on 127.0.0.1.</summary>
    static string ServePng(int width, int height)
    {
        // Port 0 lets the system choose a free port, which is read back for the returned URL.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The 24 bytes are the whole body: eight fixed bytes at the start, then width and height
        // as big-endian 32-bit integers at offsets 16 and 20; no pixel data follows.
        var png = new byte[24];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }.CopyTo(png, 0);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(16), width);
        System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(png.AsSpan(20), height);
        // A background thread serves exactly two connections, one for each native support fetching
        // the same URL, then stops the listener; IsBackground keeps a waiting accept from holding
        // the test process open.
        new Thread(() =>
        {
            for (int i = 0; i < 2; i++)
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    // Reads and drops the request lines up to the blank line that ends the headers
                    // before answering.
                    while (reader.ReadLine() != "") { }
                    // Content-Length matches the 24-byte body, and Connection: close marks the end
                    // of the body when the using block closes the socket.
                    stream.Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 24\r\nConnection: close\r\n\r\n"));
                    stream.Write(png);
                }
            listener.Stop();
        }) { IsBackground = true }.Start();
        return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/ad.png";
    }

    /// <summary>
    /// Both native supports fetch the image named in their settings; 20 by 20 makes both available,
    /// while 19 on either side makes both unavailable, so width and height are each held to the
    /// minimum.
    /// </summary>
    [Theory]
    [InlineData(20, 20, true)]
    [InlineData(19, 64, false)]
    [InlineData(64, 19, false)]
    public void NativeAdsNeedAnImageOfAtLeast20PixelsASide(int width, int height, bool available)
    {
        string url = ServePng(width, height);
        var go = Build.Obj("Priledex", (Transform)null, typeof(PriledexNativeBannerSupport), typeof(PriledexNativeInterstitialSupport));
        var platform = Build.Add<PriledexNativeAdsPlatform>(go, new { platformName = "Priledex", id = 2 });
        platform.Initialize(JsonUtility.FromJson<PlatformInfo>("{\"idAdsPlatform\":\"2\",\"name\":\"Priledex\",\"android_banner_priority\":\"1\",\"android_interstitial_priority\":\"1\"," +
            "\"banner_img_url_android\":\"" + url + "\",\"interstitial_img_url_android\":\"" + url + "\"}"));
        var banner = go.GetComponent<PriledexNativeBannerSupport>();
        var interstitial = go.GetComponent<PriledexNativeInterstitialSupport>();

        // Availability is read after a single frame.
        Engine.Frame();

        Assert.Equal(available, banner.IsAvailable());
        Assert.Equal(available, interstitial.IsAvailable());
    }

    /// <summary>
    /// The test scene adds no row panels until Initialize is clicked. Its LEDs are green when a
    /// kind is available and red when not: rewarded is ready at once, plain video is still within
    /// its delay. The delay readouts show 10 and 20 seconds less the elapsed time to two decimals,
    /// e.g. 7.50 for the interstitial at 2.5 seconds.
    /// </summary>
    [Fact]
    public void TheAdsTestSceneInitialisesAndShowsEachSupportWithItsAvailabilityAndDelays()
    {
        Host.Start();
        Host.Execute("scene PriledexAdsTest");
        Assert.Null(Host.Find("BannerRow/ShowAdDebugPanel(Clone)"));

        Host.Click("Initialize");
        RunUntil(() => Host.Find("BannerRow/ShowAdDebugPanel(Clone)") != null, 1);
        Engine.Run(1);
        string screen = Host.Screen();
        string Titles(string row) => string.Join(" ", Host.Find("Canvas/" + row).GetComponentsInChildren<UnityEngine.UI.Text>(false).Select(t => t.text));
        Assert.Equal("Priledex Fyber", Titles("BannerRow"));
        Assert.Equal("Fyber", Titles("VideoRow"));
        Assert.Equal("Fyber", Titles("RewardedVideoRow"));
        Assert.Equal("Priledex Fyber", Titles("InterstitialRow"));
        Assert.Contains("Canvas/RewardedVideoRow/ShowAdDebugPanel(Clone)/AvailablePanel/Led: image - RGBA(0.000, 1.000, 0.000, 1.000)", screen);
        Assert.Contains("Canvas/VideoRow/ShowAdDebugPanel(Clone)/AvailablePanel/Led: image - RGBA(1.000, 0.000, 0.000, 1.000)", screen);
        Assert.Contains("Canvas/Interstitial/Body/DelayPanel/Seconds: \"" + (10 - Time.time).ToString("0.00") + "\"", screen);
        Assert.Contains("Canvas/Video/Body/DelayPanel/Seconds: \"" + (20 - Time.time).ToString("0.00") + "\"", screen);

        // Rewarded completes within half a second, and the response shows a time with two
        // decimals; the plain video button then fails because its delay has not run out.
        Host.Click("RewardedVideoRow/ShowAdDebugPanel(Clone)/ShowButton");
        Engine.Run(0.5f);
        var response = Host.Find("Canvas/Response").GetComponent<UnityEngine.UI.Text>();
        Assert.Matches(@"^Response : \d+\.\d\d Ad Completed\.$", response.text);
        Host.Click("Canvas/Video/Header/ButtonPanel/ShowButton");
        Assert.EndsWith(" Ad Failed: No video ad available", response.text);

        Host.Click("BannerRow/ShowAdDebugPanel(Clone)/ShowButton");
        Assert.NotNull(Host.Find("Main Camera/NativeBanner(Clone)"));
        Host.Click("BannerRow/ShowAdDebugPanel(Clone)/HideButton");
        Assert.Null(Host.Find("NativeBanner(Clone)"));

        // The ads-free LED turns green when enabled and red when disabled.
        Host.Click("EnableAdsFree");
        Assert.Contains("Canvas/AdsFreeLed: image - RGBA(0.000, 1.000, 0.000, 1.000)", Host.Screen());
        Host.Click("DisableAdsFree");
        Assert.Contains("Canvas/AdsFreeLed: image - RGBA(1.000, 0.000, 0.000, 1.000)", Host.Screen());
        Host.Click("Back");
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        AssertNoErrors();
    }

    [Fact]
    public void TheScenePanelOpensTheAdsAndIdentityTestsAndTheFyberSuite()
    {
        // The FyberTest button only logs that the suite opened, while the other two switch scenes;
        // the menu is reloaded in between so its panel can be clicked again.
        StartTo("MainMenu");

        Host.Click("ScenePanel/FyberTest");
        Assert.Contains("Fyber integration test suite opened", log);
        Host.Click("ScenePanel/AdsTest");
        Assert.Equal("PriledexAdsTest", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Host.Execute("scene MainMenu");
        Engine.Run(1);
        Host.Click("ScenePanel/IdentityTest");
        Assert.Equal("PriledexIdentityTest", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        AssertNoErrors();
    }

    static void ClickBuyButtons()
    {
        // Clicks the buy buttons of the three test products in this order.
        foreach (var product in new[] { "Consumable", "NonConsumable", "Subscription" }) Host.Click("Purchases/Buy" + product);
    }

    /// <summary>
    /// Without a paid store each purchase fails with PaymentDeclined, logged under the product's
    /// lower-case id; restore reports it is unsupported, and ProcessPurchase is never reached.
    /// </summary>
    [Fact]
    public void PurchasesInitialiseButFailUnpaidAndRestoreIsUnsupported()
    {
        StartTo("MainMenu");

        ClickBuyButtons();
        Host.Click("Purchases/RestorePurchases");

        foreach (var id in new[] { "consumable", "nonconsumable", "subscription" })
            Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + id + "', PurchaseFailureReason: PaymentDeclined", log);
        Assert.Contains(log, l => l.StartsWith("RestorePurchases FAIL. Not supported on this platform."));
        Assert.DoesNotContain(log, l => l.StartsWith("ProcessPurchase"));
    }

    [Fact]
    public void APaidStoreProcessesEachKnownProductAndCompletesUnknownOnes()
    {
        StartTo("MainMenu");
        // paid is a static switch of the store, so the finally resets it for later tests even if a
        // click throws.
        UnityPurchasing.paid = true;
        try { ClickBuyButtons(); }
        finally { UnityPurchasing.paid = false; }
        var purchaser = Purchaser.instance;
        // ProcessPurchase is also called directly: coins_pack1 is a known id and logs Purchased
        // Coins, while Consumable, differing in case from the consumable product, is unrecognised;
        // both still return Complete.
        var coins = purchaser.ProcessPurchase(new PurchaseEventArgs(new Product { definition = new ProductDefinition { id = "coins_pack1" } }));
        var unknown = purchaser.ProcessPurchase(new PurchaseEventArgs(new Product { definition = new ProductDefinition { id = "Consumable" } }));

        Assert.Contains("Purchased consumable", log);
        Assert.Contains("ProcessPurchase: PASS. Product: 'nonconsumable'", log);
        Assert.Contains("ProcessPurchase: PASS. Product: 'subscription'", log);
        Assert.Contains("Purchased Coins", log);
        Assert.Contains("ProcessPurchase: FAIL. Unrecognized product: 'Consumable'", log);
        Assert.Equal(PurchaseProcessingResult.Complete, coins);
        Assert.Equal(PurchaseProcessingResult.Complete, unknown);
        Assert.DoesNotContain(log, l => l.StartsWith("OnPurchaseFailed"));
    }

    /// <summary>
    /// Progress is steps over total as a percentage: 3 of 12 gives 25, and 13 of 12 is held at 100.
    /// Unlock submits first_race at 100, and the log records both submissions.
    /// </summary>
    [Theory]
    [InlineData(3, 12, 25f)]
    [InlineData(13, 12, 100f)]
    public void GameCenterAchievementsSubmitPercentages(int steps, int total, float percent)
    {
        StartTo("MainMenu");
        Host.Find("Achievements").GetComponent<PlatformAchievements>().UpdateAchievementProgress("runner" + steps, steps, total);
        Host.Click("Achievements/Unlock");
        Host.Click("Achievements/Show");

        Assert.Equal(percent, GameCenterManager.Achievements["runner" + steps]);
        Assert.Contains("GameCenter: first_race 100%", log);
        Assert.Contains("GameCenter: runner" + steps + " " + percent + "%", log);
    }

    [Fact]
    public void StandaloneAchievementsOnlyWarn()
    {
        // Each standalone achievement call logs only its warning; the whole log is compared, so
        // order and count must match.
        var achievements = Build.Obj("Achievements", (Transform)null, typeof(StandaloneAchievements)).GetComponent<PlatformAchievements>();

        achievements.UpdateAchievementProgress("a", 1, 2);
        achievements.ShowAchievements();
        achievements.UnlockAchievement("a");

        Assert.Equal(new[] { "Warning: UpdateAchievementProgress not implemented", "Warning: ShowAchievements not implemented", "Warning: UnlockAchievement not implemented" }, log);
    }
}
