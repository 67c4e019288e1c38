/*
 * Draws a small immediate-mode form for registering an application. The form has App ID and App
 * Name text fields and Register and Cancel buttons. Awake sets the application secret before any
 * frame is drawn. Register sends the typed app name to PuzzleBank.SharedInstance.CreateApp. The
 * asynchronous reply clears the registering flag, hides the progress indicator and writes the new
 * id, or a failure text, back into the App ID field that OnGUI shows on the next frame.
 */
using ValviTix.Services;

using UnityEngine;

using System;

using Object=UnityEngine.Object;

public class PuzzleAppRegistration : MonoBehaviour 
{
	public GUISkin customSkinTitle;
	public GUISkin customSkin1;

	public float guiScale = 1.5f;

	public float labelHeight = 20.0f;
	public float titleHeight = 30.0f;

	/// <summary>
	/// Stays true while a CreateApp request is pending, so repeated Register clicks send no more
	/// requests.
	/// </summary>
	public bool registering = false;

	/// <summary>
	/// Holds the text-field contents between frames. OnGUI must assign them back each frame, or
	/// typing is lost.
	/// </summary>
	private string appId = string.Empty;
	private string appName = string.Empty;

	void Awake()
	{
		// Runs in Awake, so the secret is set before the first OnGUI frame can send a request.
		PuzzleBank.ApplicationSecret = "YOUR_APPLICATION_SECRET";
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void OnGUI()
	{
		float halfHeight = Screen.height/2.0f;
		
		// Worked example: on an 800x1000 screen with guiScale 1.5, frameWidth = 800*3/5*1.5 = 720
		// and frameX = (800-720)/2 = 40.
		float frameWidth = Screen.width * 3.0f/5.0f * guiScale;
		
		float frameX = (Screen.width - frameWidth) / 2.0f;

		GUI.skin = customSkinTitle;
		// Copies the label style so that scaling its font size leaves the skin's own style
		// unchanged. GUI.skin is switched first so the copy comes from the title skin.
		GUIStyle titleStyle = new GUIStyle(GUI.skin.label);
		titleStyle.fontSize = (int)(guiScale * titleStyle.fontSize);

		GUI.skin = customSkin1;	
		GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
		labelStyle.fontSize = (int)(guiScale * labelStyle.fontSize);

		GUIStyle textFieldStyle = new GUIStyle(GUI.skin.textField);
		textFieldStyle.fontSize = labelStyle.fontSize;

		GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
		buttonStyle.fontSize = labelStyle.fontSize;
		
		// Rows stack upward from mid-screen, each labelHeight*guiScale tall. With a height of
		// 1000, labelHeight 20 and guiScale 1.5, the rows sit at y 500, 470, 440 and 410, and the
		// title sits at 365 with a height of 45.
		Rect textBoxRect = new Rect(frameX, halfHeight, frameWidth, labelHeight * guiScale);
		Rect passwordBoxRect = new Rect(frameX, halfHeight - labelHeight*guiScale, frameWidth, labelHeight * guiScale);
		Rect appIdTexBoxRect = new Rect(frameX, halfHeight - labelHeight*2.0f*guiScale, frameWidth, labelHeight * guiScale);
		Rect appIdLable = new Rect(frameX, halfHeight - labelHeight * 3.0f * guiScale, frameWidth, labelHeight * guiScale);
		Rect titleRect = new Rect(frameX, halfHeight - (labelHeight * 3.0f * guiScale + titleHeight *guiScale), frameWidth, titleHeight*guiScale);
		// The buttons sit (labelHeight+20)*guiScale below mid-screen, at y 560 in the example
		// above, with Cancel 160*guiScale to the right of Register.
		Rect registerButtonRect = new Rect(frameX, halfHeight + (labelHeight + 20)*guiScale, 150*guiScale, labelHeight*guiScale);
		Rect cancelButtonRect = new Rect(frameX + 160*guiScale, halfHeight + (labelHeight + 20)*guiScale, 150*guiScale, labelHeight*guiScale);
		
		GUI.skin = customSkinTitle;
		GUI.Label(titleRect, "Puzzle Bank Settings", titleStyle);
		
		GUI.skin = customSkin1;
		GUI.Label(appIdLable, "App ID", labelStyle);

		// The control names let keyboard focus be set by name elsewhere. Each name must come just
		// before its own field.
		GUI.SetNextControlName("AppIdTextbox");
		appId = GUI.TextField(appIdTexBoxRect, appId, textFieldStyle);

		GUI.Label(passwordBoxRect, "App Name", labelStyle);
		GUI.SetNextControlName("PasswordBox");
		appName = GUI.TextField(textBoxRect, appName);

		GUIContent registerButtonContent = new GUIContent();
		registerButtonContent.text = "Register";
		// The button is drawn whether or not registering is set; the flag only stops a second
		// request while one is pending.
		if (GUI.Button(registerButtonRect, registerButtonContent, buttonStyle) && !registering)
		{
			registering = true;

			ProgressIndicator.Show("Registering application, please wait...");

            PuzzleBank.SharedInstance.CreateApp(string.Empty, appName, (response) =>
            {
                // The reply can arrive frames later, so the flag and the indicator are reset here
                // and not after the call.
                registering = false;
                ProgressIndicator.Hide();
                if (response.Status == ServiceResponseStatus.Success)
                {
                    MessageBoxManager.ShowMessageBox("Success",
                        "New app is created",
                        string.Format("AppID:{0}", response.Data.Id),
                        string.Format("AppName:{0}", response.Data.Name),
                        CFHMessageBoxButtons.Ok,
                        null);

                    // The new id shows in the App ID text field on the next OnGUI frame.
                    appId = response.Data.Id;
                }
                else
                {
                    // On failure the status text goes into the App ID field in place of an id.
                    appId = "Registration failed:" + response.Status.ToString();
                }
            });
		}

		GUIContent cancelButtonContent = new GUIContent();
		cancelButtonContent.text = "Cancel";
		if (GUI.Button(cancelButtonRect, cancelButtonContent, buttonStyle))
		{
		}
	}	
}
