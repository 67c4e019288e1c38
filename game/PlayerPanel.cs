/*
 * Handles player identity at startup and afterwards. Once the puzzle bank is ready, Update runs a
 * one-time setup. If there is no local player, a coroutine fetches the players registered to this
 * device and saves the first one locally. The known player is then either greeted with a welcome
 * bubble and checked in online, or shown the profile pane through external callbacks. An IMGUI
 * account form, a name-submission path with an animated status line, and welcome-bubble slide or
 * fade animations share fields such as the bubble positions, the static show-once flag and the
 * progress-text state.
 */
using UnityEngine;
using System.Collections;
using ValviTix.Services;
using System.Collections.Generic;

public class PlayerPanel : MonoBehaviour {

  public PlayerWelcomeBubbblePosition BubblePosition;
  public FollowCamera playerWelcomeBubble;
  public TextMesh playerWelcomeText;
  public Transform oobePanel;
  public GUITextBox playerNameTextBox;
  public GUITextBox passcodeTextBox;
  public TextMesh nameSubmissionStatusText;
  /// <summary>
  /// Static, so every PlayerPanel shares one flag for the whole run. Once a greeting has shown,
  /// later ShowWelcomeBubble calls do nothing until something resets it.
  /// </summary>
  private static bool ShowWelcomeBubbleOnce = false;

  private float bubbleAnimationDuration = 0.5f;
  private float bubbleVisibilityDuration = 3f;

  private Vector2 showPosition;
  private Vector2 hidePosition;

  /// <summary>
  /// HIDE and SHOW profile pane don't actually show or hide anything, these code here asks for external source (like a GUI class)
  /// to hide or show profile panels.
  /// </summary>
  public System.Action ShowCustomProfilePane = null;
  public System.Action HideCustomProfilePane = null;
  public System.Action<string, string> AccountInfoUpdated = null;
  public bool userProfileEntryFormVisible = false;
  public GameObject NonGUIInputBlocker = null;

  /// <summary>
  /// Set from the AddPlayer callback and consumed in Update, so the online check-in happens on a
  /// later frame after registration succeeds.
  /// </summary>
  private bool checkInOnlineNeeded = false;

  private bool initialized = false;

  public float titleHeight = 30f;
  public float titleSpacing;
  public float labelHeight = 30f;
  public float labelSpacing;
  public float textboxSpacing;
  public GUISkin customSkinTitle;
  public GUISkin customSkin1;

  public string tempPlayerName;
  public string tempPassword;
  private bool skinCreated = false;
  public bool passwordChanged = false;
  public float guiScale = 1.5f;
  private float yGUINudgeOffset = 0;

  void Awake() {
    UpdateBubblePosition();
  }

  void Start() {
    UpdateBubblePosition();
  }

  void Update() {
    // Nothing runs until the puzzle bank reports ready, because both setup paths below call into
    // it.
    if (!PuzzleBank.SharedInstance.IsReady) {
      return;
    }

    // Runs once per component. If the device lookup fails, the flag stays set and this block does
    // not retry.
    if (!initialized) {
      initialized = true;
      CFHPlayer player = CFHPlayer.SharedInstance;
      if (player == null) {
        TryRetrieveRegisteredPlayersForThisDevice();
      }
      else {
        InitKnownPlayerInfo(player);  
      }
    }    

    if (checkInOnlineNeeded && CFHPlayer.SharedInstance != null) {
      checkInOnlineNeeded = false;
      CheckInOnline(CFHPlayer.SharedInstance);
    }

    // Keeps the blocker object active exactly while the IMGUI account form is shown.
    if (NonGUIInputBlocker != null) {
      if(userProfileEntryFormVisible)
        NonGUIInputBlocker.SetActive(true);
      else
        NonGUIInputBlocker.SetActive(false);        
    }
  }

  private void InitCustomSkin() {
    if(skinCreated) 
      return;
    skinCreated = true;

  }


