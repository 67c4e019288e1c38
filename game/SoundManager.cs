/*
 * Plays named sound effects and looping music through Unity AudioSources and saves the on/off
 * switches and volumes in PlayerPrefs. Awake applies first-run defaults, indexes SoundBank clips
 * by lower-cased name, and derives the on/off switches from the saved volumes. Music requests made
 * before Awake are queued and played from Update. Music can wait on a one-time question about
 * pausing the platform's own background music, and then fades in through a per-source coroutine.
 * All members except the per-instance sources and clip table are static and reach the component
 * through Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BradaVik;

public class SoundManager : MonoBehaviour {
    /// <summary>
    /// Set true only as the last step of Awake and false in OnDestroy; IsReady and Update use it to
    /// decide whether queued music may start.
    /// </summary>
    private bool _isReady;
    public AudioSource MusicAudioSource;
    public AudioSource[] SoundFxAudioSource;
    public List<AudioClip> SoundBank = new List<AudioClip>();
    /// <summary>
    /// Filled in Awake with lower-cased clip names as keys, so PlaySoundFx and PlayMusicHelper
    /// lookups ignore case.
    /// </summary>
    private Dictionary<string, AudioClip> AllSounds = new Dictionary<string, AudioClip>();
    
    /// <summary>
    /// Holds music requests made before the manager was ready; Update plays them oldest first, one
    /// per frame.
    /// </summary>
    public static List<MusicInfo> MusicQueue = new List<MusicInfo>();
	public static float CurrentMusicVolumeScale = 1;
	/// <summary>
	/// Maps a source to the target volume of its running fade; an entry exists only while a
	/// FadeInMusicCoro for that source is running.
	/// </summary>
	private static Dictionary<AudioSource, float> FadingStatus = new Dictionary<AudioSource, float>();
	
    private static string soundSettingsKey = "SoundsOn";
	/// <summary>
	/// Null until the switch is first read or written, then cached so PlayerPrefs is checked once.
	/// </summary>
	private static bool? _isSoundsOn = null;
	
	private static string soundVolumeSettingsKey = "SoundVolume";
	/// <summary>
	/// Refreshed from PlayerPrefs on every read of SoundVolume; the setter compares against it to
	/// skip needless saves.
	/// </summary>
	private static float? _soundVolume = null;
	
	private static string pauseSystemBackgroundMusicSettingKey = "PauseSystemBackgroundMusic";
	
	private static string musicSettingsKey = "MusicOn";
	private static bool? _isMusicOn = null;
	
	private static string musicVolumeSettingsKey = "MusicVolume";
	private static float? _musicVolume = null;

    public static SoundManager Instance { get; set; }
	public static bool SoundsEnabled { get; set; }
	
    public static bool IsReady { 
        get {
            return Instance != null && Instance._isReady;
        }
    }
	
    void Awake() {
		// The marker key is written after the defaults, so a later start skips this block and
		// keeps whatever volumes the player has since chosen.
		if (!PlayerPrefs.HasKey("SoundManagerOOBECompleted")) {
			// Set default volumes for first time run
			MusicVolume = 1.0f;
			SoundVolume = 1.0f;
			
			PauseSystemBackgroundMusic = true;
			PlayerPrefs.SetInt("SoundManagerOOBECompleted", 1);
            PlayerPrefs.Save();
		}
		
		Instance = this;
		SoundsEnabled = true;
		
		foreach (var clip in this.SoundBank) {
            if(clip == null || string.IsNullOrEmpty(clip.name)) {
                Debug.LogWarning("Empty entry in SoundManager.SoundBank");
                continue;
            }

            // Dictionary.Add throws if two clips share a name once lower-cased, for example
            // "Click" and "click".
            this.AllSounds.Add(clip.name.ToLowerInvariant(), clip);
        }
		
		
		// The switches are rebuilt from the saved volumes at every start: a volume of 0 turns that
		// channel off, anything above 0 turns it on.
		if (SoundManager.MusicVolume > 0) {
			SoundManager.TurnMusicOn();
		} else {
			SoundManager.TurnMusicOff();
		}

		if (SoundManager.SoundVolume > 0) {
			SoundManager.TurnSoundsOn();
		} else {
			SoundManager.TurnSoundsOff();
		}
		
		// Done last so IsReady stays false, and queued music keeps waiting, until the clip table
		// and switches are set up.
		_isReady = true;
    }

    void OnDestroy() {
        _isReady = false;
    }
    
    void Update() {
        // Only one queued request is handled per frame; three early requests take three frames to
        // drain.
        if (_isReady && MusicQueue.Count > 0) {
            MusicInfo musicInfo = MusicQueue[0];
            MusicQueue.RemoveAt(0);
            PlayMusic(musicInfo.Source, musicInfo.ClipName, musicInfo.Volume);
        }
    }
	
    /// <summary>
    /// Returns the first idle pooled source; when all are busy it falls back to element 0, whose
    /// current effect the caller then replaces. The array must hold at least one source.
    /// </summary>
    public AudioSource GetAvailableSoundFXAudioSource() {
        for (int i = 0; i < SoundFxAudioSource.Length; i++) {
            if (!SoundFxAudioSource[i].isPlaying) {
                return SoundFxAudioSource[i];
            }
        }

        Debug.Log("No availabe sound fx slot.");
        return SoundFxAudioSource[0];
    }

    public static void InvalidateInstance() {
        // Points Instance at whichever SoundManager is in the scene now, or clears it when there
        // is none.
        var sm = (SoundManager)FindObjectOfType(typeof(SoundManager));
        if (sm != null) {
            Instance = sm;
        } else {
            Instance = null;
        }
    }
	
    /// <summary>
    /// Music pauses while the app is in the background and resumes when it comes back, if it is
    /// switched on; the setting itself is left as it is.
    /// </summary>
    public void OnApplicationPause(bool pauseState) {
        if (pauseState) {
            SoundManager.PauseMusic();
        } else if (IsMusicOn) {
            SoundManager.ResumeMusic();
        }
    }
	
    public static void PlaySoundFx(AudioSource targetAudio, string soundName) {
        PlaySoundFx(targetAudio, soundName, 1f);
    }

    public static void PlaySoundFx(AudioSource targetAudio, string soundName, float volume) {
        if (Instance == null) {
            Debug.LogWarning("SoundManager isn't ready.");
            return;
        }
        // When effects are off, the request is dropped rather than queued.
        if (!SoundManager.IsSoundsOn) return;

        AudioClip audioClip = null;
        // An unknown name leaves audioClip null and the call does nothing.
        Instance.AllSounds.TryGetValue(soundName.ToLowerInvariant(), out audioClip);
        if (audioClip != null) {
            if (targetAudio == null) {
                targetAudio = Instance.GetAvailableSoundFXAudioSource();
            }
            // The requested volume is scaled by the saved effect volume.
            targetAudio.volume = volume * SoundManager.SoundVolume;
            targetAudio.clip = audioClip;
            targetAudio.Play();
        }
    }

    public static void PlayMusicWhenReady(AudioSource targetAudio, string soundName, float volume) {
        // Before Awake has finished, the request is stored in MusicQueue and replayed by Update
        // with the same source, name and volume.
        if (IsReady) {
            PlayMusic(targetAudio, soundName, volume);
        } else {
            MusicQueue.Add(new MusicInfo(targetAudio, soundName, volume));
        }
    }

    public static void PlayMusic(AudioSource targetAudio, string soundName) {
        PlayMusic(targetAudio, soundName, 1f);
    }

    /// <summary>
    /// The volume scales the saved music volume; it is kept in CurrentMusicVolumeScale.
    /// </summary>
    public static void PlayMusic(AudioSource targetAudio, string soundName, float volume) {
        
        // Game music starts at once unless the platform reports its own background music playing;
        // then the saved preference decides, or the question is asked first.
        IPlatformHelper ph = Utility.PlatformHelper;
        if (ph != null) {
            if (ph.IsSystemBackgroundMusicPlaying) {
                
                if (!ph.IsSystemBackgroundMusicPreferenceOk) {
                    // Show a message box to ask for user preference only once.
                    MessageBoxManager.ShowMessageBox(
                        "Background Music Settings",
                        "Do you want to pause other background music while playing this game?",
						"(you can change this setting anytime in Settings screen)",
                        string.Empty,
                        CFHMessageBoxButtons.YesNo,
                        new Action<GUIButton, CFHMessageBoxResult>((b, res) => {
                            if (res == CFHMessageBoxResult.Yes) {
                                ph.AlwaysPauseSystemBackgroundMusic = true;
								PauseSystemBackgroundMusic = true;
                                ph.PauseSystemBackgroundMusic();
                                PlayMusicHelper(targetAudio, soundName, volume);
                            } else {
                                ph.AlwaysPauseSystemBackgroundMusic = false;
								PauseSystemBackgroundMusic = false;
                            }
                            // The preference is marked as set after either answer, so the box
                            // appears only once; after No, this request's music is never started.
                            ph.IsSystemBackgroundMusicPreferenceOk = true;
                        }));

                    return; // Don't play music yet, wait for message box result
                }
                
                // Already made music preference
                if (PauseSystemBackgroundMusic) {
                    ph.PauseSystemBackgroundMusic();
                    PlayMusicHelper(targetAudio, soundName, volume);
                } else {
                    // Do nothing, user wants to play their own background music
                }
            } else {
                // No background music from system, so we don't need to handle any special preference
                PlayMusicHelper(targetAudio, soundName, volume);
            }
        } else {
            // No Platform Helper, so we don't need to handle any special preference
            PlayMusicHelper(targetAudio, soundName, volume);
        }
    }
    
    private static void PlayMusicHelper(AudioSource targetAudio, string soundName, float volume) {
        // Stored before the clip lookup, so an unknown name still changes the scale that
        // UpdateMusicVolume later uses.
        SoundManager.CurrentMusicVolumeScale = volume;
        AudioClip audio = null;
        Instance.AllSounds.TryGetValue(soundName.ToLowerInvariant(), out audio);
        if (audio != null) {
            if (targetAudio == null) {
                // A null target means the shared MusicAudioSource; Instance must already exist
                // here.
                targetAudio = Instance.MusicAudioSource;
            }
            targetAudio.clip = audio;
            targetAudio.loop = true;
            // With music off, the clip is assigned but not played; the fade coroutine still runs
            // and starts playback if music is switched on before it ends.
            if (IsMusicOn) {
                targetAudio.volume = 0f;
                targetAudio.Play();
            }
            // Example: volume 0.5 with a saved MusicVolume of 0.8 fades the source from 0 to 0.4.
            FadeInMusic(targetAudio, 0f, SoundManager.CurrentMusicVolumeScale * SoundManager.MusicVolume);
        }
    }

    public static void UpdateMusicVolume() {
        if (Instance != null) {
            if (Instance.MusicAudioSource.isPlaying) {
                Instance.MusicAudioSource.Pause();
                Instance.MusicAudioSource.Play();
            }
            // The fade starts from the present volume, so a change in MusicVolume glides to the
            // new level instead of jumping.
            float origVolume = Instance.MusicAudioSource.volume;
            FadeInMusic(Instance.MusicAudioSource, origVolume, SoundManager.CurrentMusicVolumeScale * SoundManager.MusicVolume);
            // The "new" value is read right after the fade starts, so it shows the volume before
            // any frame of fading.
            Debug.Log(string.Format(
                "Update music volume, old:{0}, desired:{1}, new:{2}",
                origVolume,
                SoundManager.MusicVolume,
                Instance.MusicAudioSource.volume
                ));
        }
    }
	
	private static void FadeInMusic(AudioSource audio, float startVolume, float endVolume) {
		lock (FadingStatus) {
			// If a fade is already running for this source, only its target is replaced;
			// startVolume is ignored and the running coroutine picks up the new target next frame.
			if (FadingStatus.ContainsKey(audio)) {
				FadingStatus[audio] = endVolume;
				return;
			}
			FadingStatus.Add(audio, endVolume);
		}
		// Instance must exist, because the coroutine runs on that component.
		Instance.StartCoroutine(FadeInMusicCoro(audio, startVolume, endVolume));
	}

	private static System.Collections.IEnumerator FadeInMusicCoro(AudioSource audio, float startVolume, float endVolume) {
		float elapsedTime = 0f;
		// When startVolume already equals endVolume, the loop is skipped and the entry is removed
		// straight away.
		audio.volume = startVolume;
		// The loop ends when the volume equals the target, which it is set to once one second has
		// passed, so a fade lasts about one second.
		while (audio.volume != endVolume) {
			yield return new WaitForEndOfFrame();
			lock (FadingStatus) {
				// Stops without touching the volume if the entry has been removed.
				if (!FadingStatus.ContainsKey(audio)) {
					yield break;
				}

				// Restarts a paused or stopped source only while music is switched on.
				if (IsMusicOn && !audio.isPlaying) {
					audio.Play();
				}

				elapsedTime += Time.deltaTime;
				// Re-reads the target each frame so FadeInMusic can retarget a fade in progress.
				endVolume = FadingStatus[audio];
				// The interpolation always starts from the original startVolume. Example: from 0
				// to 0.4, the volume is 0.2 after 0.5 s and exactly 0.4 from 1 s on.
				audio.volume = elapsedTime >= 1f ? endVolume : Mathf.Lerp(startVolume, endVolume, elapsedTime);
			}
		}
		lock (FadingStatus) {
			if (FadingStatus.ContainsKey(audio)) { // Check if key exists before removing
				FadingStatus.Remove(audio);
			}
		}
	}
	
	#region Sound FX
	public static bool IsSoundsOn {
		get {
			if (!_isSoundsOn.HasValue) {
				// The setting is stored only as the presence of the key: present means on, missing
				// means off.
				_isSoundsOn = PlayerPrefs.HasKey(soundSettingsKey);
			}
			return _isSoundsOn.Value;
		}
		private set {
			bool? prev = _isSoundsOn;
			// Writes only on a real change, or on the first write before any read, so
			// PlayerPrefs.Save is not called on every toggle.
			if (prev != value || !prev.HasValue) {
				_isSoundsOn = value;
				if (value) {
					PlayerPrefs.SetInt(soundSettingsKey, 1);
				} else{
					PlayerPrefs.DeleteKey(soundSettingsKey);
				}
				PlayerPrefs.Save();
			}
		}
	}
	
	public static float SoundVolume {
		get {
			// PlayerPrefs.GetFloat gives 0 when the key is missing, so before any volume is saved
			// this reads as silent.
			_soundVolume = PlayerPrefs.GetFloat(soundVolumeSettingsKey);
			return _soundVolume.Value;
		}
		set {
			if (!_soundVolume.HasValue || _soundVolume.Value != value) {
				_soundVolume = value;
				PlayerPrefs.SetFloat(soundVolumeSettingsKey, value);
				PlayerPrefs.Save();
			}
		}
	}
    
    public static void TurnSoundsOff() {
		// Does nothing when effects are already off, so calling it twice costs nothing.
		if (IsSoundsOn) {
			IsSoundsOn = false;
            if (Instance != null) {
                for (int i = 0; i < Instance.SoundFxAudioSource.Length; i++) {
                    if (Instance.SoundFxAudioSource[i].isPlaying) {
                        Instance.SoundFxAudioSource[i].Stop();
                    }
                    // Every clip is cleared, so TurnSoundsOn restarts neither effects that were
                    // cut off nor ones that had finished.
                    Instance.SoundFxAudioSource[i].clip = null;
                }
            }
		}
    }
    
    public static void TurnSoundsOn() {
		// Replays every pooled source that still holds a clip; after TurnSoundsOff in the same
		// session, none do.
		if (!IsSoundsOn) {
			IsSoundsOn = true;
            if (Instance != null) {
                for (int i = 0; i < Instance.SoundFxAudioSource.Length; i++) {
                    if (Instance.SoundFxAudioSource[i].clip != null) {
                        Instance.SoundFxAudioSource[i].Play();
                    }
                }
            }
		}
    }

	#endregion Sound FX
	
	#region Background music
    public static bool PauseSystemBackgroundMusic {
        get {
            // With no saved choice, the answer is to pause the platform's background music.
            if (PlayerPrefs.HasKey(pauseSystemBackgroundMusicSettingKey)) {
                return PlayerPrefs.GetInt(pauseSystemBackgroundMusicSettingKey) != 0;
            } else {// Default value
				return true;
			}
        }
        set {
            PlayerPrefs.SetInt(pauseSystemBackgroundMusicSettingKey, value ? 1 : 0);
            PlayerPrefs.Save();

            // The choice is copied to the platform helper as well, when one exists, so both agree.
            if (Utility.PlatformHelper != null) {
                Utility.PlatformHelper.AlwaysPauseSystemBackgroundMusic = value;
            }
        }
    }

	
	public static bool IsMusicOn {
		get {
			if (!_isMusicOn.HasValue) {
				// Same key-presence rule as IsSoundsOn: the key exists only while music is on.
				_isMusicOn = PlayerPrefs.HasKey(musicSettingsKey);
			}
			return _isMusicOn.Value;
		}
		private set {
			bool? prev = _isMusicOn;
			if (prev != value || !prev.HasValue) {
				_isMusicOn = value;
				if (value) {
					PlayerPrefs.SetInt(musicSettingsKey, 1);
				} else{
					PlayerPrefs.DeleteKey(musicSettingsKey);
				}
				PlayerPrefs.Save();
			}
		}
	}

	public static float MusicVolume {
		get {
			// Reads 0 when nothing is saved, the same as SoundVolume.
			_musicVolume = PlayerPrefs.GetFloat(musicVolumeSettingsKey);
			return _musicVolume.Value;
		}
		set {
			if (!_musicVolume.HasValue || _musicVolume.Value != value) {
				_musicVolume = value;
				PlayerPrefs.SetFloat(musicVolumeSettingsKey, value);
				PlayerPrefs.Save();
			}
		}
	}

    public static void PauseMusic() {
        if (Instance != null && Instance.MusicAudioSource.isPlaying) {
            Instance.MusicAudioSource.Pause();
        }
    }

    public static void ResumeMusic() {
        // Resumes only the shared MusicAudioSource and only if music is on and a clip was assigned
        // earlier.
        if (IsMusicOn && Instance != null && Instance.MusicAudioSource.clip != null) {
            Instance.MusicAudioSource.Play();
        }
    }
    
    /// <summary>
    /// Pauses rather than stops, keeping the clip and position, so TurnMusicOn can continue it with
    /// Play. Only MusicAudioSource is affected, not other targets given to PlayMusic.
    /// </summary>
    public static void TurnMusicOff() {
		if (IsMusicOn) {
			IsMusicOn = false;
			if (Instance != null && Instance.MusicAudioSource.isPlaying) {
				Instance.MusicAudioSource.Pause();
			}
		}
    }
    
    public static void TurnMusicOn() {
		if (!IsMusicOn) {
			IsMusicOn = true;
			if (Instance != null && Instance.MusicAudioSource.clip != null) {
				Instance.MusicAudioSource.Play();
			}
		}
    }
	#endregion
}
