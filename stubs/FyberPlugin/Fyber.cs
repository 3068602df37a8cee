// Stand-in for the Fyber ads SDK: no ad network; a request makes an ad of its format available on
// a later frame, a started video or interstitial finishes on a later frame, a banner shows until
// it is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat
    {
        REWARDED_VIDEO,
        INTERSTITIAL,
        BANNER
    }

    public enum AdStatus
    {
        OK,
        ERROR
    }

    public class Settings
    {
    }

    public class Fyber
    {
        string appId;

        public static Fyber With(string appId)
        {
            return new Fyber { appId = appId };
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            return this;
        }

        public Settings Start()
        {
            Debug.Log("Fyber started for app " + appId);
            return new Settings();
        }
    }

    public class RequestError
    {
        public string Description { get; set; }
    }

    public class AdResult
    {
        public AdFormat AdFormat { get; set; }
        public AdStatus Status { get; set; }
        public string Message { get; set; }
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<AdResult> AdFinished;

        internal static void RaiseAdAvailable(Ad ad)
        {
            if (AdAvailable != null)
            {
                AdAvailable(ad);
            }
        }

        internal static void RaiseAdFinished(AdResult result)
        {
            if (AdFinished != null)
            {
                AdFinished(result);
            }
        }
    }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }

        internal Ad(AdFormat format)
        {
            AdFormat = format;
        }

        public virtual void Start()
        {
            var result = new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" };
            // Every ad reports OK with CLOSE_FINISHED, so a video always counts as watched to the
            // end; the SDK instead reports how the user actually closed it, such as aborted or
            // failed.
            FyberFrames.Later(() => FyberCallback.RaiseAdFinished(result));
        }
    }

    public class BannerAd : Ad
    {
        public bool Showing { get; private set; }

        internal BannerAd() : base(AdFormat.BANNER)
        {
        }

        public override void Start()
        {
            Showing = true;
            Debug.Log("Fyber banner shown");
        }

        public void Destroy()
        {
            Showing = false;
            Debug.Log("Fyber banner destroyed");
        }
    }

    public class Requester<T> where T : Requester<T>, new()
    {
        protected AdFormat format;

        public static T Create()
        {
            return new T();
        }

        public void Request()
        {
            var ad = format == AdFormat.BANNER ? new BannerAd() : new Ad(format);
            // A request always succeeds here: nothing raises AdNotAvailable, RequestFail or
            // NativeError, which the SDK raises when no ad can be had.
            FyberFrames.Later(() => FyberCallback.RaiseAdAvailable(ad));
        }
    }

    public class RewardedVideoRequester : Requester<RewardedVideoRequester>
    {
        public RewardedVideoRequester()
        {
            format = AdFormat.REWARDED_VIDEO;
        }

        public RewardedVideoRequester NotifyUserOnCompletion(bool notify)
        {
            return this;
        }
    }

    public class InterstitialRequester : Requester<InterstitialRequester>
    {
        public InterstitialRequester()
        {
            format = AdFormat.INTERSTITIAL;
        }
    }

    public class BannerRequester : Requester<BannerRequester>
    {
        public BannerRequester()
        {
            format = AdFormat.BANNER;
        }

        public BannerRequester WithNetworkSize(NetworkBannerSize size)
        {
            return this;
        }
    }

    public class NetworkBannerSize
    {
        public string Name { get; private set; }

        internal NetworkBannerSize(string name)
        {
            Name = name;
        }
    }

    public static class AdMobNetworkBannerSizes
    {
        public static readonly NetworkBannerSize SMART_BANNER = new NetworkBannerSize("SMART_BANNER");
    }

    public static class IntegrationAnalyzer
    {
        public static void ShowTestSuite()
        {
            Debug.Log("Fyber integration test suite opened");
        }
    }

    // Runs queued actions on a later frame from one kept-alive GameObject.
    class FyberFrames : MonoBehaviour
    {
        static FyberFrames instance;
        static List<Action> pending = new List<Action>();
        static List<Action> ready = new List<Action>();

        internal static void Later(Action action)
        {
            if (instance == null)
            {
                var go = new GameObject("FyberFrames");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FyberFrames>();
            }
            pending.Add(action);
        }

        void Update()
        {
            // An action queued during frame N lands in pending, is moved to ready by the next
            // Update, and runs on the Update after that.
            var run = ready;
            ready = pending;
            pending = new List<Action>();
            foreach (var action in run)
            {
                action();
            }
        }
    }
}

namespace FyberLitJson
{
    // Only imported by src/FyberPlugin/Location.cs; nothing is used from it.
    class JsonMapper
    {
    }
}
