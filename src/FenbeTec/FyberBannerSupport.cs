/*
 * Keeps one Fyber banner loaded and shows or hides it on request. Initialize starts a
 * self-rescheduling loop that requests a smart-size banner whenever none is held, repeating every
 * delayForRequestRetry seconds through Invoke. The AdAvailable callback stores the banner and
 * AdNotAvailable requests again. Hiding destroys the banner, clears it and requests the next one,
 * so availability is simply whether a banner is held.
 */
using FyberPlugin;
using UnityEngine;

namespace FenbeTec {
    public class FyberBannerSupport : BannerSupport {
        public float delayForRequestRetry;

        FyberPlugin.BannerAd banner;

        public override void Initialize() {
            KeepAdAvailable();
        }

        public override bool IsAvailable() {
            return banner != null;
        }

        public override void ShowBanner() {
            if (banner != null) {
                banner.Start();
            }
            else {
                Debug.LogWarning("ShowBanner called when no banner loaded. Requesting new banner.");
                PrepareNextBanner();
            }
        }

        public override void HideBanner() {
            if (banner != null) {
                banner.Destroy();
                banner = null;
                // Clearing the banner before requesting makes IsAvailable report false until the
                // next AdAvailable callback stores a new one.
                PrepareNextBanner();
            }
        }

        void PrepareNextBanner() {
            NetworkBannerSize smart = AdMobNetworkBannerSizes.SMART_BANNER;

            BannerRequester requester = BannerRequester.Create().WithNetworkSize(smart);
            requester.Request();
        }

        void OnAdProvided(Ad ad) {
            if (ad.AdFormat == AdFormat.BANNER) {
                banner = (BannerAd)ad;
            }
        }

        void OnAdNotAvailable(AdFormat adFormat) {
            if (adFormat == AdFormat.BANNER) {
                Debug.LogWarning("OnAdNotAvailable Fyber Banner.");

                PrepareNextBanner();
            }
        }

        void KeepAdAvailable() {
            if (banner == null) {
                PrepareNextBanner();
            }

            // The loop reschedules itself every time, so polling continues even while a banner is
            // held.
            Invoke("KeepAdAvailable", delayForRequestRetry);
        }

        void OnEnable() {
            FyberCallback.AdAvailable += OnAdProvided;
            FyberCallback.AdNotAvailable += OnAdNotAvailable;
        }

        void OnDisable() {
            FyberCallback.AdAvailable -= OnAdProvided;
            FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        }

    }
}
