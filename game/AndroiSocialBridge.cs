/*
 * Connects the ISocial Facebook members to a Facebook wrapper object. Login, logout, the token and
 * the connection state go through Facebook.GetFacebookInstance, and the app id comes from the
 * shared application settings. The friends-score, score-post and permissions members call back at
 * once without contacting Facebook. Every callback here runs with a single result value and no
 * error detail.
 */
using UnityEngine;
using System.Collections;
using System;
using BradaVik;
using System.Collections.Generic;
using FacebookCross.Facebook;

public partial class AndroiSocialBridge:ISocial  
{
	private void OnFBInitComplete()
	{

	}

	#region Facebook Integration

	public string FacebookAppId
	{
		get 
		{ 
			// Reads the value from the shared application settings on every access, and the setter
			// keeps nothing, so assigning this property does not change what it returns.
			return ValviTixApplicationSettings.SharedInstance.FacebookAppId;
		}
		set{}
	}

	public void FacebookGetFriendsScore(Action<object> completedCallback)
	{
        completedCallback.Invoke(null);
	}

	public void FacebookLogin(string appId, string permissions, Action<bool> completedCallback)
    {
        // Permissions arrive as one comma-separated string and are split on commas, so "a,b"
        // becomes two entries. A null permissions string would throw before login starts.
        Facebook.GetFacebookInstance(appId).LogIn(permissions.Split(','), (res) =>
            {
                // Any non-empty Error on the result counts as a failed login. Only then does the
                // callback get false.
                if (!string.IsNullOrEmpty(res.Error))
                {
                    if (completedCallback != null)
                    {
                        completedCallback.Invoke(false);
                    }
                }
                else
                {
                    if (completedCallback != null)
                    {
                        completedCallback.Invoke(true);
                    }
                }
            }
        );
	}

	public void FacebookLogout(Action<bool> completedCallback)
	{
        // Logout reports true right after LogOut is called. Nothing checks whether it worked.
        Facebook.GetFacebookInstance().LogOut();
        if (completedCallback != null)
        {
            completedCallback.Invoke(true);
        }
	}

	/// <summary>
	/// No score is sent, and callers always get false.
	/// </summary>
	public void FacebookPostScore(string score, Action<bool> completedCallback)
	{
        if (completedCallback != null)
        {
            completedCallback.Invoke(false);
        }
	}

	public string FacebookToken
	{
		get { return Facebook.GetFacebookInstance().AccessToken; }
	}

	public void GetFacebookPermissions(Action<IList<string>> completedCallback)
	{
        completedCallback.Invoke(new List<string>());
    }

	public bool IsFacebookConnected
	{
		get { return Facebook.GetFacebookInstance().IsUserLogin; }
	}

    #endregion
}
