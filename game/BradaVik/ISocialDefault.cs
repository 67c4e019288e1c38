/*
 * Fallback ISocial that never connects. Each method calls its callback at once, on the calling
 * thread and before returning, with a failure value. A null callback therefore throws a
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BradaVik
{
    public class ISocialDefault : ISocial
    {
        #region ISocial Members

        public string FacebookAppId { get; set; }
        /// <summary>
        /// A fixed token is reported even though IsFacebookConnected is always false, so a non-null
        /// token does not mean there is a connection.
        /// </summary>
        public string FacebookToken { get { return "FAKE_TOKEN from Default ISocial implementation."; } }
        public bool IsFacebookConnected { get { return false; } }

        public void FacebookLogin(string appId, string permissions, System.Action<bool> completedCallback)
        {
            completedCallback.Invoke(false);
        }

        public void FacebookRequestAdditioalPermission(string permissions, System.Action<bool> completedCallback)
        {
            completedCallback.Invoke(false);
        }

        public void FacebookLogout(System.Action<bool> completedCallback)
        {
            completedCallback.Invoke(false);
        }

        public void FacebookPostScore(string score, System.Action<bool> completedCallback)
        {
            completedCallback.Invoke(false);
        }

        public void FacebookGetMyScore(System.Action<object> completedCallback)
        {
            // This object callback receives a boxed false, while the friends-score and feed
            // methods pass null, so callers must handle both values to detect failure.
            completedCallback.Invoke(false);
        }

        public void FacebookGetFriendsScore(System.Action<object> completedCallback)
        {
            completedCallback.Invoke(null);
        }

        public void PostFacebookFeed(string name, string caption, string description, string link, string pictureUrl, System.Action<object> completedCallback)
        {
            completedCallback.Invoke(null);
        }

        public void PostFacebookFeed(string name, string caption, string description, string link, string pictureName, string pictureFileName, byte[] pictureData, System.Action<object> completedCallback)
        {
            completedCallback.Invoke(null);
        }

        public void GetFacebookPermissions(System.Action<IList<string>> completedCallback)
        {
            // Gives a new empty list rather than null, so callers can enumerate it directly.
            completedCallback.Invoke(new List<string>());
        }

        #endregion
    }
}
