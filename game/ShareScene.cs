/*
 * Shows the share screen for a puzzle chosen in another scene, which hands it over through static
 * fields that ShareLevel sets before loading the scene. Start passes the puzzle and message format
 * to the share panel, fades the NFC button by device support, and starts a coroutine that builds
 * the thumbnail sprite and the panel's image object. The NFC handlers swap the share panel for an
 * NFC panel while a custom level's content is sent, and every result or cancel swaps them back.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValviTix.Services;
using BradaVik;

/// <summary>
/// The scene that lets the user share a level with friends.
/// </summary>
public class ShareScene : MonoBehaviour
{
    public ShareLevelPanel sharePanel;
	public Vector2 thumbnailSize;
	public SpriteRenderer thumbnail;
	public GameObject NFCPanel;
	public GameObject NFCButton;
	public GameObject doneNFCButton;
	public GameObject cancelNFCButton;
	public float NFCCommunicationTimeout = 30f;

	#region Scriptable objects
	/// <summary>
	/// Set by callers before this scene loads; CreateThumbnail prefers a Thumbnail's texture, then
	/// raw image bytes, then the URL.
	/// </summary>
	public static ValviTix.Services.PuzzleData PuzzleData;
	public static byte[] PuzzleThumbnailData;
	public static string PuzzleThumbnailUrl;
	public static Thumbnail PuzzleThumbnail;
	public static bool shareCustomLevel;

	public static string SceneName = "Share";
	public static string messageFormat = "Hey, check out this custom level I just created at\nhttp://levels.example/level={0}";
	public static string NavigateBackTarget = string.Empty;

	/// <summary>
	/// puzzleData must be non-null when customLevel is true. A custom level with a negative shortid
	/// gets a format with no {0}, so string.Format returns it unchanged and no link is shared.
	/// </summary>
	public static void ShareLevel(ValviTix.Services.PuzzleData puzzleData, bool customLevel) {
		shareCustomLevel = customLevel;
		if (customLevel) {
			if (puzzleData.shortid >= 0) {
			messageFormat = "Hey, check out this #SkateQuest level I just created at\nhttp://levels.example/level={0}";
			} else {
				messageFormat = "Hey, check out this #SkateQuest level I just created.";
			}
		} else {
			messageFormat = "Hey, check out this cool #SkateQuest puzzle at\nhttp://levels.example/level={0}";
		}
        PuzzleData = puzzleData;
        LevelLoader.LoadLevel(SceneName);
    }
    
    #endregion
    
	#region Unity Lifecycle Methods

	void Awake() {
		SoundManager.InvalidateInstance();
		SoundManager.PlayMusicWhenReady(null, "SceneCommon", 1.0f);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		SceneManager.Initialize();

		// When NFC is unavailable the button is only faded, so OnNFCButtonClicked repeats this
		// check.
		if (BradaVik.Utility.PlatformHelper != null && BradaVik.Utility.PlatformHelper.IsNFCSupported()) {
			iTween.FadeTo(NFCButton, 1f, 1.0f);
		} else {
			iTween.FadeTo(NFCButton, 0.5f, 1.0f);
		}

		// Copied over whatever the panel holds, so the message chosen in ShareLevel is used when
		// the panel sees its new dataContext in Update.
		sharePanel.messageFormat = messageFormat;
		// With no puzzle the panel's dataContext stays null, so no message is ever built.
		if (PuzzleData == null) {
			StartCoroutine(InitFakePuzzle());
		} else {
			sharePanel.dataContext = PuzzleData;
		}
		StartCoroutine(CreateThumbnail());

		ProgressIndicator.Hide();
	}
	
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	void OnDisable()
	{
		// Stops any NFC send or receive still pending when this object is disabled.
		if (BradaVik.Utility.PlatformHelper != null) {
			BradaVik.Utility.PlatformHelper.StopSendingMessage();
			BradaVik.Utility.PlatformHelper.StopReceivingMessage();
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Cancel the back if a message box is displayed, even if it wasn't displayed
			// earlier this frame.
			if (!MessageBoxManager.HandleBackButton())
			{
				NavigateBack();
			}
		}
	} 

	IEnumerator CreateThumbnail() {
		var newThumbnail = PuzzleThumbnail;
		var tex = newThumbnail == null ? null : newThumbnail.Texture;
		Sprite s = null;

		if (tex == null) {
			if (PuzzleThumbnailData != null) {
				// LoadImage replaces these dimensions with those of the decoded image.
				tex = new Texture2D(1280, 768);
				tex.LoadImage(PuzzleThumbnailData);
			} else {
				if (!string.IsNullOrEmpty(PuzzleThumbnailUrl)) {
					string url = PuzzleThumbnailUrl;
					WWW www = new WWW(url);
					yield return www;
					if (string.IsNullOrEmpty(www.error) && www.texture != null) {
						tex = www.texture;
					}
				}
			}
		}
		if (tex != null) {
			s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, .5f));
			// Uniform scale that fits the texture's pixel size inside thumbnailSize: 1280x768 into
			// 640x480 gives min(0.5, 0.625) = 0.5.
			float maxScale = Mathf.Min(thumbnailSize.x / tex.width, thumbnailSize.y / tex.height);
			thumbnail.transform.localScale = new Vector3(maxScale, maxScale, 1);
			thumbnail.sprite = s;
		}

		// Wraps a loaded texture only when no Thumbnail came in. When there is neither a Thumbnail
		// nor a texture, the panel gets null and its Facebook click shows the image failure
		// message.
		if (newThumbnail == null && tex != null) {
			newThumbnail = new Thumbnail(tex);
		}
		sharePanel.thumbnailObject = newThumbnail;
	}

	IEnumerator InitFakePuzzle() {
		yield return null;
	}

	private void OnEmailButtonClicked(GUIButton button) {
		// With no puzzle from ShareLevel there is no level to mail, as with the panel's buttons.
		if (PuzzleData == null) return;
		string message = string.Format(messageFormat, PuzzleData.shortid);
		BradaVik.Utility.SendMail("Check out my #SkateQuest custom level I just created!", string.Empty, message);
	}
	
	private void OnNFCButtonClicked(GUIButton Button) {
		if (BradaVik.Utility.PlatformHelper == null || !BradaVik.Utility.PlatformHelper.IsNFCSupported()) {
			return;
		}
		// Hides done and cancel until a send is under way. For a level that is not custom nothing
		// is sent, and the back key closes the panel through NavigateBack.
		sharePanel.gameObject.SetActive(false);
		NFCPanel.gameObject.SetActive(true);
		doneNFCButton.SetActive(false);
		cancelNFCButton.SetActive(false);

		if (shareCustomLevel) {
			var ok = BradaVik.Utility.PlatformHelper.SendMessageViaNFC("Windows.SkateQuestMessage", PuzzleData.Content, NFCCommunicationTimeout, (result, data) => {
				switch (result) {
				case NFCComminicationResult.Success:
					MessageBoxManager.ShowMessageBox("Success", "Your friend can enjoy this custom level now.",
						string.Empty, string.Empty, CFHMessageBoxButtons.Close);
					NFCPanel.gameObject.SetActive(false);
					sharePanel.gameObject.SetActive(true);
					break;
				// On Yes the pending send is stopped and this handler runs again to start a new
				// one.
				case NFCComminicationResult.ErrorConnectionInUse:
					MessageBoxManager.ShowMessageBox("Error", "Device busy.",
						"Do you want to cancel sharing in progress?",
						string.Empty, CFHMessageBoxButtons.YesNo, (b, r) => {
							if (r == CFHMessageBoxResult.Yes) {
								BradaVik.Utility.PlatformHelper.StopSendingMessage();
								OnNFCButtonClicked(Button);
							}
						});
					NFCPanel.gameObject.SetActive(false);
					sharePanel.gameObject.SetActive(true);
					break;
				default:
					MessageBoxManager.ShowMessageBox("Unknown Error", "Please try again later.",
						string.Empty, string.Empty, CFHMessageBoxButtons.Close);
					NFCPanel.gameObject.SetActive(false);
					sharePanel.gameObject.SetActive(true);
					break;
				}
			});
			// Cancel is offered only after the send has been requested.
			cancelNFCButton.SetActive(true);
		}
	}

	private void OnDoneNFCButtonClicked(GUIButton Button) {
		if (BradaVik.Utility.PlatformHelper != null) {
			BradaVik.Utility.PlatformHelper.StopSendingMessage();
		}
		NFCPanel.SetActive(false);
		sharePanel.gameObject.SetActive(true);
	}
	
	private void OnCancelNFCButtonClicked(GUIButton button) {
		if (BradaVik.Utility.PlatformHelper != null) {
			BradaVik.Utility.PlatformHelper.StopSendingMessage();
		}
		NFCPanel.SetActive(false);
		sharePanel.gameObject.SetActive(true);
	}

	private void NavigateBack() {
		// Back closes an open NFC panel, stopping its send, before it ever leaves the scene; an
		// empty NavigateBackTarget goes to the main menu.
		if (NFCPanel.activeSelf) {
			OnCancelNFCButtonClicked(null);
		} else if (!string.IsNullOrEmpty(NavigateBackTarget)) {
			LevelLoader.LoadLevel(NavigateBackTarget);
		} else {
			LevelLoader.LoadLevel("MainMenu");
		}
	}

    #endregion
}
