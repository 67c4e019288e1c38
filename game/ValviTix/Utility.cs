/*
 * Static helpers for the game: formatting play time, passing mail and vibration requests to the
 * shared platform helper, opening URLs, keeping an ads-enabled flag in the game manager's
 * settings, and turning JSON text assets into typed objects. None of these methods hold state
 * between calls except the stored ads setting.
 */
using UnityEngine;
using System;
using System.IO;
using ValviTix;
using BradaVik;
using FacebookCross.Facebook;
using Newtonsoft.Json;

namespace ValviTix
{
	public class Utility
	{
		private static bool? _isAdsEnabled;

		private static string IsAdsEnabledKey = "IsAdsEnabled";
		public static object latestBanner;
		
		public static void GetAppBuildNumber(out int major, out int minor, out int build)
		{
			major = 1;
			minor = 0;
			build = 1;
		}
		
		/// <summary>
		/// Values below an hour become minutes and zero-padded seconds, with fractions dropped; for
		/// example 125.7 gives 2 and 5, so "2:05".
		/// </summary>
		public static string GetTimeStringMMSS(float timeSeconds)
		{
			if (timeSeconds >= 3600) {
				return "1 hour+";
			}

			return String.Format("{0}:{1:00}", (int)(timeSeconds / 60), ((int)timeSeconds % 60));
		}

		public static IPlatformHelper PlatformHelper {
			get {
				return BradaVik.Utility.PlatformHelper;
			}
		}

		#region Mail

		/// <summary>
		/// Both mail and vibration go through the same platform helper and return false when no
		/// helper is set.
		/// </summary>
		public static bool SendMail(string subject, string receipients, string body)
		{
			if (PlatformHelper != null) {
				return PlatformHelper.SendMail(subject, receipients, body);
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Returns true without checking whether the URL actually opened.
		/// </summary>
		public static bool LaunchWeb(string url)
		{
			Application.OpenURL(url);
			return true;
		}

		public static bool Vibrate(float duration)
		{
			if (PlatformHelper != null) {
				return PlatformHelper.Vibrate(duration);
			}

			return false;
		}

		#region isAdsEnabled
		public static bool IsAdsEnabled
		{
			get
			{
				// Passes true as the fallback, so ads count as enabled until a value has been
				// written.
				return ApplicationModel.GameManager.ReadSetting<bool>(IsAdsEnabledKey, true); 
			}

			set
			{
				ApplicationModel.GameManager.WriteSetting(IsAdsEnabledKey, value);
				_isAdsEnabled = value;
			}
		}

		#endregion
		
		#region banner
		/**
		 * Shows top banner
		 * @return banner object
		 */
		public static object ShowTopAdBanner(object currentAd)
		{
			return null;

		}

		/**
		 * Hides top ad.
		 */
		public static void HideTopAdBanner(object currentAd)
		{
		}

		#endregion
		
		#region interstisial
		public static bool InitCommonInterstisialAd()
		{
			return false;
		}

		/**
		 * Caches new interstisial ad.
		 */
		public static void CacheCommonInterstisialAd()
		{
		}

		/**
		 * Shows common interstisial.
		 * @return true if interstisial is shown.
		 */
		public static bool ShowCommonInterstisialAd()
		{
			return false;
		}

		/**
		 * Destroys common interstisial.
		 */
		public static void DestroyCommonInterstisialAd()
		{
		}

		private static void OnInterstisialsLoaded()
		{
		}

		private static void OnInterstisialsFinish()
		{
		}
		#endregion
		
		/// <summary>
		/// Resources.Load yields null for a missing name, and the cast yields null for a non-text
		/// asset, so ta.text then throws NullReferenceException.
		/// </summary>
		public static T JSONObjectFromResource<T>(string resourceFileName) where T : class
		{
			// Get the text reader for it
			TextAsset ta = Resources.Load(resourceFileName) as TextAsset;
			StringReader sr = new StringReader(ta.text);
			string levelText = sr.ReadToEnd();
			
			return JsonConvert.DeserializeObject<T>(levelText);
		}
	}
}
