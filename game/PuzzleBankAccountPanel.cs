/*
 * Runs a Unity account panel that signs in, registers, updates or deletes the online player
 * profile held in CFHPlayer.SharedInstance. Start shows either the uGUI InputFields or the
 * GUITextBox pair and fills them from the saved profile. Update re-evaluates which buttons to show
 * at most once per updateInterval. Each click handler first writes the entered tag and password to
 * the shared profile and saves it, then calls PuzzleBank and copies the server's player data back
 * on success. Delete asks for confirmation, removes the server pairing for this device when the
 * player is registered, and then clears the local records.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Bitrave.Azure;
using Bitrave.Azure.Mobileservices;
using ValviTix.Services;

public class PuzzleBankAccountPanel : MonoBehaviour
{
    /// <summary>
    /// Selects which control pair is shown by Start and read by every handler: InputFields when
    /// true, GUITextBox otherwise. Both pairs must be assigned, because Start toggles all four.
    /// </summary>
    public bool useUGUIForInput = true;
    public GUITextBox gamerTagTextbox;
    public GUITextBox passwordTextbox;
	public GUIButton signInButton;
    public GUIButton registerButton;
    public GUIButton deleteButton;
    public GUIButton updateButton;
    public InputField gamerTagInputField;
    public InputField passwordInputField;
    /// <summary>
    /// Seconds between button refreshes. _timeToUpdate starts at 0, so the first Update refreshes
    /// at once. With 0.5 and about 0.016 s frames, the refresh runs roughly every 31 frames.
    /// </summary>
    public float updateInterval = 0.5f;

	private float _timeToUpdate;

    private void Start()
    {
        if(this.useUGUIForInput)
        {
            this.gamerTagTextbox.gameObject.SetActive(false);
            this.passwordTextbox.gameObject.SetActive(false);
            this.gamerTagInputField.gameObject.SetActive(true);
            this.passwordInputField.gameObject.SetActive(true);
            // Empty saved values are skipped, so the InputFields keep whatever text they already
            // show.
            if (!string.IsNullOrEmpty(CFHPlayer.SharedInstance.gamertag))
            {
                this.gamerTagInputField.text = CFHPlayer.SharedInstance.gamertag;
            }
            if (!string.IsNullOrEmpty(CFHPlayer.SharedInstance.Password))
            {
                this.passwordInputField.text = CFHPlayer.SharedInstance.Password;
            }
        }
        else
        {
            this.gamerTagTextbox.gameObject.SetActive(true);
            this.passwordTextbox.gameObject.SetActive(true);
            this.gamerTagInputField.gameObject.SetActive(false);
            this.passwordInputField.gameObject.SetActive(false);
            // Unlike the uGUI branch, this assigns the saved values even when they are empty.
            this.gamerTagTextbox.Text = CFHPlayer.SharedInstance.gamertag;
            this.passwordTextbox.Text = CFHPlayer.SharedInstance.Password;
        }
    }

	void Update()
	{
        UpdateButtons();
	}

    private void UpdateButtons()
    {
        this._timeToUpdate -= Time.deltaTime;
        if (this._timeToUpdate > 0)
            return;
        this._timeToUpdate = this.updateInterval;

        // Three button states follow. Unregistered players see sign-in and register. Registered
        // players with edited fields see update and delete. Registered players with unchanged
        // fields see delete only.
        if (!CFHPlayer.SharedInstance.IsRegisteredOnline())
        {
            this.updateButton.gameObject.SetActive(false);
            this.signInButton.gameObject.SetActive(true);
            this.registerButton.gameObject.SetActive(true);
            this.deleteButton.gameObject.SetActive(false);
        }
        else
        {
            bool isUpdated = false;
            if(this.useUGUIForInput)
            {
                // The raw field text is compared, not trimmed, while the handlers trim the tag
                // before saving it.
                isUpdated = (this.gamerTagInputField.text != CFHPlayer.SharedInstance.gamertag || this.passwordInputField.text != CFHPlayer.SharedInstance.Password);
            }
            else
            {
                isUpdated = (this.gamerTagTextbox.Text != CFHPlayer.SharedInstance.gamertag || this.passwordTextbox.Text != CFHPlayer.SharedInstance.Password);
            }
            if (isUpdated)
            {
                this.updateButton.gameObject.SetActive(true);
                this.signInButton.gameObject.SetActive(false);
                this.registerButton.gameObject.SetActive(false);
                this.deleteButton.gameObject.SetActive(true);
            }
            else
            {
                this.updateButton.gameObject.SetActive(false);
                this.signInButton.gameObject.SetActive(false);
                this.registerButton.gameObject.SetActive(false);
                this.deleteButton.gameObject.SetActive(true);
            }
        }
    }

    private void OnCFHPlayerProfileDeleteButtonClicked(GUIButton guiButton)
    {
        // The delegate runs after the user answers, and only Yes continues.
        MessageBoxManager.ShowMessageBox("Delete player profile", "About to delete your account information.", "Are you sure?", string.Empty, CFHMessageBoxButtons.YesNo,
            delegate (GUIButton button, CFHMessageBoxResult result) {
                if (result == CFHMessageBoxResult.Yes)
                {
                    // An unregistered profile has nothing stored on the server, so only the local
                    // records are cleared.
                    if (CFHPlayer.SharedInstance.IsRegisteredOnline())
                    {
                        ProgressIndicator.Show("Deleting player profile...");
                        var bank = PuzzleBank.SharedInstance;
                        var parameters = new Dictionary<string, string>();
                        parameters.Add("playerid", CFHPlayer.SharedInstance.Id);
                        // Pairs the player id with this device's identifier, so only this device's
                        // pairing is removed.
                        parameters.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
                        // Local records are cleared only in this callback, once the server has
                        // removed the pairing; after a failure they stay for another try.
                        bank.CustomAPI("deleteuserdeviceparing", parameters, (response)=> {
                            ProgressIndicator.Hide();
                            if (response.Status != ServiceResponseStatus.Success)
                            {
                                // The failing status is shown in brackets to help diagnose it.
                                MessageBoxManager.ShowMessageBox("Delete player profile", "We cannot reach our server.", "Please try again later.", "[" + response.Status + "]", CFHMessageBoxButtons.Close);
                                return;
                            }
                            //ok to remove the records.
                            DeleteAccountHelper();
                        });
                    }
                    else
                    {
                        DeleteAccountHelper();
                    }
                }
            }
        );
    }
    /// <summary>
    /// Clears the saved profile, then empties both control pairs whichever mode is active. The
    /// placeholder text is set only on the GUITextBox pair.
    /// </summary>
    private void DeleteAccountHelper()
    {
        //Reset local profile, removing the Id or Machine key records.
        SettingsManager.DeletePlayerInfo();
        MessageBoxManager.ShowMessageBox("Success", "Player info deleted.", string.Empty, string.Empty, CFHMessageBoxButtons.Close);
        this.gamerTagTextbox.defaultText = "Enter name";
        // The chained assignment empties the text box and input field together.
        this.gamerTagTextbox.Text = this.gamerTagInputField.text = string.Empty;
        this.passwordTextbox.defaultText = "Enter passcode";
        this.passwordTextbox.Text = this.passwordInputField.text = string.Empty;
    }

    private void OnCFHPlayerProfileSignInButtonClicked(GUIButton button)
    {
        // The tag is trimmed but the password is used as typed. An empty tag or one made only of
        // spaces is rejected.
        var tag = this.useUGUIForInput ? this.gamerTagInputField.text.Trim() : this.gamerTagTextbox.Text.Trim();
        if (!string.IsNullOrEmpty(tag))
        {
            //Save to profile
            CFHPlayer.SharedInstance.gamertag = tag;
            CFHPlayer.SharedInstance.Name = tag;
            CFHPlayer.SharedInstance.Password = this.useUGUIForInput ? this.passwordInputField.text : this.passwordTextbox.Text;
            // The entered values are saved locally before the server answers, so they stay in the
            // profile even if the call fails.
            CFHPlayer.SharedInstance.Save();
            //Check against cloud
            var bank = PuzzleBank.SharedInstance;
            //Show UI Progress..
            ProgressIndicator.Show("Signing in...");
            // Sign-in sends the same AddPlayer call that register and update use.
            bank.AddPlayer(CFHPlayer.SharedInstance, result => {
                //Hide UI progress..
                ProgressIndicator.Hide();
                if (result.Status == ServiceResponseStatus.Success)
                {
                    var player = result.Data;
                    // Merges the server's player record into the shared profile. Save then
                    // persists the merged result.
                    CFHPlayer.SharedInstance.CopyDataFrom(player);
                    CFHPlayer.SharedInstance.Save();

                    MessageBoxManager.ShowMessageBox(string.Empty, string.Format("Hi {0}!", result.Data.gamertag), "Enjoy the game!", string.Empty, CFHMessageBoxButtons.Close);
                    // Reports last-active time without waiting for the result, since its callback
                    // is empty.
                    this.CheckInOnline(CFHPlayer.SharedInstance);
                }
                else if (result.Status == ServiceResponseStatus.ErrorDuplicate)
                {
                    // Here ErrorDuplicate means the tag exists but the credentials did not match.
                    // The register and update path reads the same status as the tag being taken.
                    MessageBoxManager.ShowMessageBox("Cannot sign in", "Invalid password.", string.Empty, string.Empty, CFHMessageBoxButtons.Ok);
                }
                else
                {
                    MessageBoxManager.ShowMessageBox("Unknown error.", "We don't know what went wrong.", "Please try again later.", string.Empty, CFHMessageBoxButtons.Ok);
                }
            });
        }
        else
        {
            MessageBoxManager.ShowMessageBox("Error", "Invalid gamer tag.", "Please choose another tag.", string.Empty, CFHMessageBoxButtons.Ok);
        }
    }

    private void OnCFHPlayerProfileRegisterButtonClicked(GUIButton button)
    {
        this.UpdateOrRegisterHelper(true);
    }
    private void OnCFHPlayerProfileUpdateButtonClicked(GUIButton button)
    {
        this.UpdateOrRegisterHelper(false);
    }

    /// <summary>
    /// isRegister only changes the progress text and the success message. Registering and updating
    /// send the same AddPlayer request.
    /// </summary>
    private void  UpdateOrRegisterHelper( bool isRegister )
    {
        var tag = this.useUGUIForInput ? this.gamerTagInputField.text.Trim() : this.gamerTagTextbox.Text.Trim();
        if (!string.IsNullOrEmpty(tag))
        {	
			
			//Save to profile
			CFHPlayer.SharedInstance.gamertag = tag;
			CFHPlayer.SharedInstance.Name = tag;
            CFHPlayer.SharedInstance.Password = this.useUGUIForInput ? this.passwordInputField.text : this.passwordTextbox.Text;
			CFHPlayer.SharedInstance.Save();
			
			//Check against cloud
			var bank = PuzzleBank.SharedInstance;

			//Show UI Progress..
            ProgressIndicator.Show(isRegister ? "Registering account..." : "Updating account info...");
			
			bank.AddPlayer(CFHPlayer.SharedInstance, result => {
				//Hide UI progress..
                ProgressIndicator.Hide();
                if (result.Status == ServiceResponseStatus.Success)
                {
                    var player = result.Data;
                    CFHPlayer.SharedInstance.CopyDataFrom(player);
                    CFHPlayer.SharedInstance.Save();

                    if (isRegister)
                        MessageBoxManager.ShowMessageBox("Congratulations!", "Your new account is ready.", "Enjoy the game!", string.Empty, CFHMessageBoxButtons.Close);
                    else
                        MessageBoxManager.ShowMessageBox("Success", "Your account is updated.", string.Empty, string.Empty, CFHMessageBoxButtons.Close);
                    this.CheckInOnline(CFHPlayer.SharedInstance);
                }
                else if (result.Status == ServiceResponseStatus.ErrorDuplicate)
                {
                    // ErrorDuplicate is reported as the tag already being taken by another
                    // account.
                    MessageBoxManager.ShowMessageBox("Error", "Specified gamer tag is taken.", "Please try another tag.", string.Empty, CFHMessageBoxButtons.Ok);
                }
                else
                {
                    MessageBoxManager.ShowMessageBox("Unknown error.", "We don't know what went wrong.", "Please try again later.", string.Empty, CFHMessageBoxButtons.Ok);
                }
			});
        }
        else
        {
            MessageBoxManager.ShowMessageBox("Error", "Invalid gamer tag.", "Please choose another tag.", string.Empty, CFHMessageBoxButtons.Ok);
        }
    }

	private void CheckInOnline(CFHPlayer player)
	{
		var bank = PuzzleBank.SharedInstance;
		bank.UpdatePlayerLastActive(player, result => { });
	}

    public void PasswordBoxEnterKeyPressed()
    {
        if(TouchScreenKeyboard.isSupported)
        {
        }
    }
}
