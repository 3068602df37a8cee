/*
 * Holds references to the banner prefab's image and its click button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenbeTec
{
public class NativeBanner : MonoBehaviour {

    public Image image;

    public Button bannerButton;
}

}