  void OnGUI() {
    if(!userProfileEntryFormVisible) return;
    float startX = Screen.width / 2f;
    float startY = Screen.height / 2f;
    // At the default guiScale of 1.5, the form is 0.9 of the screen width, and xPosition centres
    // it with 0.05 of the width on each side.
    float width = (Screen.width * 3f / 5f) * guiScale;
    float height = (Screen.height * 3f / 4f) * guiScale;

    float xPosition = (Screen.width-width)/2f;
    GUI.skin = customSkinTitle;
    GUIStyle titleStyle = new GUIStyle(GUI.skin.label);
    titleStyle.fontSize = (int)(guiScale * titleStyle.fontSize);
    GUI.skin = customSkin1;
    GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
    labelStyle.fontSize = (int)(guiScale * labelStyle.fontSize);
    GUIStyle boxStyle = new GUIStyle(GUI.skin.textField);
    boxStyle.fontSize = labelStyle.fontSize;
    GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
    buttonStyle.fontSize = labelStyle.fontSize;

    // Rows stack upward from the screen's vertical centre, each labelHeight*guiScale tall (45 px
    // by default): password box at the centre, then its label, name box, name label and title
    // above. The buttons sit (30+20)*1.5 = 75 px below the centre.
    Rect passTextBox = new Rect(xPosition, startY, width, (labelHeight * guiScale));
    Rect passLabel = new Rect(xPosition, (startY-(labelHeight*guiScale)), width, (labelHeight * guiScale));
    Rect nameTextBox = new Rect(xPosition, (startY-(labelHeight*2*guiScale)), width, (labelHeight * guiScale));
    Rect nameLabel = new Rect(xPosition, (startY-(labelHeight*3*guiScale)), width, (labelHeight * guiScale));
    Rect infoLabel = new Rect(xPosition, (startY-(labelHeight*3*guiScale) - (titleHeight*guiScale)), width, (titleHeight * guiScale));
    Rect okButton = new Rect(xPosition, (startY + ((labelHeight+20)*guiScale)), 150*guiScale, (labelHeight * guiScale));
    Rect cancelButton = new Rect(xPosition + (160*guiScale), (startY + ((labelHeight+20)*guiScale)), 150*guiScale, (labelHeight * guiScale));

    if(userProfileEntryFormVisible) {
                GUI.skin = customSkinTitle;
                GUI.Label(infoLabel, "Account information", titleStyle);

                GUI.skin = customSkin1;
          GUI.Label(nameLabel, "Gamer tag", labelStyle);
          GUI.SetNextControlName("GamerTagBox");
          tempPlayerName = GUI.TextField(nameTextBox, tempPlayerName, boxStyle);
	        // Caps the gamer tag at 30 characters each frame, so typing past the limit is cut back
	        // immediately.
	        if(tempPlayerName.Length > 30) {
	        	tempPlayerName = tempPlayerName.Substring(0, 30);
	        }
	      
          GUI.Label(passLabel, "Password", labelStyle);
          GUI.SetNextControlName("PasswordBox");
          tempPassword = GUI.PasswordField(passTextBox, tempPassword, '*', boxStyle);

          // Ok closes the form and hands the typed name and password to AccountInfoUpdated. Cancel
          // only closes it and keeps the typed values in the temp fields.
          if (GUI.Button(okButton, new GUIContent("Ok"), buttonStyle)
          ) {
            userProfileEntryFormVisible = false;
            if(AccountInfoUpdated != null)
              AccountInfoUpdated(tempPlayerName, tempPassword);
          }
          if (GUI.Button(cancelButton, new GUIContent("Cancel"), buttonStyle)
          ) {
            userProfileEntryFormVisible = false;
          }
            
       string controlName = GUI.GetNameOfFocusedControl();

        switch (controlName)
		{
			case "GamerTagBox":
			yGUINudgeOffset = -120;
				break;
			
			case "PasswordBox":
			yGUINudgeOffset = -120;
				break;
			
			default:
			yGUINudgeOffset = 0;
				break;
		}
	}
    
  }

