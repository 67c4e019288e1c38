/*
 * Scene navigation helper together with the loading-scene component. The static LoadLevel
 * remembers which scene to navigate back to and which level is the target, shows a progress
 * indicator, and starts loading the lower-cased target asynchronously, recording it in
 * IsLevelLoadedOnce. A LevelLoader placed in a scene starts its own asynchronous load of
 * TargetLevelName on its first Update and shows progress as a percentage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelLoader : MonoBehaviour
{
    static public string TargetLevelName = "LevelDesigner";

    static public string NavigateBackLevelName = "MainMenu";

    static public Dictionary<string, bool> IsLevelLoadedOnce = new Dictionary<string, bool>();

    static public void LoadLevel(string targetLevel, string currentLevel = null, bool showLoadingScene = true)
    {
        // With no current level given, the scene being left becomes the back target.
        if (string.IsNullOrEmpty(currentLevel))
        {
            NavigateBackLevelName = Application.loadedLevelName;
        }
        else
        {
            NavigateBackLevelName = currentLevel;
        }
        TargetLevelName = targetLevel;
        string lower = targetLevel.ToLower();
        ProgressIndicator.Show("Loading...");
        Application.LoadLevelAsync(lower);
        
        // Keys are lower-cased names and every value is true, so only key presence matters.
        if (!IsLevelLoadedOnce.ContainsKey(lower))
        {
            IsLevelLoadedOnce.Add(lower, true);
        }
    }

    public ShadowedText progressText;

    AsyncOperation loadingOp;

    bool isStarted = false;

    float _lastProgress = 0;

    void Update()
	{
        if (isStarted == false)
        {
            isStarted = true;
            StartCoroutine(LoadCoro());
        }

        if (loadingOp != null && 
            _lastProgress != loadingOp.progress)
        {
            _lastProgress = loadingOp.progress;
            // For example, progress 0.456 gives 45.6 + 0.5 = 46.1, which rounds to 46 and is shown
            // as "Loading... (46)%".
            progressText.Text = string.Format("Loading... ({0})%", Mathf.Round(loadingOp.progress * 100 + 0.5f));
        }
    }

    IEnumerator LoadCoro()
    {
        loadingOp = Application.LoadLevelAsync(TargetLevelName);
        yield return loadingOp;
    }
}
