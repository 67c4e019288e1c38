/*
 * Runs a modal message box: SetButtons lays out a reusable pool of buttons, OnIsOpenChanged shows
 * or hides the panels and holds back input for delayEnableInput seconds, and clicks become a
 * CFHMessageBoxResult. Closing is raised on each resolution, while Completed fires once and is
 * then cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIMessageBox : MonoBehaviour
{
	#region Properties

	public Transform fullBackground;
	
	public Transform background;
	public GameObject ContentPanel;
	public GameObject ButtonsPanel;

	public ShadowedText titleText;
	public ShadowedText bodyText;
	public GameObject buttonPrefab;
	public float buttonSpacing = 2.5f;

	public List<GUIButton> buttons = new List<GUIButton>();
	public List<GUIButton> visibleButtons;

	internal float visibleTimeDelta;
	internal float delayEnableInput = 0.5f;
	public CFHMessageBoxResult result;

	#endregion

	public System.Action<GUIButton, CFHMessageBoxResult> Closing;
	public System.Action<GUIButton, CFHMessageBoxResult> Completed;
	public CFHMessageBoxButtons currentButtonsSetting;

	private void Update ()
	{
		visibleTimeDelta += Time.deltaTime;
	}

	public void SetTitle(string text)
	{
		titleText.Text = text;
	}

	public void SetBody(string text)
	{
		bodyText.Text = text;
	}
	public void SetButtons(string[] buttonTexts)
	{
		SetButtons(buttonPrefab, buttonTexts);
	}
	/// <summary>
	/// Hides every pooled button, instantiates more only when the pool is short, then shows and
	/// labels the first buttonTexts.Length buttons centred on x = 0. For three texts and spacing
	/// 2.5, xPos runs -2.5, 0, 2.5.
	/// </summary>
	public void SetButtons(GameObject prefab, string[] buttonTexts)
	{
		foreach (var button in buttons)
		{
			button.gameObject.SetActive(false);
		}
		
		visibleButtons = new List<GUIButton>();

		float spacing = buttonSpacing;
		float xPos = -0.5f * spacing * (buttonTexts.Length - 1);
		
		while (buttons.Count < buttonTexts.Length)
		{
			GameObject newButton = Instantiate(prefab) as GameObject;
			newButton.transform.parent = ButtonsPanel.transform;
			
			GUIButton guiButton = newButton.GetComponent<GUIButton>();
			guiButton.transform.localPosition = new Vector3(0, 0, -0.1f);
			buttons.Add(guiButton);
		}

		for (int i = 0; i < buttons.Count; i++)
		{
			if (i >= buttonTexts.Length)
			{
				buttons[i].gameObject.SetActive(false);
				continue;
			}

			visibleButtons.Add(buttons[i]);
			buttons[i].gameObject.SetActive(true);
			buttons[i].transform.FindChild("Text").GetComponent<ShadowedText>().Text = buttonTexts[i];
			// Custom buttons store their result directly, offset from Custom1 by index; other
			// modes store the index, which OnMessageBoxButtonClicked maps to a result.
			if (currentButtonsSetting == CFHMessageBoxButtons.Custom)
				buttons[i].value = CFHMessageBoxResult.Custom1 + i;
			else
				buttons[i].value = i;
			buttons[i].transform.localPosition = new Vector3(xPos, buttons[i].transform.localPosition.y, buttons[i].transform.localPosition.z);

			xPos += spacing;
		}
	}
	
	internal virtual void OnIsOpenChanged(bool newValue)
	{
		if (newValue)
		{
			if(!gameObject.activeSelf)
				gameObject.SetActive(true);
			visibleTimeDelta = 0;
			result = CFHMessageBoxResult.None;
			fullBackground.gameObject.SetActive(true);
			iTween.FadeFrom(fullBackground.gameObject,0, 0.3f);
			background.gameObject.SetActive(true);
			ContentPanel.gameObject.SetActive(true);
			
			// Colliders of all pooled buttons are switched off so an immediate tap cannot land;
			// only the visible buttons are re-enabled after the delay.
			if(delayEnableInput > 0)
			{
				for(int i=0; i<buttons.Count; i++)
				{
					buttons[i].collider2D.enabled = false;
				}

				StartCoroutine(DelayEnableButtons(delayEnableInput));
			}
			else
				EnableButtons();
		}
		else
		{
			// float.MinValue keeps visibleTimeDelta negative after closing, so Dismiss ignores
			// taps until reopening resets the counter to zero.
			visibleTimeDelta = float.MinValue;
			fullBackground.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
			ContentPanel.gameObject.SetActive(false);
		}
	}
	
	private System.Collections.IEnumerator DelayEnableButtons(float delay)
	{
		yield return new WaitForSeconds(delay);
		EnableButtons();
	}
	
	private void EnableButtons()
	{
		foreach (var button in visibleButtons)
		{
			button.collider2D.enabled = true;
		}
	}
	
	/// <summary>
	/// The GUIButton parameter matches the argument GUIButton sends with its command messages. For
	/// YesNo and OkCancel, index 0 is the positive answer and any other index the negative one.
	/// </summary>
	private void OnMessageBoxButtonClicked(GUIButton button)
	{
		switch (currentButtonsSetting)
		{
		case CFHMessageBoxButtons.YesNo:
			result = ((int)button.value == 0) ? CFHMessageBoxResult.Yes : CFHMessageBoxResult.No;
			break;

		case CFHMessageBoxButtons.OkCancel:
			result = ((int)button.value == 0) ? CFHMessageBoxResult.Ok : CFHMessageBoxResult.Cancel;
			break;

		case CFHMessageBoxButtons.Ok:
			result = CFHMessageBoxResult.Ok;
			break;

		case CFHMessageBoxButtons.Close:
			result = CFHMessageBoxResult.Cancel;
			break;
		case CFHMessageBoxButtons.Custom:
			result = (CFHMessageBoxResult)(int)button.value;
			break;
		}

		if (Closing != null)
			Closing(button, result);

		OnCompleted(button, result);
	}

	private void OnFullBackgroundClicked(GUIButton button)
	{
		Dismiss();
	}

	/// <summary>
	/// Acts only once the box has been open longer than delayEnableInput, then resolves as Cancel
	/// with the full background's button as sender.
	/// </summary>
	public void Dismiss()
	{
		GUIButton closeButton = fullBackground.gameObject.GetComponent<GUIButton>();
		if (visibleTimeDelta > delayEnableInput)
		{
			result = CFHMessageBoxResult.Cancel;

			if (Closing != null)
				Closing(closeButton, result);

			OnCompleted(closeButton, result);
		}
	}
	
	/// <summary>
	/// Completed is copied and cleared before it is invoked, so each handler runs once even if it
	/// reopens or resolves the box again.
	/// </summary>
	private void OnCompleted(GUIButton button, CFHMessageBoxResult result)
	{
		System.Action<GUIButton, CFHMessageBoxResult> completed = Completed;
		Completed = null;
		if (completed != null)
			completed(button, result);
	}
}