  /// <summary>
  /// A null player is replaced by a newly created, saved one, so the device-lookup path with zero
  /// results still ends with a local player.
  /// </summary>
  void InitKnownPlayerInfo(CFHPlayer player) {
      if (player == null) {
        player = CFHPlayer.CreateNewPlayer();
        player.Save();
      }

      playerNameTextBox.defaultText = playerNameTextBox.Text = player.gamertag;
      passcodeTextBox.defaultText = passcodeTextBox.Text = player.Password;
      tempPlayerName = player.gamertag;
      tempPassword = player.Password;

      // The player's fields may be null. Empty strings keep OnGUI's Length check and text fields
      // working on a string.
      if (tempPlayerName == null) {
		tempPlayerName = string.Empty;
	}
	if (tempPassword == null) {
		tempPassword = string.Empty;
	}

      // Players not yet registered online are asked for details through the profile pane.
      // Registered ones are greeted and checked in.
      if (!player.IsRegisteredOnline()) {
        ShowProfilePane();
      }
      else {
        HideProfilePane();

        //Enable self introduction stuff at the world level
        playerWelcomeText.text = string.Format("Hi {0}!", player.gamertag);
        ShowWelcomeBubble();

        CheckInOnline(player);
      }

  }

  private void ShowProfilePane() {
    if(ShowCustomProfilePane != null)
      ShowCustomProfilePane();
}

  private void HideProfilePane() {
    if(HideCustomProfilePane != null)
      HideCustomProfilePane();
  }

  void TryRetrieveRegisteredPlayersForThisDevice() {
    playerWelcomeText.text = "Loading player information...";
    ShowWelcomeBubble();
    // The loading note is not the once-a-run greeting, which may still follow.
    ShowWelcomeBubbleOnce = false;

    StartCoroutine(RetrievedRegisteredPlayerInfoCoRo());
  }

  /// <summary>
  /// Reports the player as active to the puzzle bank; the callback does nothing with the response.
  /// </summary>
  void CheckInOnline(CFHPlayer player) {
    PuzzleBank pb = PuzzleBank.SharedInstance;
    pb.UpdatePlayerLastActive(player, (ServiceResponse<PlayerDevice> result) => {
      return;
    });
  }

  /// <summary>
  /// Bridges the callback-based device lookup into a coroutine. The callback fills locals, and the
  /// loop polls them every 0.5 s until the call answers.
  /// </summary>
  IEnumerator RetrievedRegisteredPlayerInfoCoRo() {
    PuzzleBank pb = PuzzleBank.SharedInstance;

    bool namesRetrieved = false;
    bool errorOccured = false;
    List<PlayerDevice> registeredUsers = new List<PlayerDevice>();
    pb.GetDeviceRegisteredUsers((ServiceResponse<List<PlayerDevice>> result) => {
      if (result.Status == ServiceResponseStatus.Success) {
        if (result.Data != null && result.Data.Count > 0) {
          registeredUsers.AddRange(result.Data);
        }
      }
      else {
        errorOccured = true;
      }

      namesRetrieved = true;
      return;
    });

    while (namesRetrieved == false) {
      yield return new WaitForSeconds(0.5f);
    }

    // On error nothing further happens: no player is set up and the profile pane is not shown.
    if (!errorOccured) {
      if (registeredUsers.Count == 0) {
        InitKnownPlayerInfo(null);
      }
      else {
        // Only the first registered player is used. Its id, tag and last check-in date are copied
        // into the shared local player, which is saved before normal setup runs.
        PlayerDevice firstPlayer = registeredUsers[0];
        //Read online names
        CFHPlayer player = new CFHPlayer();
        player.Id = firstPlayer.playerid;
        player.gamertag = firstPlayer.gamertag;
        player.LastActiveDate = firstPlayer.lastcheckindate;

        //Copy us to local for future use
        if (CFHPlayer.SharedInstance == null) {
          CFHPlayer.CreateNewPlayer();
        }

        CFHPlayer.SharedInstance.CopyDataFrom(player);
        CFHPlayer.SharedInstance.Save();

        InitKnownPlayerInfo(CFHPlayer.SharedInstance);
      }
    }

    yield return null;
  }

