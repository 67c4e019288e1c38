using System;
using System.Collections.Generic;
using FacebookCross.Facebook;

/// <summary>
/// The feed, score and permission half of the Facebook bridge, over the FacebookCross client.
/// </summary>
public partial class AndroiSocialBridge
{
	/// <summary>
	/// The signed-in player's profile (Graph "me"), as its JSON text, or null on a failure.
	/// </summary>
	public void FacebookGetMyScore(Action<object> completedCallback)
	{
		Facebook.GetFacebookInstance().GetMyFacebookInfo(res =>
		{
			if (completedCallback != null)
			{
				completedCallback(res.RequestStatus == RequestResult.RequestCompleteStatus.Success ? res.Text : null);
			}
		});
	}

	/// <summary>
	/// Logs in again asking for the granted permissions and this one.
	/// </summary>
	public void FacebookRequestAdditioalPermission(string permission, Action<bool> completedCallback)
	{
		var facebook = Facebook.GetFacebookInstance();
		var permissions = new List<string>(facebook.Permissions ?? new string[0]);
		if (!permissions.Contains(permission))
		{
			permissions.Add(permission);
		}
		facebook.LogIn(permissions.ToArray(), res =>
		{
			if (completedCallback != null)
			{
				completedCallback(res.RequestStatus == RequestResult.RequestCompleteStatus.Success);
			}
		});
	}

	/// <summary>
	/// Posts a link with its text on the player's wall; the callback gets the reply's text, or
	/// null on a failure.
	/// </summary>
	public void PostFacebookFeed(string name, string caption, string description, string link, string pictureUrl, Action<object> completedCallback)
	{
		string message = string.Join("\n", new[] { name, caption, description });
		Facebook.GetFacebookInstance().PostMessageOnMyWall(message, link, string.IsNullOrEmpty(pictureUrl) ? null : pictureUrl, res => Answer(res, completedCallback));
	}

	/// <summary>
	/// Posts the picture as a photo on the player's wall, with the text as its description.
	/// </summary>
	public void PostFacebookFeed(string name, string caption, string description, string link, string pictureName, string pictureFileName, byte[] pictureData, Action<object> completedCallback)
	{
		string message = string.Join("\n", new[] { name, caption, description, link });
		Facebook.GetFacebookInstance().PostPhotoOnMyWall(pictureData, res => Answer(res, completedCallback), message);
	}

	static void Answer(RequestResult res, Action<object> completedCallback)
	{
		if (completedCallback != null)
		{
			completedCallback(res.RequestStatus == RequestResult.RequestCompleteStatus.Success ? res.Text : null);
		}
	}
}
