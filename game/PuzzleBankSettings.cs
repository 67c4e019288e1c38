/*
 * Keeps the first PuzzleBankSettings alive across scene loads and strips later copies, warning
 * when a copy carries a different ApplicationId.
 */
using UnityEngine;

public class PuzzleBankSettings : MonoBehaviour 
{
	public string ApplicationSecret = string.Empty;
	public string ApplicationId = string.Empty;

	/// <summary>
	/// These statics stay set for the whole run, so a new scene's copy is compared with the first
	/// one.
	/// </summary>
	private static bool created = false;
	private static string _firstAppId = string.Empty;

	void Awake() 
	{
		if (!created) 
		{
			created = true;
			
			_firstAppId = this.ApplicationId;
			DontDestroyOnLoad(this.gameObject);
		} 
		else 
		{
			if (_firstAppId != this.ApplicationId)
			{
				Debug.LogWarning(string.Format("PuzzleBankSettings already exists (AppId:{0}), destroying this instance (AppId:{1})", _firstAppId, this.ApplicationId));
			}

			// Removes only this component; its GameObject stays in the scene.
			DestroyImmediate(this);
		}
	}
}
