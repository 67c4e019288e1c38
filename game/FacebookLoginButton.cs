/*
 * Keeps a connect/log-out label in step with the Facebook connection state, which it polls each
 * frame and redraws on change. A click logs out when connected. Otherwise it saves the current
 * scene as a FacebookContext setting and starts sign-in. With no app ID configured, it only shows
 * a message. The remaining handlers call a Facebook instance directly and report login results in
 * message boxes.
 */
using FacebookCross.Facebook;
using ValviTix.ApplicationModel;

using UnityEngine;

public class FacebookLoginButton : MonoBehaviour
{
	public TextMesh label = null;
	public string permissions;
	public GameObject testButton = null;
	
	/// <summary>
	/// The connection state last shown on the label; Update compares it with the live state each
	/// frame.
	/// </summary>
	bool _isLogin;
	
	void Awake()
	{
		testButton.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		UpdateUI();
	}
	
	void Update()
	{
		if (_isLogin != BradaVik.Utility.Social.IsFacebookConnected)
		{
			_isLogin = BradaVik.Utility.Social.IsFacebookConnected;
			UpdateUI();
		}
	}
	
	private void UpdateUI()
	{
		if (_isLogin)
		{
			label.text = "log out";
		}
		else
		{
			label.text = "connect";
		}
	}
	
	void OnFacebookLoginButtonClicked (GUIButton button)
	{
		if (string.IsNullOrEmpty(ValviTixApplicationSettings.SharedInstance.FacebookAppId))
		{
			MessageBoxManager.ShowMessageBox("Missing Facebook Information",
				"This app support Facebook Connect but doesn't",
				"Faceebook App ID is missing.",
				string.Empty,
				CFHMessageBoxButtons.Close,
				null);
			
			return;
		}
		
		if (_isLogin)
		{
			BradaVik.Utility.Social.FacebookLogout((b) =>
			{
				_isLogin = false;
				UpdateUI();
			});
		}
		else
		{
			FacebookContext context = new FacebookContext
			{
				PreSignInSceneName = Application.loadedLevelName,
				PreSignInActivity = string.Empty,
				PreSignInData = string.Empty
			};
			
			// The context is written before login starts, so it is stored before any login
			// callback runs.
			GameManager.WriteSetting("FacebookContext", context);
			BradaVik.Utility.Social.FacebookLogin(ValviTixApplicationSettings.SharedInstance.FacebookAppId, permissions, b => 
			{
				_isLogin = BradaVik.Utility.Social.IsFacebookConnected;
				if (_isLogin)
				{
					UpdateUI ();
				}
			});
		}
	}
	
	void OnShowFBTestUIButtonClicked (GUIButton button)
	{
	}
	
	void OnFBInitComplete()
	{
		_isLogin = Facebook.GetFacebookInstance().IsUserLogin;
		UpdateUI();
	}
	
	void CallFBLogin()
	{
		// permissions is a comma-separated list, split here into separate entries.
		Facebook.GetFacebookInstance().LogIn(permissions.Split(','), LoginCallback);
	}	
	
	void LoginCallback(RequestResult result)
	{
		// An error shows a message and leaves the state as it was. A result with no error but no
		// logged-in user only refreshes the label.
		if (result.Error != null)
		{
			MessageBoxManager.ShowMessageBox("Cannot Connect To Facebook",
				result.Error,
				string.Empty,
				string.Empty,
				CFHMessageBoxButtons.Close,
				null);
		}
		else if (!Facebook.GetFacebookInstance().IsUserLogin)
		{
			_isLogin = Facebook.GetFacebookInstance().IsUserLogin;
			UpdateUI();
		}
		else
		{
			MessageBoxManager.ShowMessageBox("Connected To Facebook!",
				"Enjoy the game!", string.Empty, string.Empty, CFHMessageBoxButtons.Close, null);
			
			_isLogin = true;
			UpdateUI();
		}
	}
	
	void CallFBLogout()
	{
		Facebook.GetFacebookInstance().LogOut();

		_isLogin = false;
		UpdateUI();
	}


}
