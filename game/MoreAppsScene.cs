using System.Collections.Generic;
using UnityEngine;

public class MoreAppsScene : SceneBase {
	private List<AppInfo> AppInfos = new List<AppInfo>();
	public GameObject mainPanel;
	public GameObject panelPrefab;

	protected override void OnAwakeOverride () {
		base.OnAwakeOverride ();

		SoundManager.InvalidateInstance();
		SoundManager.PlayMusicWhenReady(null, "SceneCommon", 1.0f);

		AppInfos = new List<AppInfo>() {
			new AppInfo("SpellItIcon300x300", "Spell It", 
				"Spell it is a fun and challenging crossword\n" +
				"game that you can play anywhere and anytime,\n" +
				"with family, friends, or even random\n" +
				"opponents online.", "SPELL_IT_WP8_APP_ID", "SPELL_IT_WIN8_APP_ID", string.Empty, string.Empty),
			new AppInfo("KnoxsRoomIcon300x300", "Knox's Room", 
				"Fun physics puzzle game that will keeps you\n" +
				"occupied for hours.", "KNOXS_ROOM_WP8_APP_ID", "KNOXS_ROOM_WIN8_APP_ID", "KNOXS_ROOM_ANDROID_APP_ID", string.Empty),
			new AppInfo("BingoIcon300x300", "Bingo", "The best classic BINGO on Windows Phone.", "BINGO_WP8_APP_ID", string.Empty, string.Empty, string.Empty),
			new AppInfo("BandInHand300x300", "Band In Hand", 
				"Digital music instruments on your mobile\n" +
				"device.\n\n" +
				"Enjoy music anywhere and anytime you want.", "BAND_IN_HAND_WP8_APP_ID", string.Empty, string.Empty, string.Empty),
			new AppInfo("FiiiishIcon300x300", "Fiiiish", "Raise your very own zombie penguin.", "FIIIISH_WP8_APP_ID", string.Empty, string.Empty, string.Empty),
			new AppInfo("TapTheBirdsIcon300x300", "Tap The Birds 2", 
				"Can you help red birds protect their tree by\n" +
				"chasing the blue ones away?", "TAP_THE_BIRDS_WP8_APP_ID", "TAP_THE_BIRDS_WIN8_APP_ID", "TAP_THE_BIRDS_ANDROID_APP_ID", string.Empty),
			new AppInfo("PokerPuzzleIcon300x300", "Poker Puzzle", 
				"Love card game? Love puzzle?\n" +
				"try Poker Puzzle! (no gambling related)", "POKER_PUZZLE_WP8_APP_ID", "POKER_PUZZLE_WIN8_APP_ID", string.Empty, string.Empty),
			new AppInfo("2048FriendsIcon300x300", "2048 Friends", 
				"Play popular 2048 games online!\n" +
				"Play with friends or random players.", "FRIENDS_2048_WP8_APP_ID", string.Empty, "FRIENDS_2048_ANDROID_APP_ID", string.Empty)
		};

		foreach (AppInfo info in AppInfos) {
			RuntimePlatform platform = Application.platform;
			#if UNITY_EDITOR
			platform = RuntimePlatform.Android;
			#endif
			switch(platform) {
			case RuntimePlatform.WP8Player:
			case RuntimePlatform.WSAPlayerARM:
			case RuntimePlatform.WSAPlayerX64:
			case RuntimePlatform.WSAPlayerX86:
				if (!string.IsNullOrEmpty(info.Win8AppId) || !string.IsNullOrEmpty(info.WP8AppId)) {
					AddPanel(info);
				}
				break;
			case RuntimePlatform.Android:
			case RuntimePlatform.BlackBerryPlayer:
			case RuntimePlatform.SamsungTVPlayer:
				if (!string.IsNullOrEmpty(info.AndroidAppId)) {
					AddPanel(info);
				}
				break;
			case RuntimePlatform.IPhonePlayer:
				if (!string.IsNullOrEmpty(info.iOSAppId)) {
					AddPanel(info);
				}
				break;
			case RuntimePlatform.PS3:
				break;
			case RuntimePlatform.XBOX360:
				break;
			}
		}
	}

	private void AddPanel(AppInfo info) {
		GameObject panel = Instantiate(panelPrefab, Vector3.zero, Quaternion.identity) as GameObject;

		MoreGamesPanel comp = panel.GetComponent<MoreGamesPanel>();
		comp.SetData(info);
		comp.transform.parent = mainPanel.transform;
		comp.transform.localPosition = new Vector3(20, 0, 0);

		mainPanel.GetComponent<SwipePanel>().items.Add(comp.transform);
	}
}
