/*
 * A toggle button that mirrors IsChecked into its check mark and, when SettingKeyName is set, into
 * a PlayerPrefs int of 1 or 0. A tap flips IsChecked and sends CheckChangedEventName upwards with
 * this box. The next OnUpdate sees the change against _isChecked and then saves at once. With
 * ImmediatelyCommitValue off, it marks the value dirty instead, and it is saved on destroy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CheckBox : GUIButton
{
    public TextMesh content;
    public Transform checkMark;
    /// <summary>
    /// Last value applied to the check mark and storage. IsChecked may be set from anywhere, and a
    /// difference between the two is what triggers an update.
    /// </summary>
    private bool _isChecked = false;
    public bool IsChecked = false;
    public string CheckChangedEventName = "OnCheckboxIsCheckChanged";
    public string ControlName;
    public string text;
    public string SettingKeyName;

    public bool ImmediatelyCommitValue = true;
    bool isDirty = false;

    void ReadSetting()
    {
        if (!string.IsNullOrEmpty(SettingKeyName))
        {
            if (PlayerPrefs.HasKey(SettingKeyName))
            {
                // override editor setting
                _isChecked = IsChecked = PlayerPrefs.GetInt(SettingKeyName) != 0;
            }
        }
    }

    void SaveSetting()
    {
        if (!string.IsNullOrEmpty(SettingKeyName))
        {
            PlayerPrefs.SetInt(SettingKeyName, _isChecked ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    void UpdateCheckMarkVisual()
    {
        // check mark
        if (checkMark != null)
        {
            checkMark.gameObject.SetActive(_isChecked);
        }
    }

    protected override void OnStart()
    {
        ReadSetting();
        UpdateCheckMarkVisual();
        base.OnStart(); 
    }

    protected override void OnUpdate()     
    {
        base.OnUpdate(); 
        
        if (IsChecked != _isChecked)
        {
            _isChecked = IsChecked;
            if (ImmediatelyCommitValue)
            {
                SaveSetting();
            }
            else
            {
                isDirty = true;
            }

            UpdateCheckMarkVisual();
        }
        // The label is reapplied every frame, so changes to text show up without any other call.
        content.text = text;
    }

    protected override void OnDestroyOverride()
    {
        if (!ImmediatelyCommitValue)
        {
            if (isDirty)
            {
                SaveSetting();
            }
        }
        base.OnDestroyOverride();
    }

    protected override bool OnPreRaiseCommands()
    {
        // The toggle happens before the message goes out, so receivers see the new state.
        IsChecked = !IsChecked;

        if (!string.IsNullOrEmpty(CheckChangedEventName))
        {
            SendMessageUpwards(CheckChangedEventName, this, SendMessageOptions.DontRequireReceiver);
        }
        return base.OnPreRaiseCommands();
    }
}
