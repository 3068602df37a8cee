/*
 * Base for one ad network living on a GameObject, which may also carry one video, interstitial and
 * banner support. AdsManager calls Initialize with the downloaded entry for this network.
 * Initialize gathers the supports, checks the entry against this object's Inspector id and name,
 * copies codes and priorities onto the supports, then starts the subclass platform and finally
 * each support.
 */
using UnityEngine;
using System;

namespace FenbeTec
{
    public abstract class BaseAdsPlatform : MonoBehaviour
    {

        /// <summary>
        /// Copied from the settings just before InitializePlatform, so subclasses can use it there.
        /// </summary>
        protected string appCode;
        /// <summary>
        /// Set in the Inspector; it must match the downloaded entry's Name, and id must match
        /// IdAdsPlatform, or Initialize throws.
        /// </summary>
        [SerializeField] protected string platformName;
        [SerializeField] protected int id;

        VideoAdsSupport videoAdsSupport;
        InterstitialSupport interstitialSupport;
        BannerSupport bannerSupport;

        PlatformInfo platformInfo;

        #region Properties

        public string PlatformName { get { return platformName; } }
        public int Id { get { return id; } }

        /// <summary>
        /// Throws if the support is missing; check the matching Has property first, as AdsManager
        /// does.
        /// </summary>
        public VideoAdsSupport VideoAdsSupport
        {
            get
            {
                ThrowExceptionIfMissingSupport(videoAdsSupport);
                return videoAdsSupport;
            }
        }
        /// <summary>
        /// Unity's object test is false for null or destroyed objects, so a support that removed
        /// itself in Awake counts as absent.
        /// </summary>
        public bool HasVideoAdsSupport { get { return videoAdsSupport;} }

        public InterstitialSupport InterstitialSupport
        {
            get
            {
                ThrowExceptionIfMissingSupport(interstitialSupport);
                return interstitialSupport;
            }
        }
        public bool HasInterstitialSupport { get { return interstitialSupport; } }

        public BannerSupport BannerSupport
        {
            get
            {
                ThrowExceptionIfMissingSupport(bannerSupport);
                return bannerSupport;
            }
        }
        public bool HasBannerSupport { get { return bannerSupport; } }

        public PlatformInfo PlatformInfo { get { return platformInfo; } }

        #endregion

        #region Public Methods

        /// <summary>
        /// platformInfo is stored first because supports read it back in their own Initialize; the
        /// checks throw before any support is configured, so a mismatch leaves codes and priorities
        /// unset.
        /// </summary>
        public void Initialize(PlatformInfo platformInfo) 
        {
            this.platformInfo = platformInfo;

            CaptureSupports();
            WarnIfNoSupports();
            ThrowExceptionIfIdMissmatch();
            ThrowExceptionIfNameMissmatch();

            ConfigureSupports();

            appCode = platformInfo.AppCode;

            InitializePlatform();

            InitializeSupports();
        } 

        #endregion

        #region Private Methods

        protected abstract void InitializePlatform();

        /// <summary>
        /// A support that destroyed itself in Awake because its build target is unsupported comes
        /// back null here.
        /// </summary>
        void CaptureSupports()
        {
            videoAdsSupport = GetComponent<VideoAdsSupport>();
            interstitialSupport = GetComponent<InterstitialSupport>();
            bannerSupport = GetComponent<BannerSupport>();
        }

        void ConfigureSupports()
        {
            if (videoAdsSupport)
            {
                videoAdsSupport.code  = platformInfo.VideoCode;
                videoAdsSupport.priority = platformInfo.VideoPriority;
            }

            if (interstitialSupport)
            {
                interstitialSupport.code = platformInfo.InterstitialCode;
                interstitialSupport.priority = platformInfo.InterstitialPriority;
            }


            if (bannerSupport)
            {
                bannerSupport.code = platformInfo.BannerCode;
                bannerSupport.priority = platformInfo.BannerPriority;
            }
        }

        /// <summary>
        /// Runs after InitializePlatform, so supports start only once the platform itself is set
        /// up.
        /// </summary>
        void InitializeSupports()
        {
            if (HasVideoAdsSupport)
            {
                videoAdsSupport.Initialize();
            }

            if (HasInterstitialSupport)
            {
                interstitialSupport.Initialize();
            }

            if (HasBannerSupport)
            {
                bannerSupport.Initialize();
            }
        }

        void ThrowExceptionIfIdMissmatch()
        {
            if (platformInfo.IdAdsPlatform != id)
            {
                throw new Exception("AdsPlatform id mismatch. AdsPlatform id: " + id + "; PlatformInfo id: " + platformInfo.IdAdsPlatform);
            }
        }

        void ThrowExceptionIfNameMissmatch()
        {
            if (platformInfo.Name != platformName)
            {
                throw new Exception("AdsPlatform name mismatch. AdsPlatform name: " + platformName + "; PlatformInfo name: " + platformInfo.Name);
            }
        }

        void ThrowExceptionIfMissingSupport(BaseAdsSupport adsSupportToCheck)
        {
            if (!adsSupportToCheck)
            {
                throw new Exception("Trying to access missing AdsSupport.");
            }
        }

        void WarnIfNoSupports()
        {
            if (!videoAdsSupport && 
                !interstitialSupport && 
                !bannerSupport)
            {
                Debug.LogWarning("No AdsSupport added for this AdsPlatform.");
            }
        }

        #endregion

    }

}
