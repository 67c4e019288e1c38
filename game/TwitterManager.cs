using System.Collections;
using UnityEngine;

/// <summary>
/// Tweets through the SPTwitter plugin: a status, or a status with a screenshot of the screen.
/// </summary>
public class TwitterManager : CFHSingleton<TwitterManager>
{
    public static void EnsureTwitterManagerExists()
    {
        if (SharedInstance == null)
        {
            Debug.LogError("TwitterManager could not be created");
        }
    }

    /// <summary>True once the user has signed in to Twitter.</summary>
    public static bool IsUserOk
    {
        get { return SPTwitter.IsAuthed; }
    }

    public static IEnumerator Post(string status)
    {
        SPTwitter.Post(status);
        yield return null;
    }

    /// <summary>
    /// Captures the screen (root is the visual that must be on it) and posts the status with the
    /// capture as a PNG.
    /// </summary>
    public static IEnumerator PostScreenshot(string status, GameObject root)
    {
        bool done = false;
        Thumbnail shot = null;
        ScreenshotTool.SharedInstance.CaptureAsync(null, false, true, (ok, thumbnail) =>
        {
            shot = ok ? thumbnail : null;
            done = true;
        });
        while (!done)
        {
            yield return null;
        }
        if (shot != null)
        {
            SPTwitter.PostWithImage(status, shot.GetEncodedData());
        }
        else
        {
            SPTwitter.Post(status);
        }
    }
}
