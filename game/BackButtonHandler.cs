/*
 * Reacts to the Escape key, the hardware back button, in a fixed order: the message box manager
 * gets the press first, then the configured messages are broadcast, then the app quits or the
 * scene gets a chance to handle it before a fallback scene is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButtonHandler : MonoBehaviour {

	//List of messages to broadcast when the back button is pressed
	public bool CloseApp;
	public string navigateSceneName;
	public List<string> SendMessages = new List<string>();
	public List<string> SendMessagesUpwards = new List<string>();

	void Start() {
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
	        OnHardwareBackButtonPressed();
	    }
	}

	protected virtual void OnHardwareBackButtonPressed()
	{
		// An open message box consumes the press, so no messages are sent and nothing navigates.
		if(MessageBoxManager.HandleBackButton()) { return; }

		if(SendMessages != null) { 
			foreach(var msg in SendMessages){
				SendMessage(msg, SendMessageOptions.DontRequireReceiver); 
			}
		}
		if(SendMessagesUpwards != null) { 
			foreach(var msg in SendMessagesUpwards){
				SendMessageUpwards(msg, SendMessageOptions.DontRequireReceiver); 
			}
		}

		if(CloseApp)
		{
			Application.Quit();
		}
		else
		{
			var sceneBase = gameObject.GetComponent<SceneBase>();
			if(sceneBase != null)
			{
				// A scene that reports it handled the press stops the scene load below.
				if(sceneBase.HandleBackButton()) { return; }
			}

			if(!string.IsNullOrEmpty(navigateSceneName)){					
				Application.LoadLevel(navigateSceneName);
			}
		}
	}
}
