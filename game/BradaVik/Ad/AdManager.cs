/*
 * Keeps static ad state for the whole app. ShowAd registers a banner ad in AdList under a new GUID
 * and returns that id, which IsAdVisible and SetAdVisible then use to look it up. Video ads take a
 * separate path: InitializeVideoAd stores the three required ids once, and ShowVideoAd only raises
 * a request flag and a state for other code to act on. All state is static and shared by every
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace BradaVik.Ad
{
    public enum AdvertisingState
    {
        None,
        Loading,
        Linear,
        NonLinear,
        PlayRequested = 100,
        ErrorOccured = 101,
        // The names StoreScene and BuyHintPopup read for these states.
        Idle = None, WaitingForAd = PlayRequested, ShowingAd = Linear, Unavailable = ErrorOccured,
        /// <summary>
        /// Every alias shares its value with an earlier member, so AD_READY, WaitingForAd and
        /// PlayRequested all equal 100 and compare equal.
        /// </summary>
        AD_NOTREADY = None, AD_READY = PlayRequested, AD_SUCCESS = Linear, AD_COMPLETED = NonLinear, AD_FAILED = ErrorOccured,
    }

    public class AdManager
    {
        public const string PubcenterAppIdKey = "appid";
        public const string PubcenterVideoAdUnitIdKey = "videoadunitid";
        public const string PubcenterVideoAdContentIdKey = "videoadcontentid";
        public const string PubcenterBannerAdUnitIdKey = "adunitid";
        public const string PubcenterInterstitialAdUnitIdKey = "interstitialadunitid"; 


        /// <summary>
        /// Keyed by the GUID string that ShowAd returns; this class only ever adds entries to it.
        /// </summary>
        public static Dictionary<string, AdInfo> AdList = new Dictionary<string, AdInfo>();
        static bool IsAdProxyEnabled = false;

        public static List<string> PubcenterInterstitialAdUnitIds = new List<string>();
        public static List<string> PubcenterBannerAdUnitIds = new List<string>();

        public static AdvertisingState VideoAdvertisingState { get; private set; }

 
        public static string PubcenterApplicationId;
        public static string PubcenterVideoAdUnitId;
        public static string PubcenterVideoAdContentId;
        public static bool PubCenterVideoAdInitialized = false;

        public static event System.Action PubcenterVideoAdCompleted;
        public static event System.Action PubcenterVideoAdPlaying;

        public static bool TestPubCetnerVideoAd { get; set; }


        /// <summary>
        /// Requires the appid and adunitid keys, and a missing one makes the dictionary indexer
        /// throw. Returns the new reference id, or an empty string if the entry could not be
        /// stored.
        /// </summary>
        public static string ShowAd(Dictionary<string, string> param)
        {
            string adRefId = string.Empty;

            var pubcenterAppId = param[PubcenterAppIdKey];
            var pubcenterAdUnitId = param[PubcenterBannerAdUnitIdKey];
            var tempAdRefId = System.Guid.NewGuid().ToString();

            var newAd = new AdInfo(pubcenterAppId, pubcenterAdUnitId, string.Empty, 1, int.MaxValue);

            // Without an adtype key the ad keeps AdType.Any. With one that Enum.Parse rejects,
            // such as "wide", it falls back to Landscape. Parsing ignores case, so "portrait"
            // gives Portrait.
            if (param.ContainsKey("adtype"))
            {
                var adTypeStr = param["adtype"];
                AdType adType = AdType.Landscape;
                try
                {
                    adType = (AdType)Enum.Parse(typeof(AdType), adTypeStr, true);
                }
                catch (System.Exception e)
                {
                    adType = AdType.Landscape;
                }
                newAd.AdType = adType;
            }

            // Makes up to ten attempts to store the entry and sleeps 100 ms on the calling thread
            // after each failed one, so a call that never succeeds blocks for about one second.
            for (int i = 0; i < 10; ++i)
            {
                try
                {
                    AdList.Add(tempAdRefId, newAd);
                    adRefId = tempAdRefId;
                    break;
                }
                catch (System.Exception e)
                {
                }
                Thread.Sleep(100);
            }

            return adRefId;
        }

        public static bool PubcenterInfoInitialized { get; private set; }

        private static void ValidateInput(Dictionary<string, string> param, string requiredKey)
        {
            if (!param.ContainsKey(requiredKey))
            {
                throw new Exception(string.Format("Missing parameter '{0}'", requiredKey));
            }
        }

        /// <summary>
        /// Once initialized, returns false without reading the parameters. All three keys are
        /// checked before any field is assigned, so a missing key throws and leaves the earlier
        /// values unchanged.
        /// </summary>
        public static bool InitializeVideoAd(Dictionary<string, string> param)
        {
            if (PubCenterVideoAdInitialized)
            {
                return false;
            }

            ValidateInput(param, PubcenterAppIdKey);
            ValidateInput(param, PubcenterVideoAdUnitIdKey);
            ValidateInput(param, PubcenterVideoAdContentIdKey);

            PubcenterApplicationId = param[PubcenterAppIdKey];
            PubcenterVideoAdUnitId = param[PubcenterVideoAdUnitIdKey];
            PubcenterVideoAdContentId = param[PubcenterVideoAdContentIdKey];

            PubCenterVideoAdInitialized = true;
            PubcenterInfoInitialized = true;

            return true;
        }

        public static bool ShouldShowVideoAd { get; private set; }

        /// <summary>
        /// Only records the request. Both setters are private and set only here, so nothing in this
        /// class clears ShouldShowVideoAd or moves VideoAdvertisingState on.
        /// </summary>
        public static void ShowVideoAd()
        {
            ShouldShowVideoAd = true;
            VideoAdvertisingState = AdvertisingState.PlayRequested;
        }

        /// <summary>
        /// A null or empty id asks whether any ad is registered at all, ignoring IsVisible; an
        /// unknown id gives false.
        /// </summary>
        public static bool IsAdVisible(string adReferenceId)
        {
            if (string.IsNullOrEmpty(adReferenceId))
            {
                return AdList.Count > 0;
            }

            return AdList.ContainsKey(adReferenceId) && AdList[adReferenceId].IsVisible;
        }

        /// <summary>
        /// Unknown ids are ignored without error.
        /// </summary>
        public static void SetAdVisible(string adReferenceId, bool isVisible)
        {
            if (AdList.ContainsKey(adReferenceId))
            {
                AdList[adReferenceId].IsVisible = isVisible;
            }
        }

        public static bool IsEnabled { get; set; }
    }
}
