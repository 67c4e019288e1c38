/*
 * Runs the game without a device, driven by text commands. Start resets the engine, installs the
 * host platform helpers, registers all prefabs and scenes, loads build index 0 and runs about one
 * second of frames; after that Run is called once for each command line. Each command changes
 * Input's pointer, key or text state and then advances whole frames of 1/30 s, so a press and its
 * release reach the game in different frames. Named targets are resolved by Find among active
 * objects and turned into screen points through the main camera, and Show prints the scene in the
 * same terms.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: hands the device host's stand-ins to the game, registers every scene and prefab,
/// loads the first scene, and then runs typed commands (see README) that drive frames and input.
/// </summary>
public static class Host
{
    /// <summary>
    /// Settle is the half second waited after taps, drags, clicks, key presses and loads.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    public const float Settle = 0.5f;
    public static HostPlatformHelper Platform { get; private set; }

    public static void Start()
    {
        // Reset comes first, so registration starts from an empty engine.
        Engine.Reset();
        // A seed makes the dice repeatable (GAME_RANDOM_SEED), as a test or a demonstration wants.
        int seed;
        // A missing or non-numeric value leaves the default seed.
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_RANDOM_SEED"), out seed)) UnityEngine.Random.seed = seed;
        Platform = new HostPlatformHelper();
        // Both helpers are set before any scene is registered or loaded.
        BradaVik.Utility.PlatformHelper = Platform;
        BradaVik.Utility.AppReviewer = new HostAppReviewer(Platform);
        FacebookPage.Open();
        Prefabs.Register();
        Scenes.Register();
        // Loads build index 0, then runs about 30 frames.
        Engine.LoadSceneNow(0);
        Wait(1f);
    }

    /// <summary>
    /// Stops early once quit is requested, even partway through the count.
    /// </summary>
    public static void Frames(int n) { for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Step(FrameTime); }
    /// <summary>
    /// Rounds to whole frames, with at least one: 0.5 s is 15 frames, and 0.01 s still runs one.
    /// </summary>
    public static void Wait(float seconds) { Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime))); }

    /// <summary>Runs one command line; false once the program should end.</summary>
    public static bool Run(string line)
    {
        // Blank lines and lines starting with # do nothing and keep the program running.
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        // Splits only at the first space, so the argument keeps its own spaces; the command word
        // is matched case-insensitively.
        var parts = line.Split(new[] { ' ' }, 2);
        string cmd = parts[0].ToLowerInvariant(), arg = parts.Length > 1 ? parts[1].Trim() : "";
        try
        {
            switch (cmd)
            {
                case "run": Frames(int.Parse(arg)); break;
                case "wait": Wait(F(arg)); break;
                // Press, one frame, release, one frame, then Settle, so the press and the release
                // happen in separate frames.
                case "tap": Press(arg); Frames(1); Input.Release(); Frames(1); Wait(Settle); break;
                case "press": Press(arg); Frames(1); break;
                case "release": Input.Release(); Frames(1); break;
                case "move": Input.SetPointer(Point(arg)); Frames(1); break;
                case "drag": Drag(arg); Wait(Settle); break;
                case "click": Click(arg); Frames(1); Wait(Settle); break;
                // Key name is parsed twice, for down and up, and the two land one frame apart.
                case "key": Input.KeyDown(Key(arg)); Frames(1); Input.KeyUp(Key(arg)); Frames(1); Wait(Settle); break;
                case "hold": Input.KeyDown(Key(arg)); Frames(1); break;
                case "unhold": Input.KeyUp(Key(arg)); Frames(1); break;
                // Lets a command line spell newline and backspace as \n and \b.
                case "type": Input.Type(arg.Replace("\\n", "\n").Replace("\\b", "\b")); Frames(1); break;
                case "load": Application.LoadLevel(arg); Wait(Settle); break;
                // Sends OnApplicationPause with true to every object; resume sends false.
                case "pause": Engine.SendToAll("OnApplicationPause", true, true); Frames(1); break;
                case "resume": Engine.SendToAll("OnApplicationPause", false, true); Frames(1); break;
                case "show": Show(); break;
                // Returns false straight away, without running a frame.
                case "quit": Engine.Quit(); return false;
                default: Engine.Output("? unknown command: " + cmd); break;
            }
        }
        catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
        {
            Engine.Output("? " + ex.Message);
        }
        // False also when something during the frames requested quit.
        return !Engine.QuitRequested;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on every system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// One digit maps to the Alpha keys ("7" gives Alpha7), one letter to A to Z in either case
    /// ("Q" gives KeyCode.Q); otherwise any KeyCode name in any case, then the aliases back and
    /// enter.
    /// </summary>
    static KeyCode Key(string name)
    {
        KeyCode k;
        if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
        if (name.Length == 1 && char.IsLetter(name[0])) return KeyCode.A + (char.ToLowerInvariant(name[0]) - 'a');
        if (Enum.TryParse(name, true, out k)) return k;
        if (name.Equals("back", StringComparison.OrdinalIgnoreCase)) return KeyCode.Escape;
        if (name.Equals("enter", StringComparison.OrdinalIgnoreCase)) return KeyCode.Return;
        throw new ArgumentException("no key " + name);
    }

    /// <summary>
    /// For a numeric point obj is null, so the press is sent with no object.
    /// </summary>
    static void Press(string target)
    {
        GameObject obj;
        Input.SetPointer(Point(target, out obj));
        Input.Press(obj);
    }

    /// <summary>
    /// Without a frame count it moves in 10 steps; step i puts the pointer at from + delta ×
    /// i/frames, so dx 100 over 10 frames moves 10 pixels per frame and ends exactly at from +
    /// delta. The drag takes frames + 2 frames in all.
    /// </summary>
    static void Drag(string arg)
    {
        // drag FROM dx dy [frames]: FROM is a point "x,y" or an object; dx, dy in screen pixels.
        var p = arg.Split(' ');
        if (p.Length < 3) throw new ArgumentException("drag needs a start and dx dy");
        int frames = p.Length > 3 ? int.Parse(p[3]) : 10;
        GameObject obj;
        Vector2 from = Point(p[0], out obj), delta = new Vector2(F(p[1]), F(p[2]));
        Input.SetPointer(from); Input.Press(obj); Frames(1);
        for (int i = 1; i <= frames; i++) { Input.SetPointer(from + delta * ((float)i / frames)); Frames(1); }
        Input.Release(); Frames(1);
    }

    /// <summary>
    /// Two numbers click that screen point on the OnGUI layer; anything else must match a label
    /// OnGUI drew, otherwise an ArgumentException is thrown.
    /// </summary>
    static void Click(string arg)
    {
        var p = arg.Split(' ');
        float x, y;
        if (p.Length == 2 && float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            GUI.Click(new Vector2(x, y));
        else if (!GUI.ClickLabel(arg))
            throw new ArgumentException("no OnGUI button \"" + arg + "\" was drawn");
    }

    static Vector2 Point(string target) { GameObject o; return Point(target, out o); }

    /// <summary>"x,y" or "x y" in screen pixels (origin bottom left), or an object's name, path or label.</summary>
    static Vector2 Point(string target, out GameObject obj)
    {
        // obj stays null when the target is read as numbers.
        obj = null;
        // Commas and spaces both separate, so "10,20", "10, 20" and "10 20" all give a point; a
        // target made of two numbers is always read as a point, never as a name.
        var nums = target.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float x, y;
        if (nums.Length == 2 && float.TryParse(nums[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(nums[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            return new Vector2(x, y);
        obj = Find(target);
        if (obj == null) throw new ArgumentException("no active object \"" + target + "\"");
        return ScreenOf(obj);
    }

    /// <summary>
    /// Builds the full path from the root down, joined with "/".
    /// </summary>
    static string PathOf(GameObject go)
    {
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    static IEnumerable<GameObject> Active() { return Engine.WorldObjects().Where(g => g.activeInHierarchy); }

    /// <summary>
    /// The object's own non-empty TextMesh text wins; otherwise the text of a child named Text,
    /// even if it is empty; otherwise null.
    /// </summary>
    static string Label(GameObject go)
    {
        var tm = go.GetComponent<TextMesh>();
        if (tm != null && !string.IsNullOrEmpty(tm.text)) return tm.text;
        var child = go.transform.Find("Text");
        tm = child != null ? child.GetComponent<TextMesh>() : null;
        return tm != null ? tm.text : null;
    }

    /// <summary>The front-most active object with a collider whose name, path or label matches.</summary>
    public static GameObject Find(string target)
    {
        // A name must match in full, ignoring case; a path suffix counts only when the target
        // contains "/". Labels are looked at only when no name or path matched.
        Func<GameObject, bool> named = g => g.name.Equals(target, StringComparison.OrdinalIgnoreCase)
                                          || PathOf(g).EndsWith(target, StringComparison.OrdinalIgnoreCase) && target.Contains("/");
        var candidates = Active().Where(named).ToList();
        if (candidates.Count == 0) candidates = Active().Where(g => string.Equals(Label(g), target, StringComparison.OrdinalIgnoreCase)).ToList();
        // Objects with a collider come first, then those on screen, then the lowest z. With no
        // candidates the result is null.
        return candidates.OrderBy(g => g.GetComponent<Collider2D>() != null || g.GetComponent<Collider>() != null ? 0 : 1)
                         .ThenBy(g => OnScreen(ScreenOf(g)) ? 0 : 1)
                         .ThenBy(g => g.transform.position.z).FirstOrDefault();
    }

    static bool OnScreen(Vector2 p)
    {
        return p.x >= 0 && p.y >= 0 && p.x < Screen.width && p.y < Screen.height;
    }

    static Vector2 ScreenOf(GameObject go)
    {
        var cam = Camera.main;
        // Without a main camera every object maps to (0,0).
        return cam == null ? Vector2.zero : (Vector2)cam.WorldToScreenPoint(go.transform.position);
    }

    /// <summary>Prints the loaded scene: its active objects that can be tapped or show text, an open message box, what OnGUI drew.</summary>
    public static void Show()
    {
        Engine.Output("scene: " + Application.loadedLevelName);
        // Starts at root objects only; ShowTree walks down from each.
        foreach (var go in Active().Where(g => g.transform.parent == null).ToList()) ShowTree(go, 1);
        // Playing, looping audio sources are reported as music.
        foreach (var a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.loop))
            Engine.Output(string.Format(CultureInfo.InvariantCulture, "music: {0} at volume {1:0.00}", a.clip.name, a.volume));
        var box = MessageBoxOpen();
        if (box != null) Engine.Output("message box: " + box);
        foreach (var d in GUI.LastFrame ?? new List<GUIDrawn>()) Engine.Output("gui " + d);
    }

    static void ShowTree(GameObject go, int depth)
    {
        // An object named Shadow is skipped along with everything under it.
        if (go.name == "Shadow") return;
        // A 2D collider counts only when enabled; a 3D collider counts whether or not it is
        // enabled.
        bool tappable = go.GetComponent<Collider2D>() != null && go.GetComponent<Collider2D>().enabled || go.GetComponent<Collider>() != null;
        var tm = go.GetComponent<TextMesh>();
        string text = tm != null && !string.IsNullOrEmpty(tm.text) ? " \"" + tm.text.Replace("\n", "\\n") + "\"" : "";
        var sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null && sr.sprite.texture != null) text += " [picture " + sr.sprite.texture.width + "x" + sr.sprite.texture.height + "]";
        if (tappable || text.Length > 0)
        {
            var p = ScreenOf(go);
            // The bracketed label is shown only for tappable objects without a TextMesh of their
            // own, so it is the child Text's label.
            string label = tappable && Label(go) != null && tm == null ? " [" + Label(go) + "]" : "";
            var r = go.GetComponent<Renderer>();
            // Alpha is printed only below 0.995.
            string alpha = r != null && r.material.color.a < 0.995f ? string.Format(CultureInfo.InvariantCulture, " (alpha {0:0.00})", r.material.color.a) : "";
            Engine.Output(new string(' ', depth * 2) + go.name + label + text + alpha + string.Format(CultureInfo.InvariantCulture, " @{0:0},{1:0}", p.x, p.y));
        }
        // Inactive children are skipped, and so is a tappable object's Text child, whose text was
        // already printed as the label. Depth grows only under objects that were printed.
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf && !(tappable && child.name == "Text")) ShowTree(child.gameObject, depth + (tappable || text.Length > 0 ? 1 : 0));
    }

    /// <summary>"title | body | [buttons]" of the open message box, or null.</summary>
    public static string MessageBoxOpen()
    {
        // Null when there is no manager, it is not open, or it holds no box.
        var mgr = UnityEngine.Object.FindObjectOfType<MessageBoxManager>();
        if (mgr == null || !mgr.IsOpen || mgr.messageBox == null) return null;
        var b = mgr.messageBox;
        return b.titleText.Text + " | " + b.bodyText.Text.Replace("\n", " / ") + " | "
             + string.Join(" ", b.visibleButtons.Select(x => "[" + x.transform.Find("Text").GetComponent<ShadowedText>().Text + "]"));
    }
}
