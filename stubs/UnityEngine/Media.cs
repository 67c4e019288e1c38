// Stand-in for Unity's audio, animation and web access: audio and animation record what was asked
// (the clip that plays, its volume, the clip cross-faded to) and play nothing; WWW reads files and
// data, and what the start's web handler serves: the stand-in has no network.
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
    }

    public class AudioSource : Behaviour
    {
        float startedAt = -1f;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, playOnAwake = true;
        bool paused;
        public bool isPlaying
        {
            get { return startedAt >= 0 && !paused && clip != null && (loop || Time.time - startedAt < clip.length); }
        }
        public void Play()
        {
            startedAt = Time.time; paused = false;
            Engine.Output("[audio] play " + (clip != null ? clip.name : "(no clip)") + " volume " + volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + (loop ? " loop" : ""));
        }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            Engine.Output("[audio] one-shot " + (c != null ? c.name : "(no clip)") + " volume " + (volume * volumeScale).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture));
        }
        public void Stop() { if (startedAt >= 0) Engine.Output("[audio] stop " + (clip != null ? clip.name : "")); startedAt = -1f; paused = false; }
        public void Pause() { if (startedAt >= 0 && !paused) { paused = true; Engine.Output("[audio] pause " + (clip != null ? clip.name : "")); } }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float length = 1f;
    }

    /// <summary>Legacy Animation: keeps its clips and the one cross-faded to.</summary>
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>The clip last cross-faded to.</summary>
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

        public void CrossFade(string name)
        {
            if (this[name] == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return; }
            if (Current != name && gameObject.activeInHierarchy) Engine.Output("[animation] " + gameObject.name + " cross-fade to " + name);
            Current = name;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
    }

    /// <summary>Piecewise cubic (Hermite) curve through its keys, as the editor's curves are.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];
        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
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
    }

    /// <summary>Reads file:// and data: URLs, and whatever the start's web handler serves; other hosts cannot be reached here, so they answer an error.</summary>
    public class WWW
    {
        /// <summary>The start may hand in a handler for http(s) URLs (a stand-in of a server); it returns the bytes, or null for an error.</summary>
        public static Func<string, byte[], byte[]> WebHandler;
        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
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
        public WWW(string url) : this(url, null) { }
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
    }

    public class TouchScreenKeyboard
    {
        public static bool isSupported { get { return false; } }
    }
}
