using UnityEngine;
using System.Collections.Generic;

public class MoreGamesPanel : MonoBehaviour {
    public ShadowedText titleText;
	public ShadowedText descriptionText;
	public SpriteRenderer iconSprite;
	public GameObject buttonsPanel;

	public void SetData(AppInfo info) {
		titleText.Text = info.Name;
		descriptionText.Text = info.Description;

		var comp = GetComponentInChildren<AppIconLoader>();
		if (comp != null) {
			comp.LoadAppIcon("AppIcons/" + info.IconName, true);
		}

		List<Transform> buttons = new List<Transform>();

		RuntimePlatform platform = Application.platform;
		#if UNITY_EDITOR
		platform = RuntimePlatform.Android;
		#endif
		switch(platform) {
		case RuntimePlatform.WP8Player:
		case RuntimePlatform.WSAPlayerARM:
		case RuntimePlatform.WSAPlayerX64:
		case RuntimePlatform.WSAPlayerX86:
			if (!string.IsNullOrEmpty(info.Win8AppId)) {
				GameObject go = Instantiate(Resources.Load("WindowsStoreAppButton")) as GameObject;
				DownloadGameButton btn = go.GetComponentInChildren<DownloadGameButton>();
				btn.appId = info.Win8AppId;
				go.transform.parent = buttonsPanel.transform;
				go.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				buttons.Add(go.transform);
			}
			if (!string.IsNullOrEmpty(info.WP8AppId)) {
				GameObject go = Instantiate(Resources.Load("WindowsPhoneAppButton")) as GameObject;
				DownloadGameButton btn = go.GetComponentInChildren<DownloadGameButton>();
				btn.appId = info.WP8AppId;
				go.transform.parent = buttonsPanel.transform;
				go.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				buttons.Add(go.transform);
			}
			break;
		case RuntimePlatform.Android:
		case RuntimePlatform.BlackBerryPlayer:
		case RuntimePlatform.SamsungTVPlayer:
			if (!string.IsNullOrEmpty(info.AndroidAppId)) {
				GameObject go = Instantiate(Resources.Load("GooglePlayAppButton")) as GameObject;
				DownloadGameButton btn = go.GetComponentInChildren<DownloadGameButton>();
				btn.appId = info.AndroidAppId;
				go.transform.parent = buttonsPanel.transform;
				go.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				buttons.Add(go.transform);
			}
			break;
		case RuntimePlatform.IPhonePlayer:
			if (!string.IsNullOrEmpty(info.iOSAppId)) {
				GameObject go = Instantiate(Resources.Load("IOSAppButton")) as GameObject;
				DownloadGameButton btn = go.GetComponentInChildren<DownloadGameButton>();
				btn.appId = info.iOSAppId;
				go.transform.parent = buttonsPanel.transform;
				go.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
				buttons.Add(go.transform);
			}
			break;
		}

		if (buttons.Count > 0) {
			float btnWidth = 2.75f;
			Vector3 localPos = new Vector3(0, -0.5f, 0);
			localPos.x = -(buttons.Count - 1) * btnWidth * 0.5f;
			for (var i = 0; i < buttons.Count; i++) {
				buttons[i].transform.localPosition = localPos;
				localPos.x += btnWidth;
			}
		}
	}
}
