/*
 * A scene-wide singleton that shows one message box at a time through a GUIMessageBox visual. The
 * static ShowMessageBox overloads set the button labels, title and body and the completion
 * callback, then set IsOpen. Each OnUpdateOverride compares IsOpen with the last pushed value and
 * tells the visual when it changes, so opening and closing take effect on the following update.
 * The visual's Closing event sets IsOpen back to false.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Button sets chosen by callers. Custom pairs with the overload that takes explicit labels.
/// </summary>
public enum CFHMessageBoxButtons
{
	OkCancel,
	YesNo,
	Custom,
	Ok,
	Close
}

/// <summary>
/// The result type carried by the Completed callback and the Closing event.
/// </summary>
public enum CFHMessageBoxResult
{
   Ok,
   Cancel,
   Yes,
   No,
   Close,
   None,
   Custom1,
   Custom2,
   Custom3,
   Custom4
}

[ExecuteInEditMode]
public class MessageBoxManager : CFHSingleton<MessageBoxManager>
{
	#region Static properties
	public static MessageBoxManager Instance
	{
		get { return SharedInstance; }
	}
	#endregion

	/// <summary>
	/// Always reads the shared instance's visual, even when called on another MessageBoxManager.
	/// </summary>
	public CFHMessageBoxResult result 
	{
		get { return Instance.messageBox.result; }
	}
	#region Messagebox functions
	public static void ShowMessageBox(string title, string line1, string line2, string line3, Action<GUIButton, CFHMessageBoxResult> completed)
	{
		ShowMessageBox(title, line1, line2, line3,
					   CFHMessageBoxButtons.OkCancel, completed);

	}
	public static void ShowMessageBox(string title, string line1, string line2, string line3, CFHMessageBoxButtons buttons,
									  Action<GUIButton, CFHMessageBoxResult> completed = null)
	{
		// Without a visual, this logs an error and shows nothing.
		if (Instance.messageBox == null)
		{
			Debug.LogError("Try to show messagebox but the messagebox visual hasn't been initialized");
			return;
		}


		SoundManager.PlaySoundFx(null, "MessageBoxOpen");   


		if (Instance.messageBox != null)
		{
			Instance.messageBox.currentButtonsSetting = buttons;
			// Each known set maps to fixed labels. A value with no case here leaves the buttons
			// unchanged.
			switch (buttons)
			{
				case CFHMessageBoxButtons.OkCancel:
					Instance.messageBox.SetButtons(new string[] { "Ok", "Cancel" });
					break;
				case CFHMessageBoxButtons.YesNo:
					Instance.messageBox.SetButtons(new string[] { "Yes", "No" });
					break;
				case CFHMessageBoxButtons.Ok:
					Instance.messageBox.SetButtons(new string[] { "Ok" });
					break;
				case CFHMessageBoxButtons.Close:
					Instance.messageBox.SetButtons(new string[] { "Close" });
					break;
			}

			Instance.messageBox.SetTitle(title);
			// Empty or null extra lines are skipped. For example, "A", "", "C" gives the body
			// "A\nC".
			string body = line1;
			if (!string.IsNullOrEmpty(line2))
			{
				body += "\n" + line2;
			}
			if (!string.IsNullOrEmpty(line3))
			{
				body += "\n" + line3;
			}

			Instance.messageBox.SetBody(body);

			// Only marks the box as open. The visual is shown by the next OnUpdateOverride.
			Instance.IsOpen = true;
			Instance.messageBox.Completed = completed;
		}
		else
		{
			Debug.LogWarning("Can't show MessageBox until add MessageBoxManager in the scene.");
		}
	}

	public static void ShowMessageBox(string title, string line1, string line2, string line3, List<string> customButtonsText,
									  Action<GUIButton, CFHMessageBoxResult> completed)
	{
		if (Instance.messageBox == null)
		{
			Debug.LogError("Try to show messagebox but the messagebox visual hasn't been initialized");
			return;
		}

		SoundManager.PlaySoundFx(null, "message_01");

		if (Instance.messageBox != null)
		{
			Instance.messageBox.currentButtonsSetting = CFHMessageBoxButtons.Custom;
			Instance.messageBox.SetButtons(customButtonsText.ToArray());



			Instance.messageBox.SetTitle(title);
			string body = line1;
			if (!string.IsNullOrEmpty(line2))
			{
				body += "\n" + line2;
			}
			if (!string.IsNullOrEmpty(line3))
			{
				body += "\n" + line3;
			}

			Instance.messageBox.SetBody(body);

			Instance.IsOpen = true;
			Instance.messageBox.Completed = completed;
		}
		else
		{
			Debug.LogWarning("Can't show MessageBox until add MessageBoxManager in the scene.");
		}
	}

	#endregion

	/// <summary>
	/// Returns true when a box was open and was dismissed, so the caller can treat the back press
	/// as handled.
	/// </summary>
	public static bool HandleBackButton()
	{
		if (SharedInstance.IsOpen)
		{
			SharedInstance.messageBox.Dismiss();
			return true;
		}
		return false;
	}

	#region Implementation
	bool _isOpen;
	public bool IsOpen;
	public GUIMessageBox messageBox;

	protected override void OnAwakeOverride()
	{
		base.OnAwakeOverride();

		// Looks for a visual among the children first. Failing that, it loads the GUIMessageBox
		// prefab from Resources, keeps the copy inactive under this object, and throws if the
		// prefab is missing.
		if (messageBox == null)
		{
			messageBox = gameObject.GetComponentInChildren<GUIMessageBox>();
		}

		if (messageBox == null)
		{
			var go = Resources.Load("GUIMessageBox");

			if(go == null)
			{
				throw new Exception("Cannot find GUIMessageBox prefab in Resources folder.");
			}
			var container = GameObject.Instantiate(go) as GameObject;
			messageBox = container.GetComponent<GUIMessageBox>();
			container.gameObject.SetActive(false);
			container.transform.parent = transform;
		}

		if(messageBox != null)
		{
			messageBox.Closing += OnClosing;
			// Pushes the starting IsOpen state to the visual. _isOpen is left unchanged, so the
			// update loop still compares against its own record.
			messageBox.OnIsOpenChanged(IsOpen);
		}
	}

	void OnClosing(GUIButton button, CFHMessageBoxResult result)
	{
		IsOpen = false;
	}

	protected override void OnUpdateOverride()
	{
		base.OnUpdateOverride();
		
		if(IsOpen != _isOpen && messageBox != null)
		{	
			// Records the value it pushes, so the visual hears about each change only once.
			messageBox.OnIsOpenChanged(_isOpen = IsOpen);
		}
	}
	#endregion
}
