/*
 * Serves an in-house full-screen image ad. Initialize reads the image and target URLs from the
 * owning platform's settings and downloads the image in the background; the ad is available once
 * the sprite exists. Each show creates a prefab copy whose buttons report back here. Clicking the
 * image opens the target URL, and both buttons then raise OnInterstitialClose, which AdsManager
 * treats as completion.
 */
using UnityEngine;
using System.Collections;
using System;

namespace FenbeTec
{

    public class PriledexNativeInterstitialSupport : InterstitialSupport
    {

        public NativeInterstitial interstitialPrefab;

        public override event Action OnInterstitialClose;
        public override event Action<string> OnInterstitialFail;

        string interstitialImageUrl;
        string interstitialTargetUrl;
        Sprite interstitialSprite;
        NativeInterstitial interstitial;

        #region Public Methods

        public override void Initialize()
        {
            interstitialImageUrl = GetComponent<BaseAdsPlatform>().PlatformInfo.InterstitialImageUrl;
            interstitialTargetUrl = GetComponent<BaseAdsPlatform>().PlatformInfo.InterstitialTargetUrl;

            StartCoroutine(DownloadAdsTexture());
        }

        /// <summary>
        /// The ad is available only after the download has built a sprite.
        /// </summary>
        public override bool IsAvailable() { return interstitialSprite != null; }

        /// <summary>
        /// An unready show reports through OnInterstitialFail instead of doing nothing, so
        /// AdsManager still clears its showing flag.
        /// </summary>
        public override void ShowInterstitial()
        {
            if (IsAvailable())
            {
                InstantiateInterstitial();
                interstitial.image.sprite = interstitialSprite;
            }
            else
            {
                OnInterstitialFail("No interstitial ad available");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the target and then reports close, so a click also ends the ad for AdsManager.
        /// </summary>
        void OnInterstitialClicked()
        {
            Application.OpenURL(interstitialTargetUrl);
            OnInterstitialClose();
        }

        void OnCloseClicked()
        {
            OnInterstitialClose();
        }

        IEnumerator DownloadAdsTexture()
        {
            WWW img = new WWW(interstitialImageUrl);
            yield return img;
            // On a network error, or an image under 20 pixels on either side, the sprite stays
            // null and ShowInterstitial always fails.
            if (string.IsNullOrEmpty(img.error) && !IsTextureTooSmall(img.texture))
            {
                interstitialSprite = Sprite.Create(img.texture, new Rect(0, 0, img.texture.width, img.texture.height), new Vector2(0.5f, 0.5f), 100);                
            }
        }

        /// <summary>
        /// A new copy is made on every show, and the field tracks only the latest one.
        /// </summary>
        void InstantiateInterstitial()
        {
            Transform canvasTransform = FindObjectOfType<Camera>().transform;
            interstitial = Instantiate<NativeInterstitial>(interstitialPrefab).GetComponent<NativeInterstitial>();
            interstitial.GetComponent<RectTransform>().SetParent(canvasTransform);

            interstitial.closeButton.onClick.AddListener(() => OnCloseClicked());
            interstitial.interstitialButton.onClick.AddListener(() => OnInterstitialClicked());
        }

        bool IsTextureTooSmall(Texture texture)
        {
            return texture.width < 20 || texture.height < 20;
        }

        #endregion

    }

}
