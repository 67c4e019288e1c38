/*
 * Builds scene and prefab parts in code. Obj makes a positioned object, Add attaches a component
 * and runs a callback to set its fields, and Text, Shadowed and Button stack these into labelled,
 * clickable pieces. Common adds the camera and managers every scene needs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers that put together what the editor would have placed in a scene or prefab: objects,
/// components with their inspector fields, text, buttons. Art is blank.
/// </summary>
public static class Kit
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // worldPositionStays is false, so the x, y, z set next are local to the parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> wire = null) where T : Component
    {
        var c = go.AddComponent<T>();
        if (wire != null) wire(c);
        return c;
    }

    public static TextMesh Text(string name, Transform parent, float x, float y, string text, float z = 0)
    {
        var go = Obj(name, parent, x, y, z);
        var tm = Add<TextMesh>(go, t => { t.text = text; t.font = new Font { name = "blank" }; });
        return tm;
    }

    public static ShadowedText Shadowed(string name, Transform parent, float x, float y, string text, float z = 0)
    {
        // The TextMesh starts empty. The visible text is then handed to ShadowedText, which is
        // pointed at that mesh as its mainText.
        var tm = Text(name, parent, x, y, "", z);
        return Add<ShadowedText>(tm.gameObject, s => { s.Text = text; s.mainText = tm; });
    }

    public static BoxCollider2D Box(GameObject go, float w, float h)
    {
        return Add<BoxCollider2D>(go, b => b.size = new Vector2(w, h));
    }

    public static T Button<T>(string name, Transform parent, float x, float y, string label, params string[] commands) where T : GUIButton
    {
        var go = Obj(name, parent, x, y);
        Add<SpriteRenderer>(go);
        // The 3 by 0.8 collider is the button's click area.
        Box(go, 3f, 0.8f);
        // A null label skips the caption. An empty string still creates one.
        if (label != null) Shadowed("Text", go.transform, 0, 0, label, -0.01f);
        // The commands are copied into a new list, so later changes to the params array do not
        // reach the button.
        return Add<T>(go, b => b.OnClickedCommands = new List<string>(commands));
    }

    public static GUIButton Button(string name, Transform parent, float x, float y, string label, params string[] commands)
    {
        return Button<GUIButton>(name, parent, x, y, label, commands);
    }

    /// <summary>The things every scene of the game holds: the camera, the input manager, touch input and the sound manager.</summary>
    public static Camera Common()
    {
        var camGo = Obj("Main Camera", null, 0, 0, -10);
        camGo.tag = "MainCamera";
        // An orthographic size of 6.5 shows 13 world units of height.
        var cam = Add<Camera>(camGo, c => { c.orthographic = true; c.orthographicSize = 6.5f; });
        Add<GUIInputManager>(camGo);
        Add<AudioListener>(camGo);
        Add<EasyTouch>(Obj("EasyTouch"));
        // Unity names a clone "SoundManager(Clone)". Renaming it keeps the plain name.
        UnityEngine.Object.Instantiate(Resources.Load("SoundManager")).name = "SoundManager";
        return cam;
    }
}
