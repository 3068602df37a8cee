/*
 * Keeps one Fyber interstitial ready and reports how showing it ended. Initialize starts a loop
 * that requests an interstitial whenever none is held and reschedules itself every
 * delayForRequestRetry seconds. AdAvailable stores the ad and AdNotAvailable requests again.
 * AdFinished raises close on OK or fail on ERROR, then requests the next ad. The Fyber callbacks
 * carry several formats, so each handler filters on AdFormat.INTERSTITIAL.
 */
using System;
using UnityEngine;
using FyberPlugin;

namespace FenbeTec {
    public class FyberInterstitialSupport : InterstitialSupport {
        public float delayForRequestRetry;

        FyberPlugin.Ad interstitial;

        public override event Action OnInterstitialClose = delegate { };
        public override event Action<string> OnInterstitialFail = delegate { };

        public override void Initialize() {
            KeepAdAvailable();
        }

        public override bool IsAvailable() {
            return interstitial != null;
        }

        public override void ShowInterstitial() {
            if (interstitial != null) {
                interstitial.Start();
                // The ad is used once: it is cleared as soon as it starts, so IsAvailable stays
                // false until a new ad arrives.
                interstitial = null;
            }
            else {
                PrepareNextInterstitial();
                // Fail is raised right after a new request is issued, so subscribers learn at once
                // that nothing was shown.
                OnInterstitialFail("ShowInterstitial called when no interstitial loaded. Requesting new interstitial.");
            }
        }

        void PrepareNextInterstitial() {
            InterstitialRequester
            .Create()
            .Request();
        }

        void OnAdFinished(AdResult result) {
            if (result.AdFormat == AdFormat.INTERSTITIAL) {
                if (result.Status == AdStatus.OK) {
                    // Any status other than OK or ERROR raises neither event but still triggers a
                    // new request.
                    OnInterstitialClose();
                }
                else if (result.Status == AdStatus.ERROR) {
                    OnInterstitialFail("Fyber Interstitial error: " + result.Message);
                }

                PrepareNextInterstitial();
            }
        }

        void OnAdProvided(FyberPlugin.Ad ad) {
            if (ad.AdFormat == AdFormat.INTERSTITIAL) {
                interstitial = ad;
            }
        }

        void OnAdNotAvailable(AdFormat adFormat) {
            if (adFormat == AdFormat.INTERSTITIAL) {
                Debug.LogWarning("Fyber Interstitial OnAdNotAvailable");

                PrepareNextInterstitial();
            }
        }

        void KeepAdAvailable() {
            if (interstitial == null) {
                PrepareNextInterstitial();
            }

            Invoke("KeepAdAvailable", delayForRequestRetry);
        }

        void OnEnable() {
            FyberCallback.AdFinished += OnAdFinished;
            FyberCallback.AdAvailable += OnAdProvided;
            FyberCallback.AdNotAvailable += OnAdNotAvailable;
        }

        void OnDisable() {
            FyberCallback.AdFinished -= OnAdFinished;
            FyberCallback.AdAvailable -= OnAdProvided;
            FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        }


    }
}
