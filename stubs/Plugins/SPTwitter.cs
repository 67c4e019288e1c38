// Stand-in for the SPTwitter plugin and Twitter behind it (a sign-in and posting service that cannot
// be had here): signing in always succeeds and is kept in PlayerPrefs; posts are printed and kept.
using System.Collections.Generic;
using UnityEngine;

public static class SPTwitter
{
    /// <summary>Every status posted this run, newest last.</summary>
    public static readonly List<string> Posts = new List<string>();

    public static bool IsAuthed { get { return PlayerPrefs.GetInt("SPTwitter.Authed", 0) == 1; } }

    public static void AuthificateUser()
    {
        PlayerPrefs.SetInt("SPTwitter.Authed", 1);
        PlayerPrefs.Save();
        Engine.Output("[twitter] signed in");
    }

    public static void Post(string status)
    {
        Posts.Add(status);
        Engine.Output("[twitter] posted: " + status);
    }

    public static void PostWithImage(string status, byte[] image)
    {
        Posts.Add(status);
        Engine.Output("[twitter] posted with a " + (image == null ? 0 : image.Length) + "-byte image: " + status);
    }
}
