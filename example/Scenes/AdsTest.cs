using FenbeTec;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void PriledexAdsTest()
    {
        if (UnityEngine.Object.FindObjectOfType<AdsManager>() == null) AdsManagerObject();
        Menu.MainCamera();
        var canvas = Build.Obj("Canvas");
        var row = Build.Prefab("ShowAdDebugPanel", go =>
        {
            Build.Add<RectTransform>(go);
            Build.Label("Title", Build.Img("Header", go).gameObject);
            Build.Add<Led>(Build.Img("Led", Build.Obj("AvailablePanel", go)).gameObject);
            var panel = Build.Add<ShowAdDebugPanel>(go);
            Build.Btn("ShowButton", go, panel.OnShowButtonClick);
            Build.Btn("HideButton", go, panel.OnHideButtonClick);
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
}
