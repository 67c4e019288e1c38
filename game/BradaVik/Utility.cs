/*
 * Static entry point that forwards device, review and Facebook calls to whichever implementations
 * are assigned. PlatformHelper and AppReviewer may be null, in which case each call returns a
 * fixed fallback instead of throwing. Social starts as ISocialDefault.
 */
using System;
using System.Collections.Generic;

namespace BradaVik
{
    public class Utility
    {
        public static string GetDeviceId()
        {
            // The fixed string stands in only when no platform helper is set.
            return PlatformHelper != null ? PlatformHelper.GetDeviceId() : "FakePCDeviceId";
        }

      
        #region AppReviewer related

        public static IAppReviewer AppReviewer { get; set; }

        #region AppReviewer members

        /// <summary>
        /// Returns false when there is no reviewer, and true at once when the app is already
        /// reviewed and skipIfReviewed is set. Otherwise the reviewer is asked, still given
        /// skipIfReviewed, and any exception it throws is swallowed so the result stays false. For
        /// example, IsAppReviewed true with skipIfReviewed false still calls ReviewApp.
        /// </summary>
        public static bool ReviewApp(string appGuid, bool skipIfReviewed)
        {
            bool result = false;
            if (AppReviewer == null)
            {
                return result;
            }

            if (AppReviewer.IsAppReviewed)
            {
                if (skipIfReviewed)
                {
                    return true; // reviewed, regard as succeeded
                }
            }

            try
            {
                result = AppReviewer.ReviewApp(appGuid, skipIfReviewed);
            }
            catch (System.Exception e)
            {
            }

            return result;
        }

        public static bool IsAppReviewed
        {
            get
            {
                return AppReviewer == null ? false : AppReviewer.IsAppReviewed;
            }
        }
        #endregion

        #endregion


        #region

        /// <summary>
        /// When this is null, SendMail, LaunchWeb, Vibrate and WriteSettings return false, and
        /// ReadSettings returns a new empty dictionary.
        /// </summary>
        public static IPlatformHelper PlatformHelper { get; set; }

     
        public static bool SendMail(string subject, string recipients, string body)
        {
            if (PlatformHelper != null)
            {
                return PlatformHelper.SendMail(subject, recipients, body);
            }
            return false;
        }

        public static bool LaunchWeb(string url)
        {
            if (PlatformHelper != null)
            {
                return PlatformHelper.LaunchWeb(url);
            }
            return false;
        }

        public static bool Vibrate(float duration)
        {
            return PlatformHelper != null ? PlatformHelper.Vibrate(duration) : false;
        }

        public static bool WriteSettings(Dictionary<string, object> values)
        {
            return PlatformHelper != null ? PlatformHelper.WriteSettings(values) : false;
        }

        public static Dictionary<string, object> ReadSettings(List<string> keys)
        {
            return PlatformHelper != null ? PlatformHelper.ReadSettings(keys) : new Dictionary<string, object>();
        }
        #endregion


        #region ISocial related

        /// <summary>
        /// Starts as ISocialDefault. The setter accepts any value, including null, and nothing
        /// restores the default afterwards.
        /// </summary>
        private static ISocial _iSocial = new ISocialDefault();
        public static ISocial Social
        {
            get
            {
                return _iSocial;
            }
            set
            {
                _iSocial = value;
            }
        }
        #endregion

    }
}
