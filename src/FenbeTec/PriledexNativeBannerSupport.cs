/*
 * Serves an in-house image banner. Initialize reads the image and target URLs from the owning
 * platform's settings and downloads the image in the background. The banner counts as available
 * only once a sprite is built. Showing it creates a prefab copy with the sprite, and clicking the
 * copy opens the target URL.
 */
using UnityEngine;
using System.Collections;

namespace FenbeTec
{

    public class PriledexNativeBannerSupport : BannerSupport
    {

        public NativeBanner bannerPrefab;

        string bannerImageUrl;
        string bannerTargetUrl;
        Sprite bannerSprite;
        NativeBanner banner;

        #region Public Methods

        public override void Initialize()
        {
            bannerImageUrl = GetComponent<BaseAdsPlatform>().PlatformInfo.BannerImageUrl;
            bannerTargetUrl = GetComponent<BaseAdsPlatform>().PlatformInfo.BannerTargetUrl;

            StartCoroutine(DownloadAdsTexture());
        }

        /// <summary>
        /// False until the download succeeds, so until then AdsManager falls through to the next
        /// banner in priority order.
        /// </summary>
        public override bool IsAvailable() { return bannerSprite != null; }

        public override void ShowBanner()
        {

            // Does nothing while a banner exists, so repeated show calls build only one.
            if (banner == null)
            {
                InstantiateBanner();
                banner.image.sprite = bannerSprite;
            }
        }

        public override void HideBanner()
        {
            if (banner != null)
            {
                // After DestroyImmediate, Unity's == null is true for this field, so the next
                // ShowBanner builds a fresh banner.
                DestroyImmediate(banner.gameObject);
            }
        }
        #endregion

        #region Private Methods

        IEnumerator DownloadAdsTexture()
        {
            WWW img = new WWW(bannerImageUrl);
            yield return img;
            // On a network error, or an image under 20 pixels on either side, the sprite stays
            // null and this banner never becomes available.
            if (string.IsNullOrEmpty(img.error) && !IsTextureTooSmall(img.texture))
            {
                bannerSprite = Sprite.Create(img.texture, new Rect(0, 0, img.texture.width, img.texture.height), new Vector2(0.5f, 0.5f), 100);
            }
        }        

        void InstantiateBanner()
        {
            // Parents the banner under the transform of whichever Camera FindObjectOfType returns.
            Transform canvasTransform = FindObjectOfType<Camera>().transform;
            banner = Instantiate<NativeBanner>(bannerPrefab).GetComponent<NativeBanner>();
            banner.GetComponent<RectTransform>().SetParent(canvasTransform);

            banner.bannerButton.onClick.AddListener(() => OnBannerClicked());
        }

        void OnBannerClicked()
        {
            Application.OpenURL(bannerTargetUrl);
        }

        bool IsTextureTooSmall(Texture texture)
        {
            return texture.width < 20 || texture.height < 20;
        }


        #endregion

    }

}
