/*
 * Registers the prefabs and scenes the online features need, and provides builders that other
 * scene code calls. Register adds the PuzzleBank and settings prefabs, the application settings
 * asset and a screen-capture prefab, replaces ControlScenes.AccountPanel with this file's
 * AccountPanel, and registers four scenes; it has to run before Settings is built, or Settings
 * gets no account controls. Panel builds the swipe panel and index dots used by the level list
 * here and by the app scenes, and PlayerPanel builds the welcome bubble and profile pane under a
 * menu's transform. Each scene builder creates its objects first and then hands them to the scene
 * component.
 */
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
        // A bare object carrying only the PuzzleBank component.
        Engine.RegisterPrefab("PuzzleBank", () => Add<PuzzleBank>(Obj("PuzzleBank")).gameObject);
        // The settings prefab carries AppId and the application secret given here.
        Engine.RegisterPrefab("PuzzleBankSettings", () => Add<PuzzleBankSettings>(Obj("PuzzleBankSettings"), s =>
        {
            s.ApplicationId = AppId;
            s.ApplicationSecret = "ludo-application-secret";
        }).gameObject);
        // This prefab is a ScriptableObject asset rather than a GameObject, and the builder
        // returns the asset itself.
        Engine.RegisterPrefab("ValviTixApplicationSettings", () =>
        {
            var settings = ScriptableObject.CreateInstance<ValviTixApplicationSettings>();
            settings.ValviTixAppId = "ludo-app";
            settings.FacebookAppId = "431200000000001";
            settings.FacebookAppPermissions = "public_profile,publish_actions";
            return settings;
        });
        // The screen capture tool: the cameras it renders are set by whoever captures; it has none of its own.
        Engine.RegisterPrefab("ScreenshotTool", () => Add<ScreenshotTool>(Obj("ScreenshotTool"), t => { t.camerasToShow = new Camera[0]; t.camerasToHide = new Camera[0]; }).gameObject);
        // Settings calls whatever this delegate holds when it is built, so this assignment is what
        // places the account panel there.
        ControlScenes.AccountPanel = AccountPanel;
        Engine.RegisterScene("PuzzleBankAdmin", Admin);
        Engine.RegisterScene("PackMenu", PackMenu);
        // These two scenes are registered under names taken from their scene types.
        Engine.RegisterScene(MostDownloadLevelsScene.SceneName, Levels);
        Engine.RegisterScene(ShareScene.SceneName, Share);
    }

    /// <summary>The menu of online level lists.</summary>
    static void PackMenu()
    {
        Common();
        var root = Obj("PackMenu");
        Text("Title", root.transform, 0, 5.5f, "Online levels");
        // Five buttons stacked 1.2 apart, from y 3.5 down to -1.3.
        Button("MostDownloads", root.transform, 0, 3.5f, "Most downloaded", "OnMostDownloadsButtonClicked");
        Button("Daily", root.transform, 0, 2.3f, "Today", "OnDailyButtonClicked");
        Button("Weekly", root.transform, 0, 1.1f, "This week", "OnWeeklyButtonClicked");
        Button("StaffPicks", root.transform, 0, -0.1f, "Staff picks", "OnStaffPicksButtonClicked");
        Button("Friends", root.transform, 0, -1.3f, "Friends", "OnFriendsButtonClicked");
        Add<PackMenuScene>(root, s => s.SceneName = "PackMenu");
    }

    /// <summary>One online level in the list: its numbers, thumbnail and four buttons.</summary>
    static GameObject LevelItem()
    {
        // A 5 by 6 card. The thumbnail and its placeholder share the spot 1.5 above centre, the
        // statistics row is at -0.6 with its texts 1.5 apart, and the buttons row is at -1.8.
        var item = Obj("Level");
        item.transform.localScale = Vector3.one;
        Box(item, 5f, 6f);
        Add<SwipePanelItem>(item);
        var placeholder = Obj("Placeholder", item.transform, 0, 1.5f);
        Add<SpriteRenderer>(placeholder);
        var thumb = Obj("Thumbnail", item.transform, 0, 1.5f);
        var renderer = Add<SpriteRenderer>(thumb);
        Add<OnlineLevelButton>(item, b =>
        {
            b.rankLabel = Shadowed("Rank", item.transform, 0, 2.8f, "");
            b.authorText = Shadowed("Author", item.transform, 0, 0.2f, "");
            b.downloadsText = Shadowed("Downloads", item.transform, -1.5f, -0.6f, "");
            b.likesText = Shadowed("Likes", item.transform, 0, -0.6f, "");
            b.ratingsText = Shadowed("Rating", item.transform, 1.5f, -0.6f, "");
            b.thumbnailRenderer = renderer;
            b.thumbnailPlaceholder = placeholder;
            // Thumbnails in the list are 4 by 2; the Share scene uses 4 by 3.
            b.thumbnailSize = new Vector2(4, 2);
            b.playButton = SmallButton("Play", item.transform, -1.8f, "PlayOnlineLevelButtonClicked");
            b.saveButton = SmallButton("Save", item.transform, -0.6f, "SaveOnlineLevelButtonClicked");
            b.rateButton = SmallButton("Like", item.transform, 0.6f, "LikeOnlineLevelButtonClicked");
            b.shareButton = SmallButton("Share", item.transform, 1.8f, "ShareOnlineLevelButtonClicked");
        });
        return item;
    }

    /// <summary>
    /// z -0.1 puts the button in front of the card's own box. The collider shrinks to 1.1 by 0.7 so
    /// four buttons 1.2 apart, at x -1.8, -0.6, 0.6 and 1.8, fit across the 5-wide card without
    /// overlapping.
    /// </summary>
    static GUIButton SmallButton(string name, Transform parent, float x, string command)
    {
        var b = Button(name, parent, x, -1.8f, name, command);
        b.transform.localPosition = new Vector3(x, -1.8f, -0.1f);
        b.GetComponent<BoxCollider2D>().size = new Vector2(1.1f, 0.7f);
        return b;
    }

    /// <summary>A swipe panel of cards with its index dots.</summary>
    public static SwipePanel Panel(Transform parent, float y)
    {
        var panel = Obj("Panel", parent, 0, y);
        // Cards at offsets 0, 3.5 and 7 get opacities 1, 0.5 and 0, so the next card is half
        // visible and the one after it fully transparent. The panel is set to keep its last
        // focused index.
        var swipe = Add<SwipePanel>(panel, p => { p.itemOffsets = new[] { 0f, 3.5f, 7f }; p.itemOpacities = new[] { 1f, 0.5f, 0f }; p.saveLastFocusedItemIndex = true; });
        // Each call builds its own pair of dot prefabs, a normal "o" and a focused "*".
        var dot = Engine.BuildPrefab(() => { var d = Obj("Dot"); Text("Mark", d.transform, 0, 0, "o"); return d; });
        var focused = Engine.BuildPrefab(() => { var d = Obj("FocusedDot"); Text("Mark", d.transform, 0, 0, "*"); return d; });
        // The dots sit 4 units below the panel, 0.5 apart.
        Add<SwipePanelIndexIndicator>(Obj("Dots", parent, 0, y - 4f), d => { d.swipePanel = swipe; d.itemNormalPrefab = dot; d.itemFocusedPrefab = focused; d.itemSpacing = new Vector2(0.5f, 0); });
        return swipe;
    }

    static void Levels()
    {
        Common();
        var root = Obj("MostDownloadLevels");
        var item = Engine.BuildPrefab(LevelItem);
        Add<MostDownloadLevelsScene>(root, s =>
        {
            s.mainPanel = Panel(root.transform, 0.5f);
            s.itemTemplate = item;
            // The three titles share one position and all start hidden.
            s.titleNewLevels = Text("NewLevels", root.transform, 0, 5.5f, "New levels").transform;
            s.titlePopularLevels = Text("PopularLevels", root.transform, 0, 5.5f, "Popular levels").transform;
            s.titleStaffPicks = Text("StaffPicks", root.transform, 0, 5.5f, "Staff picks").transform;
            s.subtitleText = Shadowed("Subtitle", root.transform, 0, 4.7f, "");
        });
        // The titles are found by the names given above; if a name did not match, Find would
        // return null and this line would throw.
        foreach (var title in new[] { "NewLevels", "PopularLevels", "StaffPicks" }) root.transform.Find(title).gameObject.SetActive(false);
        Button("Refresh", root.transform, -1.7f, -5.4f, "Refresh", "OnRefreshButtonClicked");
        Button("Back", root.transform, 1.7f, -5.4f, "Back", "NavigateBack");
    }

    /// <summary>The Share scene: the level's thumbnail, its text, Facebook, Twitter, mail and NFC.</summary>
    static void Share()
    {
        Common();
        var root = Obj("Share");
        Text("Title", root.transform, 0, 5.5f, "Share this level");
        var thumb = Obj("Thumbnail", root.transform, 0, 3f);
        var renderer = Add<SpriteRenderer>(thumb);
        var panel = Obj("SharePanel", root.transform);
        // A uGUI InputField added to a plain object; ShareLevelPanel receives it as its text box.
        var field = Add<InputField>(Obj("Message", panel.transform, 0, 1f));
        var facebook = Button<FacebookButton>("Facebook", panel.transform, -1.7f, -0.5f, "Facebook", "OnFacebookButtonClicked");
        var twitter = Button<TwitterButton>("Twitter", panel.transform, 1.7f, -0.5f, "Twitter", "OnTwitterButtonClicked");
        // The Twitter button posts a screenshot taken from the thumbnail object.
        twitter.postScreenShot = true;
        twitter.screenShotRoot = thumb;
        var sharePanel = Add<ShareLevelPanel>(panel, p => { p.textBox = field; p.facebookButton = facebook; p.twitterButton = twitter; p.thumbnail = thumb.transform; });
        Button("Email", panel.transform, -1.7f, -1.7f, "E-mail", "OnEmailButtonClicked");
        var nfc = Button("NFC", panel.transform, 1.7f, -1.7f, "NFC", "OnNFCButtonClicked");
        var nfcPanel = Obj("NFCPanel", root.transform);
        Text("Hint", nfcPanel.transform, 0, 0, "Tap your phone against your friend's.");
        var done = Button("Done", nfcPanel.transform, -1.7f, -1.5f, "Done", "OnDoneNFCButtonClicked");
        var cancel = Button("Cancel", nfcPanel.transform, 1.7f, -1.5f, "Cancel", "OnCancelNFCButtonClicked");
        // The NFC panel starts hidden; ShareScene gets it along with its NFC, Done and Cancel
        // buttons.
        nfcPanel.SetActive(false);
        Add<ShareScene>(root, s =>
        {
            s.sharePanel = sharePanel;
            s.thumbnail = renderer;
            s.thumbnailSize = new Vector2(4, 3);
            s.NFCPanel = nfcPanel;
            s.NFCButton = nfc.gameObject;
            s.doneNFCButton = done.gameObject;
            s.cancelNFCButton = cancel.gameObject;
        });
    }

    /// <summary>The main menu's player panel: a welcome bubble docked above the screen and the profile pane.</summary>
    public static void PlayerPanel(Transform menu)
    {
        // The bubble is a root object at z -1, scaled 5 by 1, placed through FollowCamera's dock
        // origin rather than by the menu.
        var bubble = Obj("WelcomeBubble", null, 0, 0, -1);
        bubble.transform.localScale = new Vector3(5, 1, 1);
        Add<SpriteRenderer>(bubble);
        var follow = Add<FollowCamera>(bubble, f => f.dockOrigin = new Vector2(0.5f, -0.1f));
        // The welcome text sits at z -0.1, in front of the bubble's sprite.
        var welcome = Text("Text", bubble.transform, 0, 0, "", -0.1f);

        // The pane is a child of the panel, so its buttons' commands reach the panel.
        var owner = Obj("PlayerPanel", menu);
        var pane = Obj("ProfilePane", owner.transform, 0, 0, -2);
        Add<SpriteRenderer>(pane);
        Text("Title", pane.transform, 0, 3f, "Choose your gamer tag");
        // The gamer tag allows 30 characters; the passcode keeps the default 20.
        var name = ControlScenes.TextBox("GamerTag", pane.transform, 0, 2f, 30);
        var pass = ControlScenes.TextBox("Passcode", pane.transform, 0, 1f);
        var status = Text("Status", pane.transform, 0, 0.2f, "");
        status.gameObject.SetActive(false);
        Button("Ok", pane.transform, -1.6f, -0.8f, "Ok", "WelcomePanelOkButtonClicked");
        Button("Later", pane.transform, 1.6f, -0.8f, "Later", "WelcomePanelLaterButtonClicked");
        Button("Privacy", pane.transform, 0, -1.8f, "Privacy", "WelcomePanelPrivacyButtonClicked");
        // The pane starts hidden; PlayerPanel's show and hide delegates are the only code here
        // that toggles it.
        pane.SetActive(false);

        Add<PlayerPanel>(owner, p =>
        {
            // The enum name is used as declared.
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

    /// <summary>
    /// Reached through ControlScenes.AccountPanel from Settings, with the Settings root as parent;
    /// the panel sits 2.2 below its centre.
    /// </summary>
    static void AccountPanel(Transform settings)
    {
        var root = Obj("Account", settings, 0, -2.2f);
        Text("Title", root.transform, 0, 0.9f, "Account");
        var tag = ControlScenes.TextBox("GamerTag", root.transform, 0, 0, 30);
        var pass = ControlScenes.TextBox("Passcode", root.transform, 0, -1f);
        var tagField = Add<InputField>(Obj("GamerTagField", root.transform));
        var passField = Add<InputField>(Obj("PasscodeField", root.transform));
        // Sign in and Register share the two positions at y -2 with Update and Delete;
        // PuzzleBankAccountPanel receives all four.
        var signIn = Button("SignIn", root.transform, -1.6f, -2f, "Sign in", "OnCFHPlayerProfileSignInButtonClicked");
        var register = Button("Register", root.transform, 1.6f, -2f, "Register", "OnCFHPlayerProfileRegisterButtonClicked");
        var update = Button("Update", root.transform, -1.6f, -2f, "Update", "OnCFHPlayerProfileUpdateButtonClicked");
        var delete = Button("Delete", root.transform, 1.6f, -2f, "Delete", "OnCFHPlayerProfileDeleteButtonClicked");
        Add<PuzzleBankAccountPanel>(root, a =>
        {
            // With uGUI input off, the TextBoxes are given alongside the InputFields.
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
        // The button's command is CreateKnoxsRoomApp.
        Button("CreateApp", root.transform, 0, -4f, "Create KnoxsRoom app", "CreateKnoxsRoomApp");
        Button("Back", root.transform, 0, -5.2f, "Back", "NavigateBack");
        Add<PuzzleBankSettingsScene>(root);
        Add<PuzzleAppRegistration>(root, r =>
        {
            // Both skins are new and empty.
            r.customSkinTitle = ScriptableObject.CreateInstance<GUISkin>();
            r.customSkin1 = ScriptableObject.CreateInstance<GUISkin>();
        });
    }
}
