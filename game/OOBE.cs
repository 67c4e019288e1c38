/*
 * Applies first-launch defaults once: the object survives scene loads, checks a PlayerPrefs flag
 * on its first Update, and either sets full music and sound volumes and saves the flag, or
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class OOBE : MonoBehaviour {
	private bool oobeRunning = false;

	void Awake() {
		DontDestroyOnLoad(this.gameObject);
	}

	void Update() {
		if (oobeRunning) {
			return;
		}
		// Set first so later frames return at once.
		oobeRunning = true;

		if (!PlayerPrefs.HasKey("OOBECompleted")) {
			StartCoroutine(OOBEInitialize());
		} else {
			DestroyObject(gameObject);
		}
	}

	IEnumerator OOBEInitialize() {
		// Save initial settings
		SoundManager.MusicVolume = 1f;
		SoundManager.SoundVolume = 1f;
		SoundManager.PauseSystemBackgroundMusic = false;

		// Flag OOBE complete
		PlayerPrefs.SetInt("OOBECompleted", 1);
		PlayerPrefs.Save();

		DestroyObject(this);
		yield return null;
	}
}
