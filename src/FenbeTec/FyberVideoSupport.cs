/*
 * Adapts Fyber rewarded video to the VideoAdsSupport contract. No plain video is offered, so
 * IsAvailable is always false and ShowVideoAd always raises fail. A self-rescheduling loop
 * requests a rewarded video whenever none is held, AdAvailable stores it, and showing clears it
 * immediately. When AdFinished arrives for REWARDED_VIDEO, its message string selects complete,
 * skip or fail, and another video is requested in every case.
 */
using System;
using UnityEngine;
using FyberPlugin;

namespace FenbeTec {
    public class FyberVideoSupport : VideoAdsSupport {
        public float delayForRequestRetry;

        FyberPlugin.Ad rewardedVideo;

        /// <summary>
        /// These are compared by value against AdResult.Message to choose which event to raise.
        /// </summary>
        readonly string messageFinished = "CLOSE_FINISHED";
        readonly string messageAborted = "CLOSE_ABORTED";
        readonly string messageError = "ERROR";

        public override event Action OnVideoAdComplete = delegate { };
        public override event Action<string> OnVideoAdFail = delegate { };
        public override event Action OnVideoAdSkip = delegate { };

        public override void Initialize() {
            KeepAdAvailable();
        }

        public override bool IsAvailable() {
            return false;
        }

        public override bool IsRewardedAvailable() {
            return rewardedVideo != null;
        }



        public override void ShowRewardedVideoAd() {
            if (rewardedVideo != null) {
                rewardedVideo.Start();
                // The video is cleared right after Start, so IsRewardedAvailable is false until
                // AdAvailable supplies another ad.
                rewardedVideo = null;
            }
            else {
                PrepareNextRewardedVideo();
                OnVideoAdFail("ShowRewardedVideoAd called when no video loaded.Requesting new video.");
            }
        }

        public override void ShowVideoAd() {
            OnVideoAdFail("Fyber does not provide non rewarded videos");
        }

        private void OnAdFinished(AdResult result) {
            if (result.AdFormat == AdFormat.REWARDED_VIDEO) {
                // A message matching none of the three constants raises no event but still
                // requests the next video.
                if (result.Message == messageFinished) {
                    OnVideoAdComplete();
                }
                else if (result.Message == messageAborted) {
                    OnVideoAdSkip();
                }
                else if (result.Message == messageError) {
                    // result.Message equals messageError here, so the text is always "Fyber video
                    // error: ERROR".
                    OnVideoAdFail("Fyber video error: " + result.Message);
                }
                PrepareNextRewardedVideo();
            }
        }

        private void OnAdProvided(FyberPlugin.Ad ad) {
            if (ad.AdFormat == AdFormat.REWARDED_VIDEO) {
                rewardedVideo = ad;
            }
        }

        void OnAdNotAvailable(AdFormat adFormat) {
            if (adFormat == AdFormat.REWARDED_VIDEO) {
                Debug.LogWarning("OnAdNotAvailable Fyber Rewarded Video.");

                PrepareNextRewardedVideo();
            }
        }

        void PrepareNextRewardedVideo() {
            // The request returns nothing; its result arrives through the AdAvailable or
            // AdNotAvailable callbacks handled above.
            RewardedVideoRequester.Create()
                .NotifyUserOnCompletion(false)
                .Request();
        }

        void KeepAdAvailable() {
            if (rewardedVideo == null) {
                PrepareNextRewardedVideo();
            }

            // Reschedules itself every delayForRequestRetry seconds whether or not a video is
            // held.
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
