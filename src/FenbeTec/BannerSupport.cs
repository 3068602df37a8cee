/*
 * Base for banner networks; AdsManager always hides the old banner before showing a new one.
 */
using UnityEngine;

namespace FenbeTec
{
    public abstract class BannerSupport : BaseAdsSupport
    {

        public abstract void ShowBanner();

        public abstract void HideBanner();

    }

}
