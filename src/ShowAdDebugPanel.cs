/*
 * Shows one ad platform's support on a debug panel and polls its availability each frame. Awake
 * finds the header, title, LED and hide button by child path, so the setters need Awake to have
 * run. Once adsSuppport is assigned, Update asks it for availability and turns the LED green or
 * red. Rewarded-video panels use IsRewardedAvailable for this check. The show and hide buttons
 * raise events that the owner wires to the support.
 */
using System;
using FenbeTec;
using UnityEngine;
using UnityEngine.UI;

public class ShowAdDebugPanel : MonoBehaviour {
    public enum AdDebugTypes {
        Banner,
        Video,
        RewardedVideo,
        Interstitial
    }

    AdDebugTypes adDebugType;
    public BaseAdsSupport adsSuppport;

    Text title;
    Led availableLed;

    Image header;
    Button hideButton;

    public event Action OnShowClick = delegate { };
    public event Action OnHideClick = delegate { };

    public AdDebugTypes AdDebugType {
        get {
            return adDebugType;
        }
        // Only banner panels keep the hide button visible, since only banners have a hide action.
        set {
            adDebugType = value;
            if (adDebugType == AdDebugTypes.Banner) {
                hideButton.gameObject.SetActive(true);
            }
            else {
                hideButton.gameObject.SetActive(false);
            }
        }
    }
    public Color adColor {
        set {
            header.color = value;
        }
    }

    public bool IsAvailable {
        set {
            if (value) {
                availableLed.SetOk();
            }
            else {
                availableLed.SetBusy();
            }
        }

    }

    public string Title {
        set {
            title.text = value;
        }
    }

    void Awake() {
        header = transform.FindChild("Header").GetComponent<Image>();
        title = transform.FindChild("Header/Title").GetComponent<Text>();
        availableLed = transform.FindChild("AvailablePanel/Led").GetComponent<Led>();
        hideButton = transform.FindChild("HideButton").GetComponent<Button>();
    }

    public void OnShowButtonClick() {

        OnShowClick();
    }

    public void OnHideButtonClick() {
        OnHideClick();
    }

    void Update() {
        if (adsSuppport == null) {
            return;
        }

        if (adDebugType == AdDebugTypes.RewardedVideo) {
            // The cast expects a rewarded-video panel to hold a VideoAdsSupport; any other type
            // throws an InvalidCastException.
            IsAvailable = ((VideoAdsSupport)adsSuppport).IsRewardedAvailable();
        }
        else {
            IsAvailable = adsSuppport.IsAvailable();
        }
    }

}
