/*
 * Base for interstitial networks; AdsManager subscribes to both events to clear its showing flag.
 */
using UnityEngine;
using System;

namespace FenbeTec
{
    public abstract class InterstitialSupport : BaseAdsSupport
    {

        public abstract event Action OnInterstitialClose;
        public abstract event Action<string> OnInterstitialFail;

        public abstract void ShowInterstitial();
    }

}
