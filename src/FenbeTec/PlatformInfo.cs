/*
 * Holds one ad network's settings, which Unity fills from serialized data into private string
 * fields, and exposes them through read-only properties. Every property reads an android_ field.
 * The id and the priorities are kept as text and parsed again on each read.
 */
using UnityEngine;
using System;
namespace FenbeTec
{
	/// <summary>
	/// Serializable lets Unity save this class as part of another serialized object, and
	/// SerializeField lets it save the private fields.
	/// </summary>
	[Serializable]
	public class PlatformInfo
	{

		[SerializeField]
		private  string idAdsPlatform;
		[SerializeField]
		private  string name;

		[SerializeField]
		private  string android_banner_priority;
		[SerializeField]
		private  string android_interstitial_priority;
		[SerializeField]
		private  string android_video_priority;

		[SerializeField]
		private  string android_banner_code;
		[SerializeField]
		private  string android_interstitial_code;
		[SerializeField]
		private  string android_video_code;
		[SerializeField]
		private  string android_native_code; 
		[SerializeField]
		private  string android_app_code;

		[SerializeField]
		private  string banner_img_url_android;
		[SerializeField]
		private  string banner_target_url_android;
		[SerializeField]
		private  string interstitial_img_url_android;
		[SerializeField]
		private  string interstitial_target_url_android;

		[SerializeField]
		private  string ios_banner_priority;
		[SerializeField]
		private  string ios_interstitial_priority;
		[SerializeField]
		private  string ios_video_priority;

		[SerializeField]
		private  string ios_banner_code;
		[SerializeField]
		private  string ios_interstitial_code;
		private  string ios_video_code;
		[SerializeField]
		private  string ios_native_code;
		[SerializeField]
		private  string ios_app_code;

		[SerializeField]
		private  string banner_img_url_ios;
		[SerializeField]
		private  string banner_target_url_ios;
		[SerializeField]
		private  string interstitial_img_url_ios;
		[SerializeField]
		private  string interstitial_target_url_ios;


		public PlatformInfo ()
		{

		}

		public int IdAdsPlatform {
			get {
				// int.Parse turns "3" into 3. It throws FormatException for text that is not a
				// whole number and ArgumentNullException when the field is null.
				return int.Parse(idAdsPlatform);
			}

		}

		public string Name {
			get {
				return name;
			}

		}

		public string AppCode {
			get {
				return android_app_code;
			}

		}

		public int VideoPriority {
			get {
				// Priorities are parsed the same way, so a priority of "2" reads as 2. Blank or
				// non-numeric text throws on every read.
				return int.Parse(android_video_priority);
			}

		}

		public int InterstitialPriority {
			get {
				return int.Parse(android_interstitial_priority);
			}
		}

		public int BannerPriority {
			get {
				return int.Parse(android_banner_priority);
			}
		}

		public string VideoCode {
			get {
				return android_video_code;
			}
		}

		public string InterstitialCode {
			get {
				return android_interstitial_code;
			}
		}

		public string BannerCode {
			get {
				return android_banner_code;
			}
		}

		public string BannerImageUrl {
			get {
				return banner_img_url_android;
			}
		}

		public string BannerTargetUrl {
			get {
				return banner_target_url_android;
			}
		}

		public string InterstitialImageUrl {
			get {
				return interstitial_img_url_android;
			}
		}

		public string InterstitialTargetUrl {
			get {
				return interstitial_target_url_android;
			}
		}

	}
}
