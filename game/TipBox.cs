/*
 * A tip panel whose optional UITutorial decides, from its saved PlayerPrefs flag, whether the tip
 * appears at all. Awake passes TipSettingKey to the tutorial and reads the flag, and Start
 * destroys the tip if the flag is set. Closing fades the tip out.
 */
using UnityEngine;

public class TipBox : MonoBehaviour
{
    public bool dontDestroyWhenClose = false;
    private TextMesh innerText;
    public string[] additionalCommands;

    public UITutorial tutorial;
    public string Text;
    public string TipSettingKey;

    void OnTipBoxCloseButtonClicked(GUIButton button)
    {
        // With suppressWhenTapped on, closing saves the flag, so the tip stays gone in later
        // sessions.
        if (tutorial != null && tutorial.suppressWhenTapped)
        {
            tutorial.Suppress();
        }
        Close();
    }

	// Use this for initialization
	void Awake ()
	{
        innerText = gameObject.GetComponentInChildren<TextMesh>();
        if (innerText != null)
        {
            innerText.text = Text;
        }

        // The tutorial's key must be set before ReadSetting, which builds the PlayerPrefs key from
        // it. A tip without a tutorial is always shown.
        if (tutorial != null)
        {
            tutorial.settingKey = TipSettingKey;
            tutorial.ReadSetting();
        }
	}

    void Start()
    {
        if (tutorial != null && tutorial.suppressed)
        {
            Destroy(this.gameObject);
        }
    }

    bool closing = false;
    public void Close()
    {
        if (closing)
            return;
        
        closing = true;
        iTween.FadeTo(gameObject, 0, 0.5f);
        if (!dontDestroyWhenClose)
        {
           // Destroyed 0.6 s later, just after the 0.5 s fade ends. The closing flag keeps repeat
           // calls from stacking fades and destroys.
           Destroy(gameObject, 0.6f); 
        }
    }

    public void Show()
    {
        iTween.FadeTo(gameObject, 1, 0.3f);
    }

    public void Hide()
    {
        Close();
    }
}
