using FacebookCross.Facebook;
using UnityEngine;

/// <summary>
/// One-time actions that each scene needs done: LoadingScene, SceneBase (twice per scene),
/// MoreGamesScene, MostDownloadLevelsScene and ShareScene call Initialize, so it is safe to call
/// again. The objects it makes are kept across scene loads.
/// </summary>
public static class SceneManager
{
    public static void Initialize()
    {
        // The game's social features go through the Facebook bridge.
        if (!(BradaVik.Utility.Social is AndroiSocialBridge))
        {
            BradaVik.Utility.Social = new AndroiSocialBridge();
        }

        // The page that hosts the game answers Facebook calls through this helper object.
        if (GameObject.Find(Facebook.helperGameObjectName) == null)
        {
            new GameObject(Facebook.helperGameObjectName, typeof(FacebookHelperMonobehaviour));
        }
    }
}
