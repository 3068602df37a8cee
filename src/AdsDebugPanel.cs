/*
 * Shows the status of one ad type on a debug panel and forwards its button presses. Awake looks up
 * child widgets by fixed hierarchy paths, so the setters only work after Awake has run and while
 * the prefab keeps those child names. A controller pushes state in through write-only properties,
 * which set text or recolour Led indicators green or red. It also subscribes to the two click
 * events, which the UI button handlers raise.
 */
using System;
using FenbeTec;
using UnityEngine;
using UnityEngine.UI;
public class AdsDebugPanel : MonoBehaviour {
    Led delayLed;
    Text seconds;
    Led lastResponseLed;
    Led availableLed;

    Image header;
    Text title;
    Button hideButton;

    RectTransform delayPanel;
    /// <summary>
    /// Both events start with an empty delegate, so raising them with no subscribers does not throw
    /// a NullReferenceException.
    /// </summary>
    public event Action OnShowClick = delegate { };
    public event Action OnHideClick = delegate { };

    public string Title {
        set {
            title.text = value;
        }
    }
    public Color AdColor {
        set {
            header.color = value;
        }
    }

    public float Delay {
        set {
            // The value is formatted to two decimals, so 1.5 shows as "1.50". Any positive
            // remaining delay turns the LED red, and zero or a negative value turns it green.
            seconds.text = string.Empty + value.ToString("0.00");
            if (value > 0) {
                delayLed.SetBusy();
            }
            else {
                delayLed.SetOk();
            }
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

    public bool IsHideButtonEnabled {
        set {
            hideButton.gameObject.SetActive(value);
        }
    }

    public bool isDelayEnabled {
        set {
            delayPanel.gameObject.SetActive(value);
        }
    }

    void Awake() {
        delayLed = transform.FindChild("Body/DelayPanel/Led").GetComponent<Led>();
        delayPanel = transform.FindChild("Body/DelayPanel").GetComponent<RectTransform>();
        seconds = transform.FindChild("Body/DelayPanel/Seconds").GetComponent<Text>();
        lastResponseLed = transform.FindChild("Body/ResponsePanel/Led").GetComponent<Led>();
        availableLed = transform.FindChild("Body/AvailablePanel/Led").GetComponent<Led>();
        header = transform.FindChild("Header").GetComponent<Image>();
        title = transform.FindChild("Header/Title").GetComponent<Text>();
        hideButton = transform.FindChild("Header/ButtonPanel/HideButton").GetComponent<Button>();
    }

    public void SetLastResponse(string lastResponse, bool ledOk) {
        if (ledOk) {
            lastResponseLed.SetOk();
        }
        else {
            lastResponseLed.SetBusy();
        }
    }

    public void OnShowButtonClick() {
        OnShowClick();
    }

    public void OnHideButtonClick() {
        OnHideClick();
    }


}
