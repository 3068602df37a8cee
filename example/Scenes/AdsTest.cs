using FenbeTec;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void PriledexAdsTest()
    {
        if (Object.FindObjectOfType<AdsManager>() == null) TempAdsManagerObject();
        var canvas = Build.Obj("Canvas");
        var row = Build.Prefab("ShowAdDebugPanel", go =>
        {
            Build.Add<RectTransform>(go);
            Build.Label("Title", Build.Img("Header", go).gameObject);
            Build.Add<Led>(Build.Img("Led", Build.Obj("AvailablePanel", go)).gameObject);
            Build.Add<RowButton>(Build.Btn("ShowButton", go).gameObject);
            Build.Add<RowButton>(Build.Btn("HideButton", go).gameObject, new { hide = true });
            Build.Add<ShowAdDebugPanel>(go);
        });
        var test = Build.Add<AdsManagerTest>(canvas, new
        {
            bannerColor = new Color(0.2f, 0.6f, 1f),
            videoColor = new Color(1f, 0.6f, 0.2f),
            rewardedVideoColor = new Color(0.3f, 0.8f, 0.3f),
            interstitialColor = new Color(0.8f, 0.3f, 0.8f),
            bannerDebugPanel = DebugPanel("Banner", canvas),
            videoDebugPanel = DebugPanel("Video", canvas),
            rewardedVideoDebugPanel = DebugPanel("RewardedVideo", canvas),
            interstitialDebugPanel = DebugPanel("Interstitial", canvas),
            bannerRow = Build.Add<HorizontalLayoutGroup>(Build.Obj("BannerRow", canvas)),
            videoRow = Build.Add<HorizontalLayoutGroup>(Build.Obj("VideoRow", canvas)),
            rewardedVideoRow = Build.Add<HorizontalLayoutGroup>(Build.Obj("RewardedVideoRow", canvas)),
            interstitialRow = Build.Add<HorizontalLayoutGroup>(Build.Obj("InterstitialRow", canvas)),
            adsFreeLed = Build.Add<Led>(Build.Img("AdsFreeLed", canvas).gameObject),
            showAdsPanelPrefab = row.GetComponent<ShowAdDebugPanel>(),
            responseText = Build.Label("Response", canvas, "Response :"),
            backSceneName = "MainMenu"
        });
        Build.Btn("Initialize", canvas, test.OnInitializeClick);
        Build.Btn("EnableAdsFree", canvas, test.OnEnableAdsClick);
        Build.Btn("DisableAdsFree", canvas, test.OnDisableAdsClick);
        Build.Btn("Back", canvas, test.OnBackClick);
    }

    // The child tree AdsDebugPanel finds by path in Awake.
    static AdsDebugPanel DebugPanel(string name, GameObject parent)
    {
        var go = Build.Obj(name, parent);
        var panel = Build.Add<AdsDebugPanel>(go);
        var header = Build.Img("Header", go).gameObject;
        Build.Label("Title", header);
        var buttons = Build.Obj("ButtonPanel", header);
        Build.Btn("ShowButton", buttons, panel.OnShowButtonClick);
        Build.Btn("HideButton", buttons, panel.OnHideButtonClick);
        var body = Build.Obj("Body", go);
        foreach (var n in new[] { "DelayPanel", "ResponsePanel", "AvailablePanel" })
            Build.Add<Led>(Build.Img("Led", Build.Obj(n, body)).gameObject);
        Build.Label("Seconds", body.transform.Find("DelayPanel").gameObject);
        return panel;
    }

    // A row button of the prefab calls its own copy's ShowAdDebugPanel, as the prefab's saved listener would.
    class RowButton : MonoBehaviour
    {
        public bool hide;

        void Awake()
        {
            var panel = GetComponentInParent<ShowAdDebugPanel>();
            var button = GetComponent<Button>();
            if (hide) button.onClick.AddListener(panel.OnHideButtonClick);
            else button.onClick.AddListener(panel.OnShowButtonClick);
        }
    }

    static GameObject TempAdsManagerObject()
    {
        var go = Build.Obj("AdsManager"); Build.Add<AdsManager>(go);
        var fyber = Build.Obj("Fyber", go);
        Build.Add<FyberAdsPlatform>(fyber, new { platformName = "Fyber", id = 1 });
        Build.Add<FyberVideoSupport>(fyber, new { supportForAndroid = true, supportForIOS = true, delayForRequestRetry = 5f });
        Build.Add<FyberInterstitialSupport>(fyber, new { supportForAndroid = true, supportForIOS = true, delayForRequestRetry = 5f });
        Build.Add<FyberBannerSupport>(fyber, new { supportForAndroid = true, supportForIOS = true, delayForRequestRetry = 5f });
        return go;
    }
}