  /// <summary>
  /// Sets where the bubble slides to and from for the chosen placement, and docks it to match.
  /// </summary>
  private void UpdateBubblePosition() {
    switch (BubblePosition) {
    case PlayerWelcomeBubbblePosition.Top:
      showPosition = new Vector2(0.5f, 1f);
      hidePosition = new Vector2(0.5f, -0.1f);
      playerWelcomeBubble.dock = ScreenDocking.TopCenter;
      break;
    case PlayerWelcomeBubbblePosition.Center:
      showPosition = new Vector2(0.5f, 0.5f);
      // Show and hide positions are equal here, so a centred bubble is faded by ShowWelcomeBubble
      // instead of slid.
      hidePosition = new Vector2(0.5f, 0.5f);
      playerWelcomeBubble.dock = ScreenDocking.MiddleCenter;
      break;
    case PlayerWelcomeBubbblePosition.Bottom:
      showPosition = new Vector2(0.5f, 0f);
      hidePosition = new Vector2(0.5f, 1.1f);
      playerWelcomeBubble.dock = ScreenDocking.BottomCenter;
      break;
    }
  }

  public void HideWelcomeBubble() {
    if (playerWelcomeBubble != null) {
      playerWelcomeBubble.AnimateOrigin(playerWelcomeBubble.dockOrigin, hidePosition, bubbleAnimationDuration);
    }
  }


  #region PLAYER WELCOME BUBBLE

  public void ShowWelcomeBubble(string text) {
    playerWelcomeText.text = text;
    ShowWelcomeBubble();
  }

  public void ShowWelcomeBubble(string text, bool forceShow) {
    if(forceShow) 
      ShowWelcomeBubbleOnce = false;
    playerWelcomeText.text = text;
    ShowWelcomeBubble();
  }

  /// <summary>
  /// Called in player intro, it checks if ShowWelcomeBubbleOnce variable is set to true.
  /// </summary>
  public void ShowWelcomeBubble() {
    // Returns early when there is no bubble or when the shared once-flag is already set, so the
    // greeting appears at most once unless the flag is reset.
    if (playerWelcomeBubble == null || ShowWelcomeBubbleOnce) {
      return;
    }

    ShowWelcomeBubbleOnce = true;

    // A centred bubble fades in and out on its own timer. Other placements slide to showPosition
    // and rely on DelayHideBubble to slide back.
    if (playerWelcomeBubble.dock == ScreenDocking.MiddleCenter) {
      StartCoroutine(FadeInAndOutWelcomeBubble(0.5f, 1.5f, 0.3f));
    }
    else {
      playerWelcomeBubble.AnimateOrigin(playerWelcomeBubble.dockOrigin, showPosition, bubbleAnimationDuration);

      // A positive countdown means a DelayHideBubble coroutine is still running, so it is extended
      // to the full 3 s instead of starting a second one.
      if (timeBeforeHideBubble > 0) {
        timeBeforeHideBubble = bubbleVisibilityDuration;
      }
      else {
        StartCoroutine(DelayHideBubble(bubbleVisibilityDuration));
      }
    }
  }

