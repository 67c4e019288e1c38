// Stand-in for Unity's audio, animation and web access: audio and animation record what was asked
// (the clip that plays, its volume, the clip cross-faded to) and play nothing; WWW reads files and
// data: the stand-in has no network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
        public int samples, channels = 1, frequency = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, panStereo;
        public bool loop, mute, playOnAwake = true, ignoreListenerVolume, ignoreListenerPause, bypassEffects;
        public int priority = 128;
        public float minDistance = 1f, maxDistance = 500f;
        bool paused;
        public bool isPlaying
        {
            get { return startedAt >= 0 && !paused && clip != null && (loop || Time.time - startedAt < clip.length); }
        }
        public float time { get { return startedAt < 0 ? 0 : (Time.time - startedAt) % Math.Max(0.001f, clip != null ? clip.length : 1f); } set { } }
        public void Play()
        {
            startedAt = Time.time; paused = false;
            Engine.Output("[audio] play " + (clip != null ? clip.name : "(no clip)") + " volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + (loop ? " loop" : "") + (mute ? " muted" : ""));
        }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            Engine.Output("[audio] one-shot " + (c != null ? c.name : "(no clip)") + " volume " + (volume * volumeScale).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        }
        public void Stop() { if (startedAt >= 0) Engine.Output("[audio] stop " + (clip != null ? clip.name : "")); startedAt = -1f; paused = false; }
        public void Pause() { if (startedAt >= 0 && !paused) { paused = true; Engine.Output("[audio] pause " + (clip != null ? clip.name : "")); } }
        public void UnPause() { if (paused) { paused = false; Engine.Output("[audio] resume " + (clip != null ? clip.name : "")); } }
        public static void PlayClipAtPoint(AudioClip c, Vector3 p) { Engine.Output("[audio] one-shot " + (c != null ? c.name : "(no clip)")); }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float weight, speed = 1f, time, length = 1f, normalizedTime;
        public bool enabled;
        public WrapMode wrapMode;
        public int layer;
    }

    /// <summary>Legacy Animation: keeps its clips and which one plays or is being cross-faded to.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public AnimationClip[] clips = new AnimationClip[0];
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>The clip playing or last cross-faded to.</summary>
        public string Current { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s))
                {
                    var c = (clips ?? new AnimationClip[0]).FirstOrDefault(x => x != null && x.name == name);
                    if (c == null && (clip == null || clip.name != name)) return null;
                    s = states[name] = new AnimationState { name = name, clip = c ?? clip, length = (c ?? clip).length };
                }
                return s;
            }
        }
        public IEnumerator GetEnumerator() { return (clips ?? new AnimationClip[0]).Where(c => c != null).Select(c => this[c.name]).GetEnumerator(); }
        public void AddClip(AnimationClip c, string name) { clips = (clips ?? new AnimationClip[0]).Concat(new[] { new AnimationClip { name = name, length = c != null ? c.length : 1f } }).ToArray(); }
        public bool isPlaying { get { return Current != null; } }
        public bool IsPlaying(string name) { return Current == name; }
        bool Start(string name, string verb)
        {
            if (this[name] == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
            if (Current != name && gameObject.activeInHierarchy) Engine.Output("[animation] " + gameObject.name + " " + verb + " " + name);
            Current = name;
            return true;
        }
        public bool Play() { return clip != null && Start(clip.name, "play"); }
        public bool Play(string name) { return Start(name, "play"); }
        public bool Play(string name, PlayMode mode) { return Start(name, "play"); }
        public void CrossFade(string name) { Start(name, "cross-fade to"); }
        public void CrossFade(string name, float fadeLength) { Start(name, "cross-fade to"); }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { Start(name, "cross-fade to"); }
        public AnimationState CrossFadeQueued(string name) { Start(name, "cross-fade to"); return this[name]; }
        public AnimationState PlayQueued(string name) { Start(name, "play"); return this[name]; }
        public void Blend(string name) { }
        public void Blend(string name, float targetWeight) { }
        public void Blend(string name, float targetWeight, float fadeLength) { }
        public void Stop() { Current = null; }
        public void Stop(string name) { if (Current == name) Current = null; }
        public void Sample() { }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>Piecewise cubic (Hermite) curve through its keys, as the editor's curves are.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public WrapMode preWrapMode, postWrapMode;
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public int length { get { return keys.Length; } }
        public Keyframe this[int i] { get { return keys[i]; } }
        public int AddKey(float time, float value)
        {
            keys = keys.Concat(new[] { new Keyframe(time, value) }).OrderBy(k => k.time).ToArray();
            return Array.FindIndex(keys, k => k.time == time);
        }
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            if (t >= keys[keys.Length - 1].time) return keys[keys.Length - 1].value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (t > b.time) continue;
                float dt = b.time - a.time, s = dt > 0 ? (t - a.time) / dt : 0f;
                float s2 = s * s, s3 = s2 * s;
                return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
            }
            return keys[keys.Length - 1].value;
        }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            float tan = t1 != t0 ? (v1 - v0) / (t1 - t0) : 0f;
            return new AnimationCurve(new Keyframe(t0, v0, 0, tan), new Keyframe(t1, v1, tan, 0));
        }
        public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, object>(name, value)); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public void AddBinaryData(string name, byte[] data) { fields.Add(new KeyValuePair<string, object>(name, data)); }
        public void AddBinaryData(string name, byte[] data, string fileName) { AddBinaryData(name, data); }
        public void AddBinaryData(string name, byte[] data, string fileName, string mimeType) { AddBinaryData(name, data); }
        public byte[] data { get { return new byte[0]; } }
    }

    /// <summary>Reads file:// and data: URLs, and whatever the start's web handler serves; other hosts cannot be reached here, so they answer an error.</summary>
    public class WWW : IDisposable
    {
        /// <summary>The start may hand in a handler for http(s) URLs (a stand-in of a server); it returns the bytes, or null for an error.</summary>
        public static Func<string, byte[], byte[]> WebHandler;
        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                if (bytes != null) t.LoadImage(bytes);
                return t;
            }
        }
        public void LoadImageIntoTexture(Texture2D tex) { if (bytes != null) tex.LoadImage(bytes); }
        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, new byte[0]) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(url.Substring(7));
                else if (url.StartsWith("data:")) bytes = Convert.FromBase64String(url.Substring(url.IndexOf(',') + 1));
                else if (WebHandler != null) bytes = WebHandler(url, postData);
                if (bytes == null) error = "Couldn't resolve host " + url;
            }
            catch (Exception ex) { error = ex.Message; bytes = null; }
            isDone = true;
        }
        public WWW(string url, byte[] postData, Hashtable headers) : this(url, postData) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData) { }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
        public void Dispose() { }
    }

    public static class Handheld
    {
        public static void Vibrate() { Engine.Output("[device] vibrate"); }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }
    public class TouchScreenKeyboard
    {
        public static bool isSupported { get { return false; } }
        public string text = "";
        public bool active, done;
        public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard { text = text, active = true }; }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type) { return Open(text); }
        public static bool hideInput;
    }
}
