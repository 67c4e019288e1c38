using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// What the online services need: the PuzzleBank prefabs, the main menu's player panel (welcome
/// bubble and profile pane), the settings' account panel, the online level lists and the admin
/// scene that registers an app.
/// </summary>
public static class OnlineScenes
{
    /// <summary>The application the stand-in server's seed data belongs to.</summary>
    public const string AppId = "valvitix-ludo";

    public static void Register()
    {
        Engine.RegisterPrefab("PuzzleBank", () => Add<PuzzleBank>(Obj("PuzzleBank")).gameObject);
        Engine.RegisterPrefab("PuzzleBankSettings", () => Add<PuzzleBankSettings>(Obj("PuzzleBankSettings"), s =>
        {
            s.ApplicationId = AppId;
            s.ApplicationSecret = "ludo-application-secret";
        }).gameObject);
        ControlScenes.AccountPanel = AccountPanel;
        Engine.RegisterScene("PuzzleBankAdmin", Admin);
    }

    /// <summary>The main menu's player panel: a welcome bubble docked above the screen and the profile pane.</summary>
    public static void PlayerPanel(Transform menu)
    {
        var bubble = Obj("WelcomeBubble", null, 0, 0, -1);
        bubble.transform.localScale = new Vector3(5, 1, 1);
        Add<SpriteRenderer>(bubble);
        var follow = Add<FollowCamera>(bubble, f => f.dockOrigin = new Vector2(0.5f, -0.1f));
        var welcome = Text("Text", bubble.transform, 0, 0, "", -0.1f);

        // The pane is a child of the panel, so its buttons' commands reach the panel.
        var owner = Obj("PlayerPanel", menu);
        var pane = Obj("ProfilePane", owner.transform, 0, 0, -2);
        Add<SpriteRenderer>(pane);
        Text("Title", pane.transform, 0, 3f, "Choose your gamer tag");
        var name = ControlScenes.TextBox("GamerTag", pane.transform, 0, 2f, 30);
        var pass = ControlScenes.TextBox("Passcode", pane.transform, 0, 1f);
        var status = Text("Status", pane.transform, 0, 0.2f, "");
        status.gameObject.SetActive(false);
        Button("Ok", pane.transform, -1.6f, -0.8f, "Ok", "WelcomePanelOkButtonClicked");
        Button("Later", pane.transform, 1.6f, -0.8f, "Later", "WelcomePanelLaterButtonClicked");
        Button("Privacy", pane.transform, 0, -1.8f, "Privacy", "WelcomePanelPrivacyButtonClicked");
        pane.SetActive(false);

        Add<PlayerPanel>(owner, p =>
        {
            p.BubblePosition = PlayerWelcomeBubbblePosition.Top;
            p.playerWelcomeBubble = follow;
            p.playerWelcomeText = welcome;
            p.oobePanel = pane.transform;
            p.playerNameTextBox = name;
            p.passcodeTextBox = pass;
            p.nameSubmissionStatusText = status;
            // PlayerPanel asks the GUI that owns the profile pane to show and hide it.
            p.ShowCustomProfilePane = () => pane.SetActive(true);
            p.HideCustomProfilePane = () => pane.SetActive(false);
        });
    }

    static void AccountPanel(Transform settings)
    {
        var root = Obj("Account", settings, 0, -2.2f);
        Text("Title", root.transform, 0, 0.9f, "Account");
        var tag = ControlScenes.TextBox("GamerTag", root.transform, 0, 0, 30);
        var pass = ControlScenes.TextBox("Passcode", root.transform, 0, -1f);
        var tagField = Add<InputField>(Obj("GamerTagField", root.transform));
        var passField = Add<InputField>(Obj("PasscodeField", root.transform));
        var signIn = Button("SignIn", root.transform, -1.6f, -2f, "Sign in", "OnCFHPlayerProfileSignInButtonClicked");
        var register = Button("Register", root.transform, 1.6f, -2f, "Register", "OnCFHPlayerProfileRegisterButtonClicked");
        var update = Button("Update", root.transform, -1.6f, -2f, "Update", "OnCFHPlayerProfileUpdateButtonClicked");
        var delete = Button("Delete", root.transform, 1.6f, -2f, "Delete", "OnCFHPlayerProfileDeleteButtonClicked");
        Add<PuzzleBankAccountPanel>(root, a =>
        {
            a.useUGUIForInput = false;
            a.gamerTagTextbox = tag;
            a.passwordTextbox = pass;
            a.gamerTagInputField = tagField;
            a.passwordInputField = passField;
            a.signInButton = signIn;
            a.registerButton = register;
            a.updateButton = update;
            a.deleteButton = delete;
        });
    }

    /// <summary>The admin scene that registers an app with the puzzle bank.</summary>
    static void Admin()
    {
        Common();
        var root = Obj("PuzzleBankAdmin");
        Text("Title", root.transform, 0, 5.5f, "Puzzle Bank settings");
        Button("CreateApp", root.transform, 0, -4f, "Create KnoxsRoom app", "CreateKnoxsRoomApp");
        Button("Back", root.transform, 0, -5.2f, "Back", "NavigateBack");
        Add<PuzzleBankSettingsScene>(root);
        Add<PuzzleAppRegistration>(root, r =>
        {
            r.customSkinTitle = ScriptableObject.CreateInstance<GUISkin>();
            r.customSkin1 = ScriptableObject.CreateInstance<GUISkin>();
        });
    }
}