  IEnumerator FadeInAndOutWelcomeBubble(float fadeInTime, float visibleTime, float fadeOutTime) {
    if (playerWelcomeBubble.gameObject.activeInHierarchy) {
      iTween.FadeTo(playerWelcomeBubble.gameObject, 1f, fadeInTime);
      yield return new WaitForSeconds(fadeInTime + visibleTime);
    }
    else {
      // An inactive bubble is switched on at zero scale and faded to transparent for 0.5 s, so it
      // doesn't flash before the fade-in. With the arguments used above, this path lasts 0.5 + 0.5
      // + 1.5 + 0.3 = 2.8 s.
      playerWelcomeBubble.gameObject.SetActive(true);
      playerWelcomeBubble.transform.localScale = Vector3.zero;
      iTween.FadeTo(playerWelcomeBubble.gameObject, 0f, 0.5f);
      yield return new WaitForSeconds(0.5f);
      playerWelcomeBubble.transform.localScale = Vector3.one;
      iTween.FadeTo(playerWelcomeBubble.gameObject, 1f, fadeInTime);
      yield return new WaitForSeconds(fadeInTime + visibleTime);
    }

    // Both paths end the same way: fade out, wait, then deactivate the bubble.
    iTween.FadeTo(playerWelcomeBubble.gameObject, 0f, fadeOutTime);
    yield return new WaitForSeconds(fadeOutTime);
    playerWelcomeBubble.gameObject.SetActive(false);
  }

  float timeBeforeHideBubble;
  /// <summary>
  /// Counts timeBeforeHideBubble down once per frame. Because ShowWelcomeBubble can raise the value
  /// while this loop runs, repeated greetings push the hide back.
  /// </summary>
  IEnumerator DelayHideBubble(float delayTime) {
    timeBeforeHideBubble = delayTime;

    while (true) {
      timeBeforeHideBubble -= Time.deltaTime;
      if (timeBeforeHideBubble <= 0) {
        break;
      }

      yield return new WaitForEndOfFrame();
    }

    // Slides the bubble away only if its dock origin's y still equals the show position's.
    if (playerWelcomeBubble.dockOrigin.y == showPosition.y) {
      HideWelcomeBubble();
    }
  }
  #endregion



  #region PROFILE PANEL

  public void WelcomePanelPrivacyButtonClicked() {
    Application.OpenURL("http://privacypolicy.valvitix.example");
  }

  public void WelcomePanelLaterButtonClicked() {
    HideProfilePane();
  }

  /// <summary>
  /// Clears any running status text first, then trims the name. A null, empty or whitespace-only
  /// name never reaches the server.
  /// </summary>
  public void WelcomePanelOkButtonClicked() {
    HideProgressText();

    string playerName = playerNameTextBox.Text;
    if (playerName != null) {
      playerName = playerName.Trim();
    }

    if (!string.IsNullOrEmpty(playerName)) {
      SubmitPlayerInfo(playerName, passcodeTextBox.Text);
    }
    else {
      // One entry, 5 s per entry and 1 loop: the red message stays for about 5 s, then the status
      // text hides.
      ShowProgressText(new string[] { "<color=red>Invalid name.</color>" }, 5, 1);
    }
  }

