/*
 * Declares what a video ad provider must offer: separate show calls for plain and rewarded video,
 * rewarded availability, and complete, fail and skip events.
 */
using UnityEngine;
using System;

namespace FenbeTec {
    public abstract class VideoAdsSupport : BaseAdsSupport {
        public abstract event Action OnVideoAdComplete;
        public abstract event Action<string> OnVideoAdFail;
        public abstract event Action OnVideoAdSkip;

        public abstract void ShowVideoAd();

        public abstract void ShowRewardedVideoAd();

        public abstract bool IsRewardedAvailable();
    }
}
