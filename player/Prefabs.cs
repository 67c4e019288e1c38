/*
 * Registers factories with Engine under the names the game loads through Resources. Each factory
 * builds a GameObject tree with Kit and wires the component fields an inspector would set. The
 * message box factory loads the "MessageBoxButton" prefab while it builds, so that name must
 * already be registered when a box is made. Sound clips are blank AudioClips, one for each entry
 * in SoundNames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Kit;

/// <summary>
/// The prefabs and assets that the game loads from Resources by name, put together as the editor
/// would have made them. Art and sounds are blank placeholders.
/// </summary>
public static class Prefabs
{
    /// <summary>Every clip name the code asks SoundManager for.</summary>
    public static readonly string[] SoundNames = { "SceneCommon", "ButtonClicked", "MessageBoxOpen", "message_01", "DiceRoll", "PieceMove" };

    public static void Register()
    {
        Engine.RegisterPrefab("SoundManager", SoundManagerPrefab);
        // The manager sits at z -5, the same depth as the message box it manages.
        Engine.RegisterPrefab("MessageBoxManager", () => Add<MessageBoxManager>(Obj("MessageBoxManager", null, 0, 0, -5)).gameObject);
        Engine.RegisterPrefab("GUIMessageBox", MessageBoxPrefab);
        // The label is "" rather than null, so the button still gets a ShadowedText caption child.
        // Kit skips the caption only on null.
        Engine.RegisterPrefab("MessageBoxButton", () => Button("MessageBoxButton", null, 0, 0, "", "OnMessageBoxButtonClicked").gameObject);
        Engine.RegisterPrefab("ProgressIndicatorPrefab", ProgressIndicatorPrefab);
        Engine.RegisterPrefab("Keyboard", ControlScenes.KeyboardPrefab);
    }

    static GameObject SoundManagerPrefab()
    {
        var go = Obj("SoundManager");
        // Music loops. The three effect sources, Fx1 to Fx3, have playOnAwake off, so they stay
        // silent until a sound is played on them.
        var music = Add<AudioSource>(Obj("Music", go.transform), a => a.loop = true);
        var fx = Enumerable.Range(1, 3).Select(i => Add<AudioSource>(Obj("Fx" + i, go.transform), a => a.playOnAwake = false)).ToArray();
        Add<SoundManager>(go, s =>
        {
            s.MusicAudioSource = music;
            s.SoundFxAudioSource = fx;
            // Each name becomes a blank 0.3-second clip, so a lookup by any of these names finds a
            // clip.
            s.SoundBank = SoundNames.Select(n => new AudioClip { name = n, length = 0.3f }).ToList();
        });
        return go;
    }

    static GameObject MessageBoxPrefab()
    {
        // In front of everything a scene holds.
        var go = Obj("GUIMessageBox", null, 0, 0, -5);
        var full = Button("FullBackground", go.transform, 0, 0, null, "OnFullBackgroundClicked");
        // The camera from Kit.Common has orthographic size 6.5, so its view is 13 units tall. A 20
        // by 20 collider covers that view, catching clicks outside the box.
        full.GetComponent<BoxCollider2D>().size = new Vector2(20, 20);
        full.showAnimation = false;
        full.ClickSound = null;
        // With the box at z -5, the parts sit at these world depths: this backdrop at -4.5, the
        // background at -5, the content at -5.1 and the buttons at -5.2. The backdrop is therefore
        // farthest from the camera at -10.
        full.transform.localPosition = new Vector3(0, 0, 0.5f);
        var background = Obj("Background", go.transform);
        Add<SpriteRenderer>(background);
        var content = Obj("ContentPanel", go.transform, 0, 0, -0.1f);
        // The button row sits 2 units below the content centre and 0.1 nearer the camera than the
        // content.
        var buttons = Obj("ButtonsPanel", content.transform, 0, -2f, -0.1f);
        Add<GUIMessageBox>(go, b =>
        {
            b.fullBackground = full.transform;
            b.background = background.transform;
            b.ContentPanel = content;
            b.ButtonsPanel = buttons;
            b.titleText = Shadowed("Title", content.transform, 0, 2f, "");
            b.bodyText = Shadowed("Body", content.transform, 0, 0.5f, "");
            b.buttonPrefab = (GameObject)Resources.Load("MessageBoxButton");
        });
        return go;
    }

    static GameObject ProgressIndicatorPrefab()
    {
        var go = Obj("ProgressIndicator");
        // The spinning icon sits 1.5 units left of the text, which stays at the centre.
        var icon = Obj("Icon", go.transform, -1.5f, 0);
        Add<SpriteRenderer>(icon);
        Add<ProgressIndicator>(go, p =>
        {
            p.rotatingIcon = icon.transform;
            p.text = Shadowed("Text", go.transform, 0, 0, "");
        });
        return go;
    }
}
