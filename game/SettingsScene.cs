using UnityEngine;

/// <summary>
/// The Settings scene ("Settings"): a change of the music slider, which keeps the volume under
/// SoundManager's key, reaches the music that is playing.
/// </summary>
public class SettingsScene : SceneBase
{
    void OnSliderValueChanged(GUISlider slider)
    {
        if (slider.SettingKeyName == "MusicVolume")
        {
            SoundManager.MusicVolume = slider.value;
            SoundManager.UpdateMusicVolume();
        }
    }
}
