/*
 * Holds the interstitial prefab's image and buttons; each public handler destroys the whole object
 * immediately.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTec
{
public class NativeInterstitial : MonoBehaviour {

    public Image image;

    public Button closeButton;

    public Button interstitialButton;

    public void OnCloseClicked()
    {
        DestroyImmediate(this.gameObject);
    }

    public void OnInterstitialClicked()
    {
        DestroyImmediate(this.gameObject);
    }
}

}