  /// <summary>
  /// Builds a fresh player from the form values and registers it with the puzzle bank. If there is
  /// no bank instance, nothing happens and no feedback is shown.
  /// </summary>
  public void SubmitPlayerInfo(string gamerTag, string passcode) {
    CFHPlayer player = new CFHPlayer();
    player.gamertag = gamerTag;
    player.Password = passcode;

    PuzzleBank pb = PuzzleBank.SharedInstance;

    if (pb != null) {
      // int.MaxValue loops keep the saving dots cycling until the AddPlayer callback calls
      // HideProgressText.
      ShowProgressText(nameSubmissionStatusStrings, 1, int.MaxValue);

      pb.AddPlayer(player, (ServiceResponse<CFHPlayer> result) => {
        HideProgressText();

        if (result.Status == ServiceResponseStatus.Success) {

          CFHPlayer registeredPlayer = result.Data;
          if (CFHPlayer.SharedInstance == null) {
            CFHPlayer.CreateNewPlayer();
          }

          CFHPlayer.SharedInstance.CopyDataFrom(registeredPlayer);
          CFHPlayer.SharedInstance.Save();

          //Enable self introduction stuff at the world level
          playerWelcomeText.text = string.Format("Welcome {0}!", gamerTag);
          ShowWelcomeBubble();

          HideProfilePane();

          // Check-in is deferred to Update, which runs it once SharedInstance is set.
          checkInOnlineNeeded = true;
        }
        else if (result.Status == ServiceResponseStatus.ErrorDuplicate) {
          // Four entries at 0.5 s with 5 loops: the red line shows for 1.5 s and is blank for 0.5
          // s, so it blinks for about 10 s.
          ShowProgressText(new string[] { "<color=red>Player name already exists.</color>", "<color=red>Player name already exists.</color>",
          "<color=red>Player name already exists.</color>", ""
          }, 0.5f, 5);
        }
        else {
          MessageBoxManager.ShowMessageBox("Oops...", "Something went wrong.", "But that's ok, you can try again later.", "Please enjoy the game...", 
            CFHMessageBoxButtons.Close,
            delegate(GUIButton b, CFHMessageBoxResult result2) {
            }
          );
        }
        
        // Plays after every outcome: success, duplicate name or other error.
        SoundManager.PlaySoundFx(null, "ButtonClicked");

      }
      );
    }
  }

  #region SUBMIT PLAYER INFO ANIMATION
  /// <summary>
  /// The orange highlight moves across the three dots and then covers all of them, one entry per
  /// second.
  /// </summary>
  private string[] nameSubmissionStatusStrings = new string[] {
    "Saving<color=orange>.</color>..",
    "Saving.<color=orange>.</color>.",
    "Saving..<color=orange>.</color>",
    "Saving<color=orange>...</color>",
  }; // strings for the animation, will cycle through these

  private float durationPerText = 1;

  private string[] progressTextList;
  private int progressTextIndex;
  private float progressTextElapsed;
  private int progressTextLoops;

  /// <summary>
  /// loops counts full passes through textList; the coroutine stops after the pass in which the
  /// count drops below zero.
  /// </summary>
  private void ShowProgressText(string[] textList,
    float durationPerText, int loops) {
    progressTextLoops = loops;
    progressTextList = textList;
    progressTextIndex = -1;
    // Starting the elapsed time at a full duration makes the first entry appear on the coroutine's
    // first frame instead of one duration later.
    progressTextElapsed = durationPerText;
    this.durationPerText = durationPerText;
    // One animation at a time: one still running from an earlier call ends here.
    StopCoroutine("ShowProgressTextCoRo");
    StartCoroutine("ShowProgressTextCoRo");
  }

  /// <summary>
  /// Call to force progress text to end before the expected time
  /// </summary>
  private void HideProgressText() {
    progressTextList = null;
  }

  private IEnumerator ShowProgressTextCoRo() {
    nameSubmissionStatusText.gameObject.SetActive(true);
    while (progressTextList != null && progressTextList.Length > 0) {
      progressTextElapsed += Time.deltaTime;

      // A while rather than an if, so a long frame can advance several entries at once and the
      // time left over carries into the next frame.
      while (progressTextElapsed > durationPerText) {
        progressTextElapsed -= durationPerText;

        progressTextIndex = (progressTextIndex + 1) % progressTextList.Length;

        // Each wrap to index 0 uses up one loop. With loops = 1, index 0 is hit at the start and
        // again after one full pass, which takes the count to -1.
        if (progressTextIndex == 0) {
          progressTextLoops -= 1;
        }

        nameSubmissionStatusText.text = progressTextList[progressTextIndex];
      }

      yield return new WaitForEndOfFrame();

      // Checked after the yield, so the entry set on the final wrap is shown for one frame before
      // the text is hidden.
      if (progressTextLoops < 0) {
        break;
      }
    } // end while

    // Also reached when HideProgressText nulls the list, which ends the outer loop at its next
    // check.
    nameSubmissionStatusText.gameObject.SetActive(false);
  }
  #endregion

  #endregion

}
