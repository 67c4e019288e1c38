using UnityEngine;

/// <summary>
/// Pairs an audio source with the clip name and playback volume.
/// </summary>
public class MusicInfo
{
    public MusicInfo(AudioSource source, string clipName, float volume)
    {
        this.Source = source;
        this.ClipName = clipName;
        this.Volume = volume;
    }

    public AudioSource Source { get; set; }
    /// <summary>
    /// Set/Get clip name.
    /// </summary>
    public string ClipName { get; set; }
    /// <summary>
    /// Volume of clip as its playing.
    /// </summary>
    public float Volume { get; set; }
}
