/*
 * A GUIButton that, when its commands are raised, logs an analytics design event and opens a store
 * page for appId, built from a pattern chosen by storeType.
 */
using UnityEngine;

public class DownloadGameButton : GUIButton {
	public string appId;
	public StoreType storeType;
	public enum StoreType {
		WindowsPhone = 0,
		WindowsStore = 1,
		AppleAppStore = 2,
		GooglePlayStore = 3, 
		AmazonAppStore = 4, 
		BlackBerryStore = 5, 
		NokiaXStore = 6,
	}

	protected override void OnRaiseCommands() {
		// Store types without a case keep this pattern, so appId itself is opened as the address.
		string linkPattern = "{0}";
		switch (storeType) { 
			case StoreType.WindowsPhone: linkPattern = "http://www.windowsphone.com/s?appid={0}"; break;
			case StoreType.WindowsStore: linkPattern = "http://apps.microsoft.com/windows/app/{0}"; break;
			case StoreType.GooglePlayStore: linkPattern = "https://play.google.com/store/apps/details?id={0}"; break;
		}

		GA.API.Design.NewEvent(name + "-downloadapplink-" + appId);

		string url = string.Format(linkPattern, appId);
		Application.OpenURL(url);
	}
}
