/*
 * Facebook contract in which each operation reports its outcome through a callback instead of a
 * return value. Utility.Social holds the active implementation and starts with ISocialDefault.
 */
using System;
using System.Collections.Generic;

namespace BradaVik
{
    public interface ISocial
    {
        string FacebookAppId { get; set; }
        bool IsFacebookConnected { get; }
        string FacebookToken { get; }

        void FacebookLogin(string appId, string permissions, System.Action<bool> completedCallback);
        void FacebookRequestAdditioalPermission(string permissions, System.Action<bool> completedCallback);
        void FacebookLogout(System.Action<bool> completedCallback);
        void FacebookPostScore(string score, System.Action<bool> completedCallback);
        void FacebookGetMyScore(System.Action<object> completedCallback);
        void FacebookGetFriendsScore(System.Action<object> completedCallback);
        /// <summary>
        /// The two feed overloads differ in the picture: this one takes a URL, and the next takes a
        /// name, a file name and raw bytes.
        /// </summary>
        void PostFacebookFeed(string name, string caption, string description, string link, string pictureUrl, System.Action<object> completedCallback);
        void PostFacebookFeed(string name, string caption, string description, string link, string pictureName, string pictureFileName, byte[] pictureData, System.Action<object> completedCallback);
        void GetFacebookPermissions(System.Action<IList<string>> completedCallback);
    }
}
