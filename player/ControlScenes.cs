/*
 * Builds the Settings, Tutorial, About and Leaderboard scenes, the on-screen keyboard, and the
 * widgets they share. Check, Slider and TextBox each build a small object tree and return the
 * component wired to its parts, so scene builders here and elsewhere can place them by parent and
 * position. Settings calls the replaceable AccountPanel delegate, which does nothing until
 * something else assigns it, so it has to be set before Settings is built if the account controls
 * are to appear. Each scene builder adds its scene component, with the scene's name, as its last
 * step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Kit;

/// <summary>
/// Scenes that hold the game's own controls: Settings (checkboxes, a radio group, volume sliders),
/// Tutorial (a tip), About (the Back-button handler) and Leaderboard (a list view).
/// </summary>
public static class ControlScenes
{
    /// <summary>
    /// The button gets a null label; the text is a child 0.5 to the right, and the "[x]" mark a
    /// child 1.2 to the left, held through its transform as checkMark.
    /// </summary>
    public static CheckBox Check(string name, Transform parent, float x, float y, string text, string key)
    {
        var box = Button<CheckBox>(name, parent, x, y, null);
        var content = Text("Text", box.transform, 0.5f, 0, text);
        var mark = Obj("CheckMark", box.transform, -1.2f, 0);
        Text("Mark", mark.transform, 0, 0, "[x]");
        box.content = content;
        box.checkMark = mark.transform;
        box.text = text;
        box.SettingKeyName = key;
        return box;
    }

    /// <summary>
    /// Min and Max are empty markers at x -2.5 and 2.5 whose transforms give the thumb's two end
    /// positions; the value indicator starts at the left end, and the thumb sits at z -0.1, in
    /// front of the rest.
    /// </summary>
    public static GUISlider Slider(string name, Transform parent, float y, string key)
    {
        var root = Obj(name, parent, 0, y);
        Text("Label", root.transform, -2.5f, 0.6f, name);
        var min = Obj("Min", root.transform, -2.5f, 0);
        var max = Obj("Max", root.transform, 2.5f, 0);
        var indicator = Obj("Value", root.transform, -2.5f, 0);
        Add<SpriteRenderer>(indicator);
        var thumb = Obj("Thumb", root.transform, 0, 0, -0.1f);
        Box(thumb, 0.6f, 0.6f);
        return Add<GUISlider>(root, s =>
        {
            s.controlName = name;
            s.thumb = thumb;
            s.valueIndicator = indicator;
            s.thumbMinLocalPos = min.transform;
            s.thumbMaxLocalPos = max.transform;
            s.SettingKeyName = key;
            s.ImmediatelySaveValue = true;
        });
    }

    /// <summary>
    /// The box is 4 by 0.8 with its clear button at the right edge, x 2.4. maxLength defaults to
    /// 20; the profile and account panels pass 30 for the gamer tag.
    /// </summary>
    public static GUITextBox TextBox(string name, Transform parent, float x, float y, int maxLength = 20)
    {
        var go = Obj(name, parent, x, y);
        Box(go, 4f, 0.8f);
        var text = Text("Text", go.transform, 0, 0, "");
        var border = Obj("Border", go.transform);
        Add<SpriteRenderer>(border);
        // The border and the clear button both start hidden; GUITextBox receives references to
        // both.
        border.SetActive(false);
        var clear = Button("Clear", go.transform, 2.4f, 0, "x", "OnClearTextBoxButtonClicked");
        clear.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        // The position is set again after Button placed it, to add z -0.1 so the clear button lies
        // in front of the box's own collider.
        clear.transform.localPosition = new Vector3(2.4f, 0, -0.1f);
        clear.acceptFocus = false;
        clear.gameObject.SetActive(false);
        return Add<GUITextBox>(go, t =>
        {
            t.textMesh = text;
            t.backgroundBorder = border.GetComponent<SpriteRenderer>();
            t.clearButton = clear;
            t.maxLength = maxLength;
        });
    }

    public static void Settings()
    {
        Common();
        var root = Obj("Settings");
        Text("Title", root.transform, 0, 5.5f, "Settings");
        Check("LevelGoal", root.transform, -1f, 4.4f, "Show the level goal", "ShowLevelGoal");
        var group = Obj("GoalGroup", root.transform);
        // Both radio boxes sit under GoalGroup, whose CheckboxGroup lists exactly these two;
        // LevelGoal stays outside the group.
        var goalOn = Check("GoalOn", group.transform, -1f, 3.4f, "Goal on", "GoalRadioOn");
        var goalOff = Check("GoalOff", group.transform, 2f, 3.4f, "Goal off", "GoalRadioOff");
        Add<CheckboxGroup>(group, g => g.checkboxes = new List<CheckBox> { goalOn, goalOff });
        Slider("MusicVolume", root.transform, 2f, "MusicVolume");
        Slider("SoundVolume", root.transform, 0.6f, "SoundVolume");
        var back = Button("Back", root.transform, 0, -5.5f, "Back", "NavigateBack");
        back.useEasyTouch = true;
        // Runs whatever the delegate holds at this moment, with the Settings root as parent.
        AccountPanel(root.transform);
        var facebook = Button("FacebookLogin", root.transform, 0, -4.4f, null, "OnFacebookLoginButtonClicked");
        var label = Text("Text", facebook.transform, 0, 0, "");
        // The button's label is an empty text child; FacebookLoginButton gets it, the permission
        // list and an empty FacebookTest child.
        Add<FacebookLoginButton>(facebook.gameObject, f => { f.label = label; f.permissions = "public_profile,publish_actions"; f.testButton = Obj("FacebookTest", facebook.transform); });
        Add<SettingsScene>(root, s => s.SceneName = "Settings");
    }

    /// <summary>The account panel, filled by the online-services part of the start.</summary>
    public static System.Action<Transform> AccountPanel = parent => { };

    public static void Tutorial()
    {
        Common();
        var root = Obj("Tutorial");
        Text("Title", root.transform, 0, 5.5f, "How to play");
        Text("Rules", root.transform, 0, 4f, "Throw a 6 to bring a token out.");
        // The tip is keyed "Dice", fades in over 0.5 s and stays 3 s; it is placed at z -1, in
        // front of the scene.
        var tutorial = Add<UITutorial>(Obj("DiceTip", root.transform, 0, 0, -1), t => { t.settingKey = "Dice"; t.fadeInTime = 0.5f; t.duration = 3f; });
        // The tip is a template in the scene, off until the tutorial shows a copy.
        var tip = Obj("TipBox", root.transform, 0, 0, -1);
        Add<SpriteRenderer>(tip);
        Text("Text", tip.transform, 0, 0.5f, "");
        Button("Close", tip.transform, 0, -0.5f, "Got it", "OnTipBoxCloseButtonClicked").transform.localPosition = new Vector3(0, -0.5f, -0.1f);
        Add<TipBox>(tip, b => { b.tutorial = tutorial; b.Text = "Tap the dice to throw it."; b.TipSettingKey = "Dice"; });
        tip.SetActive(false);
        tutorial.uiPrefab = tip;
        // The level's info popup, docked to the bottom of the screen and hidden below it until shown.
        var popup = Obj("LevelInfoPopup", null, 0, 0, -2);
        popup.transform.localScale = new Vector3(7, 4, 1);
        // The popup is scaled 7 by 4, and its children are laid out in that scaled space: the
        // title at local 0.3 is 1.2 units above centre. FollowCamera starts at the same hidden
        // dock origin, y 1.1, that LevelInfoPopup treats as hidden.
        Add<FollowCamera>(popup, f => { f.dock = ScreenDocking.BottomCenter; f.dockOrigin = new Vector2(0.5f, 1.1f); });
        Add<LevelInfoPopup>(popup, p =>
        {
            p.dockOriginHidden = new Vector2(0.5f, 1.1f);
            p.dockOriginVisible = new Vector2(0.5f, 0f);
            p.titleTextmesh = Text("Title", popup.transform, 0, 0.3f, "");
            p.levelTextmesh = Text("Level", popup.transform, 0, 0.1f, "");
            p.goalTextmesh = Text("Goal", popup.transform, 0, -0.1f, "");
        });
        var close = Button("Close", popup.transform, 0, -0.35f, "Close", "CloseLevelInfoPopup");
        // The collider size is in the popup's scaled space, so 0.4 by 0.2 covers 2.8 by 0.8 units.
        close.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.2f);
        popup.SetActive(false);
        // global:: is needed because inside this class the name Tutorial would resolve to the
        // method itself rather than the type.
        Add<global::Tutorial>(root, s => s.SceneName = "Tutorial");
    }

    public static void About()
    {
        Common();
        var root = Obj("About");
        Text("Title", root.transform, 0, 5.5f, "About");
        // The version text is read once, when the scene is built.
        Text("Body", root.transform, 0, 4f, "Ludo, version " + Application.version);
        Add<SceneBase>(root, s => s.SceneName = "About");
    }

    public static void Leaderboard()
    {
        Common();
        var root = Obj("Leaderboard");
        Text("Title", root.transform, 0, 5.5f, "Leaderboard");
        // The list is 6 by 8, so its top and bottom edges are at y 4 and -4, where Items, Top and
        // Bottom are placed.
        var list = Obj("List", root.transform, 0, 0, -0.5f);
        Box(list, 6f, 8f);
        var container = Obj("Items", list.transform, 0, 4f);
        var top = Obj("Top", list.transform, 0, 4f);
        var bottom = Obj("Bottom", list.transform, 0, -4f);
        // One entry template is built as a prefab, and ListView receives it to copy for each
        // entry.
        var template = Engine.BuildPrefab(() =>
        {
            var item = Obj("Entry");
            Add<SpriteRenderer>(item);
            Text("Text", item.transform, 0, 0, "");
            Add<ListItem>(item);
            return item;
        });
        Add<ListView>(list, l =>
        {
            l.ItemsContainer = container;
            l.ListItemTemplate = template;
            l.scrollAreaTop = top.transform;
            l.scrollAreaBottom = bottom.transform;
            // Empty offset and opacity arrays.
            l.itemOffsets = new float[0];
            l.itemOpacities = new float[0];
        });
        Add<LeaderboardScene>(root, s => s.SceneName = "Leaderboard");
    }

    /// <summary>The on-screen keyboard: its keys send their names to GUIInputManager.KeyPressed.</summary>
    public static GameObject KeyboardPrefab()
    {
        // The keyboard sits low on the screen at z -3, in front of scene objects at z 0 to -2.
        var go = Obj("Keyboard", null, 0, -5.2f, -3f);
        // Twelve keys: the letters q to p, then del and ok.
        var keys = "qwertyuiop".Select(c => c.ToString()).Concat(new[] { "del", "ok" }).ToArray();
        for (int i = 0; i < keys.Length; i++)
        {
            // Six keys per row, 1.3 apart from x -3.3, rows 1.1 apart from y 0.6; for example "i",
            // index 7, lands in column 1 of row 1, at x -2.0, y -0.5.
            var key = Button(keys[i], go.transform, -3.3f + (i % 6) * 1.3f, 0.6f - (i / 6) * 1.1f, keys[i], "OnKeyboardKeyClicked");
            key.GetComponent<BoxCollider2D>().size = new Vector2(1.1f, 0.9f);
            key.showAnimation = false;
            key.acceptFocus = false;
        }
        Add<Keyboard>(go);
        return go;
    }
}
