/*
 * Holds serializable ad configuration whose snake_case fields carry wait times and rates as
 * strings, plus the list of ad platforms.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FenbeTec {
    [Serializable]
    public class GameAdvertisementInfo {
        public int ok;
        public int idgames;
        public string
            wait_time_interstitial_android,
            wait_time_interstitial_ios,
            wait_time_videos_android,
            wait_time_videos_ios;

        public string
            interstitial_android_rate,
            interstitial_ios_rate,
            videos_android_rate,
            videos_ios_rate;

        public int num_adsplatforms;

        public List<PlatformInfo> adsplatforms = new List<PlatformInfo>();

    
        /// <summary>
        /// Parses with the invariant culture, so "2.5" reads as 2.5 in any device locale. Only the
        /// android field is read, and a null or non-numeric string throws.
        /// </summary>
        public float WaitTimeInterstitial {
            get {
                return float.Parse(wait_time_interstitial_android, CultureInfo.InvariantCulture);
            }
        }

        public float WaitTimeVideos {
            get {
                return float.Parse(wait_time_videos_android, CultureInfo.InvariantCulture);
            }
        }
    }
}
