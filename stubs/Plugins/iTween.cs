// Stand-in for the iTween tween library: a small working replacement that tweens, over frames,
// what its callers ask (MoveTo, ScaleTo, FadeTo, FadeFrom) and sends oncomplete when done.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only time, delay, the target position, scale or alpha, and the oncomplete keys are read; an
/// easetype, looptype, speed or islocal argument is ignored here, unlike iTween, which honours
/// them.
/// </summary>
public class iTween : MonoBehaviour
{
    string kind;
    float time, delay, elapsed;
    Vector3 from, to;
    float fromAlpha, toAlpha;
    string onComplete;
    GameObject onCompleteTarget;
    object onCompleteParams;
    bool started;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
    public static void FadeFrom(GameObject target, float alpha, float time) { FadeFrom(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeFrom(GameObject target, Hashtable args)
    {
        float current = Alpha(target);
        var h = new Hashtable(args);
        SetAlpha(target, Float(args, "alpha", 0f));
        h["alpha"] = current;
        Launch(target, "fade", h);
    }

    static float Float(Hashtable h, string key, float def) { return h.ContainsKey(key) ? System.Convert.ToSingle(h[key]) : def; }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        if (target == null) return;
        // A new tween of a kind replaces the running one of that kind, as iTween does.
        foreach (var old in target.GetComponents<iTween>()) if (old.kind == kind) DestroyImmediate(old);
        var tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.time = Float(args, "time", 1f);
        tw.delay = Float(args, "delay", 0f);
        tw.onComplete = args["oncomplete"] as string;
        tw.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
        tw.onCompleteParams = args["oncompleteparams"];
        if (kind == "move") tw.to = args["position"] is Vector3 ? (Vector3)args["position"] : target.transform.position;
        if (kind == "scale") tw.to = args["scale"] is Vector3 ? (Vector3)args["scale"] : target.transform.localScale;
        if (kind == "fade") tw.toAlpha = Float(args, "alpha", Float(args, "amount", 0f));
        if (tw.time <= 0 && tw.delay <= 0) tw.Begin();
    }

    void Begin()
    {
        started = true;
        if (kind == "move") from = transform.position;
        if (kind == "scale") from = transform.localScale;
        if (kind == "fade") fromAlpha = Alpha(gameObject);
        Apply(time <= 0 ? 1f : 0f);
        if (time <= 0) Finish();
    }

    void Update()
    {
        if (!started)
        {
            delay -= Time.deltaTime;
            if (delay > 0) return;
            Begin();
            if (this == null) return;
        }
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
        Apply(t);
        if (t >= 1f) Finish();
    }

    void Apply(float t)
    {
        // iTween's default ease is easeOutExpo.
        float e = t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        if (kind == "move") transform.position = Vector3.Lerp(from, to, e);
        if (kind == "scale") transform.localScale = Vector3.Lerp(from, to, e);
        if (kind == "fade") SetAlpha(gameObject, Mathf.Lerp(fromAlpha, toAlpha, e));
    }

    void Finish()
    {
        enabled = false;
        DestroyImmediate(this);
        if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
        {
            if (onCompleteParams != null) onCompleteTarget.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
            else onCompleteTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
        }
    }

    static IEnumerable<Renderer> Renderers(GameObject go) { return go.GetComponentsInChildren<Renderer>(true); }

    static float Alpha(GameObject go)
    {
        foreach (var r in Renderers(go)) return r.material.color.a;
        return 1f;
    }

    static void SetAlpha(GameObject go, float a)
    {
        foreach (var r in Renderers(go))
        {
            var c = r.material.color; c.a = a; r.material.color = c;
        }
    }
}
