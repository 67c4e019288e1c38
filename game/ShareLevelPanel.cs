/*
 * Fills a share panel for one puzzle and handles its social buttons. Update compares the public
 * dataContext with a cached reference. On a change it formats the share message with the puzzle's
 * shortid and puts it into the text box and both buttons' link fields. When the context is null it
 * clears the text and disables both buttons instead. The Facebook click posts the text with the
 * thumbnail's JPEG data.
 */
using UnityEngine;
using UnityEngine.UI;
using BradaVik;

public class ShareLevelPanel : MonoBehaviour {
	public Thumbnail thumbnailObject;
	public Transform thumbnail;
	public InputField textBox;
	public FacebookButton facebookButton;
	public TwitterButton twitterButton;

	public ValviTix.Services.PuzzleData dataContext;
	private ValviTix.Services.PuzzleData _dc;

	public string messageFormat;
	public string highLightColor = "orange";

	void Start () {
		// A format that is already set, for example by the share scene in its Start, is kept; the
		// default applies only when it is empty.
		if (string.IsNullOrEmpty(messageFormat)) {
			messageFormat = "Hey, check out this custom level I just created at\nhttp://levels.example/level={0}";
		}

		// The Facebook button is faded, not disabled, when there is no connection; the click
		// handler reports the missing connection.
		if (!BradaVik.Utility.Social.IsFacebookConnected) {
			iTween.FadeTo(facebookButton.gameObject, 0.5f, 0.5f);
		}
	}

	void Update () {
		if (_dc != dataContext) {
			OnDataContextChanged(_dc, dataContext);
		}
	}

	void OnDataContextChanged (ValviTix.Services.PuzzleData oldData, ValviTix.Services.PuzzleData newData)
	{
		_dc = newData;
		if (_dc != null) {
			string message = string.Format(messageFormat, _dc.shortid);
			string link = string.Format("http://levels.example/level={0}", ShareScene.PuzzleData.shortid);
			textBox.text = message;
			facebookButton.enabled = true;

			twitterButton.link = link;
			twitterButton.statusText = message;

			facebookButton.linkName = "Skate Quest Puzzle Game";
			facebookButton.link = link;
			facebookButton.linkDescription = message;
		} else {
			textBox.text = string.Empty;
			facebookButton.enabled = twitterButton.enabled = false;
		}
	}

	void OnFacebookButtonClicked(GUIButton button) {
		if (BradaVik.Utility.Social.IsFacebookConnected) {
			if (thumbnailObject != null) {
				// Hidden again by the post's completion callback.
				ProgressIndicator.Show("Sharing ...");

				BradaVik.Utility.Social.PostFacebookFeed(
					textBox.text,
					"Check out this Skate Quest level!",
					string.Empty,
					"http://download.example/skatequest",
					"image/jpeg",
					"SkateQuestScreenshot.jpg", thumbnailObject.GetEncodedJpegData(),
					(o) => ProgressIndicator.Hide());
			} else {
				MessageBoxManager.ShowMessageBox("Cannot share to Facebook", "Failed to create image for sharing.",
					string.Empty, string.Empty, CFHMessageBoxButtons.Close);
			}
		} else {
			MessageBoxManager.ShowMessageBox("Cannot share to Facebook", "You're not connected to Facebook.",
				string.Empty, string.Empty, CFHMessageBoxButtons.Close);
		}
	}
	
	void OnTwitterButtonClicked(GUIButton button) {
		MessageBoxManager.ShowMessageBox("Cannot share to Twitter", "You're not connected to Twitter.",
			string.Empty, string.Empty, CFHMessageBoxButtons.Close);
	}
}
