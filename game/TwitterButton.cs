/*
 * A button that posts a status to Twitter, optionally with a screenshot of a given object. When
 * the user is not connected, it asks whether to authenticate instead.
 */
using UnityEngine;

public class TwitterButton : GUIButton
{
	#region AUTHOR_INFO
	public string statusText;
	public string link = string.Empty;
	public bool postScreenShot;
	public GameObject screenShotRoot;
	#endregion
	
	#region UNITY_CALLBACKS
	protected override void OnAwake()
	{
		base.OnAwake();
		TwitterManager.EnsureTwitterManagerExists();
	}
	#endregion
	
	#region BUTTON_CALLBACK
	protected override bool OnPreRaiseCommands()
	{
		// Without a usable Twitter user, a Yes/No box offers to start authentication. The post
		// itself is not retried after connecting.
		if (!TwitterManager.IsUserOk)
		{
			MessageBoxManager.ShowMessageBox("Can't tweet", "You're not connected to Twitter.", "Would you like to connect now?", string.Empty, CFHMessageBoxButtons.YesNo,
			                                 delegate(GUIButton b, CFHMessageBoxResult result)
			                                 {
				if (result == CFHMessageBoxResult.Yes)
				{
					SPTwitter.AuthificateUser();
				}
			}
			);	
		}
		else {
			// The post runs as a coroutine on this button, so the button's object has to stay
			// active until it completes.
			if (postScreenShot) {
				StartCoroutine(TwitterManager.PostScreenshot(statusText, screenShotRoot));
			} else {
				StartCoroutine(TwitterManager.Post(statusText));
			}
		}
		return false;
	}
	#endregion
}
