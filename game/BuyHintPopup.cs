/*
 * Runs a singleton modal popup with a title, three body lines and a row of buttons drawn from the
 * buttons array. A static ShowMessageBox call fills the texts, lays out the buttons for a preset,
 * stores a completion callback and sets IsOpen. The per-frame update sees the IsOpen change and
 * shows the panels, holding input back for a short delay. A button click or a late background
 * click maps the button to a result, closes the popup and passes the result to the stored callback
 * once. A separate region handles purchase buttons and polls video-ad state to credit a reward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BradaVik.Ad;

[ExecuteInEditMode]
public class BuyHintPopup : CFHSingleton<BuyHintPopup> {
	public Transform fullBackground;
	public Transform background;
	public Transform content;
	public TextMesh title;
	public TextMesh body;
	public TextMesh body2;
	public TextMesh body3;
	public GUIButton[] buttons;
	public CFHMessageBoxResult result;
	/// <summary>
	/// _isOpen is the last IsOpen value acted on; callers set IsOpen, and the difference between
	/// the two triggers OnIsOpenChanged.
	/// </summary>
	private bool _isOpen;
	public bool IsOpen;
	/// <summary>
	/// Seconds after opening before buttons take clicks; it also gates background clicks through
	/// visibleTimeDelta.
	/// </summary>
	public float delayEnableInput = 0.5f;

	private List<GUIButton> visibleButtons = new List<GUIButton>();
	/// <summary>
	/// Time since the popup opened; float.MinValue while closed, so the background-click check
	/// cannot pass then.
	/// </summary>
	private float visibleTimeDelta = 0;
	private CFHMessageBoxButtons currentButtonsSetting;
	private Action<GUIButton, CFHMessageBoxResult> _currentCompletedCallback;

	//video ad
	private bool _iapButtonClickedOnce;
	private bool isWatchAddButtonClicked;
	/// <summary>
	/// Static, so the failed-ad counter and its one-minute window are shared by all instances for
	/// the life of the process.
	/// </summary>
	private static DateTime lastFailedVideoAd = DateTime.MinValue;
	private static int failedVideoAdAttemptCount = 0;

	protected override void OnStartOverride() {
		base.OnStartOverride();
		
		for(int i = 0; i < buttons.Length; i ++) {
			var btn = buttons[i];
			if(btn != null) {
				// Routes every button click to OnMessageBoxButtonClicked by name, replacing any
				// commands set in the editor.
				btn.OnClickedCommands = new List<string>() {"OnMessageBoxButtonClicked"};
			}
		}
	}

	protected override void OnUpdateOverride(){
		base.OnUpdateOverride();
		visibleTimeDelta += Time.deltaTime;

		if(IsOpen != _isOpen){
			// The assignment copies IsOpen into _isOpen before the handler runs, so each toggle
			// fires the handler once.
			OnIsOpenChanged(_isOpen = IsOpen);
		} 
	}

	protected virtual void OnIsOpenChanged(bool newValue){
		_isOpen = newValue;
		
		if(newValue){
			visibleTimeDelta = 0;
			result = CFHMessageBoxResult.None;
			fullBackground.gameObject.SetActive(true);
			background.gameObject.SetActive(true);
			content.gameObject.SetActive(true);
			
			// Colliders of all buttons are switched off, but EnableButtons switches on only the
			// visible ones, so hidden buttons stay inert.
			if(delayEnableInput > 0) {
				for(int i = 0; i < buttons.Length; i ++) {
					buttons[i].collider2D.enabled = false;
				}

				StartCoroutine(DelayEnableButtons(delayEnableInput));
			} else {
				EnableButtons();
			}
		} else{
			visibleTimeDelta = float.MinValue;
			fullBackground.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
			content.gameObject.SetActive(false);
		}
	}
	
	private IEnumerator DelayEnableButtons(float delay) {
		yield return new WaitForSeconds(delay);
		EnableButtons();
	}

	private void EnableButtons() {
		foreach(var btn in visibleButtons) {
			btn.collider2D.enabled = true;
		}
	}

	private void SetButtons(string[] buttonTexts){
		foreach(var btn in buttons){
			btn.gameObject.SetActive(false);
		} 
		visibleButtons = new List<GUIButton>();

		var btnIntDist = 2f;
		// Centres the row on zero with 2 units between buttons: one button sits at 0, two at -1
		// and 1, three at -2, 0 and 2.
		var btnStartIndent = -0.5f * btnIntDist * (buttonTexts.Length - 1);
		for(int i = 0; i < buttonTexts.Length; i ++){
			// buttonTexts may not be longer than the buttons array, or the index runs past its
			// end.
			visibleButtons.Add(buttons[i]);
			buttons[i].gameObject.SetActive(true);
			buttons[i].transform.FindChild("Text").GetComponent<TextMesh>().text = buttonTexts[i];
			// The index becomes the button value, which OnMessageBoxButtonClicked turns into a
			// result.
			buttons[i].value = i;
			buttons[i].transform.localPosition = new Vector3(
				btnStartIndent, 
				buttons[i].transform.localPosition.y, 
				buttons[i].transform.localPosition.z
			);
			btnStartIndent += btnIntDist; 
		} 
	}

	private void OnMessageBoxButtonClicked(GUIButton button){
		// In the two-button presets index 0 is the affirmative choice; Custom casts the stored
		// value straight to a result.
		switch(currentButtonsSetting){
		case CFHMessageBoxButtons.YesNo:
			result = ((int)button.value == 0)? CFHMessageBoxResult.Yes : CFHMessageBoxResult.No; 
			break;
		case CFHMessageBoxButtons.OkCancel:
			result = ((int)button.value == 0)? CFHMessageBoxResult.Ok : CFHMessageBoxResult.Cancel;
			break;
		case CFHMessageBoxButtons.Ok:
			result = CFHMessageBoxResult.Ok;
			break;
		case CFHMessageBoxButtons.Close:
			result = CFHMessageBoxResult.Cancel;
			break;
		case CFHMessageBoxButtons.Custom:
			result = (CFHMessageBoxResult)(int)button.value;
			break;
		}
		IsOpen = false;
		OnCompleted(button, result);
	}

	private void OnFullBackgroundClicked(GUIButton button) {
		// Background clicks count only after the input delay has passed, and then act as Cancel.
		if(visibleTimeDelta > delayEnableInput) {
			result = CFHMessageBoxResult.Cancel;
			IsOpen = false;
			OnCompleted(button, result);
		}
	}

	private void OnCompleted(GUIButton button, CFHMessageBoxResult result){
		// The callback is cleared before it runs, so a repeated completion finds nothing to call.
		var completed = _currentCompletedCallback;
		_currentCompletedCallback = null;
		if(completed != null){
			completed(button, result);
		} 
		IsOpen = false;
	}

	public static void ShowMessageBox(string title, string line1, string line2, string line3, Action<GUIButton, CFHMessageBoxResult> completed) {
		ShowMessageBox(title, line1, line2, line3, CFHMessageBoxButtons.OkCancel, completed);
	}

	/// <summary>
	/// With no shared instance only a warning is logged. Custom has no case here, so the previous
	/// button layout and texts are kept.
	/// </summary>
	public static void ShowMessageBox(string title, string line1, string line2, string line3, CFHMessageBoxButtons buttons, Action<GUIButton, CFHMessageBoxResult> completed){
		SoundManager.PlaySoundFx(null, "MessageBoxOpen");
		if(SharedInstance != null){
			SharedInstance.currentButtonsSetting = buttons;
			switch(buttons){
			case CFHMessageBoxButtons.OkCancel:
				SharedInstance.SetButtons(new string[]{"Ok", "Cancel"});
				break;
			case CFHMessageBoxButtons.YesNo:
				SharedInstance.SetButtons(new string[]{"Yes", "No"});
				break;
			case CFHMessageBoxButtons.Ok:
				SharedInstance.SetButtons(new string[]{"Ok"});
				break;
			case CFHMessageBoxButtons.Close:
				SharedInstance.SetButtons(new string[]{"Close"});
				break;
			}
			SharedInstance.title.text = title;
			SharedInstance.body.text = line1;
			SharedInstance.body2.text = line2;
			SharedInstance.body3.text = line3;
			SharedInstance.IsOpen = true; 
			SharedInstance._currentCompletedCallback = completed;
		} else {
			Debug.LogWarning("Can't show MessageBox until add MessageBoxManager in the scene.");
		}
	}

#region buy function
 	/// <summary>
 	/// The product id "watchad" closes the popup and shows a no-ad notice without calling
 	/// OnCompleted; any other id starts a purchase and completes as Cancel through the first
 	/// button.
 	/// </summary>
 	private void IAPButtonClicked(GUIButton button) {
 		var iapButton = button.GetComponent<IAPButton>();
 		if(iapButton != null) {
 			if(iapButton.productId == "watchad") {
 				//watch advertisement
 				IsOpen = false;
 				MessageBoxManager.ShowMessageBox("No ad available.", "Sorry, video ad is not available at the moment.", string.Empty, string.Empty, CFHMessageBoxButtons.Close, null);
 			} else {
	 			IAPManager.SharedInstance.Purchase(iapButton.productId);
 				IsOpen = false;
 				OnCompleted(buttons[0], CFHMessageBoxResult.Cancel);
	 		}
 		}
 	}

 	/// <summary>
 	/// Shows a progress indicator and polls the ad state every 0.2 seconds until the ad has played
 	/// and the state is back to not-ready, the ad fails, 10 seconds pass without a play, or timeOut
 	/// is passed.
 	/// </summary>
 	private IEnumerator VideoAdHandler(float timeOut, GameObject button, string incentiveName, string incentiveDisplayString, int incentiveAmount) {
		ProgressIndicator.Show("Loading sponsor's video...");

		var deltaTime = 0f;
 		var isAdPlayed = false;
		var done = false;
		var loopDuration = 0.2f;

		while(!done) {
			yield return new WaitForSeconds(loopDuration);

			switch(BradaVik.Ad.AdManager.VideoAdvertisingState) {
				case AdvertisingState.AD_NOTREADY:
					if(isAdPlayed) {
						done = true;
					}
					break;
				case AdvertisingState.AD_FAILED:
					done = true;
					// A failure reported after a successful play still counts as not played.
					isAdPlayed = false;
					break;
				case AdvertisingState.AD_SUCCESS:
				case AdvertisingState.AD_COMPLETED:
					isAdPlayed = true;
					break;
				case AdvertisingState.AD_READY:
					break;
			}

			deltaTime += loopDuration;

			// deltaTime adds the nominal 0.2 per step, not measured time; without a play the loop
			// stops once it passes 10, after a play only once it passes timeOut.
			if(deltaTime > 10 && !isAdPlayed) {
				done = true;
			} else if(deltaTime > timeOut) {
				done = true;
			}
		}

		ProgressIndicator.Hide();

		if(isAdPlayed) {
			Unibiller.CreditBalance(incentiveName, incentiveAmount);
			MessageBoxManager.ShowMessageBox("Congratulations!", string.Format("You've just earned {0} {1}.", incentiveAmount, incentiveDisplayString), "Thanks and enjoy!", string.Empty, CFHMessageBoxButtons.Close, null);
		} else {
			try {
				var nowTime = DateTime.UtcNow;

				// Failures less than a minute apart count once; the tenth counted failure resets
				// the counter and window and credits twice the incentive.
				if(nowTime > lastFailedVideoAd.AddMinutes(1)) {
					failedVideoAdAttemptCount ++;
					lastFailedVideoAd = nowTime;

					if(failedVideoAdAttemptCount >= 10) {
						failedVideoAdAttemptCount = 0;
						lastFailedVideoAd = DateTime.MinValue;

						//once reach 10 times, give incentive
						Unibiller.CreditBalance(incentiveName, incentiveAmount * 2);
					}
				}
			} catch(Exception) {}

			MessageBoxManager.ShowMessageBox("Oops", "Sorry, no ad available.", "Please try again later.", string.Empty, CFHMessageBoxButtons.Close, null);
		}

		// Whatever the outcome, the click flag is reset and the button fades back to full opacity.
		isWatchAddButtonClicked = false;
		iTween.FadeTo(button, 1f, 0.2f);
	}

#endregion
}
