/*
 * A one-time hint overlay whose dismissal is stored in PlayerPrefs under "Tutorial" + name +
 * "Suppressed", where a nonzero value means do not show again. Show instantiates uiPrefab under
 * this object if needed and starts a chain of iTween fades. The ui fades in over fadeInTime,
 * OnFadeInCompleted holds it for duration seconds, and OnVisibleCompleted fades it out over
 * fadeOutTime. isHidden cuts the chain short when Hide runs early. Inspector flags act as one-shot
 * commands in Update, and static helpers show, hide, suppress or reset tutorials by object or
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

[ExecuteInEditMode]
public class UITutorial : MonoBehaviour
{
    public string settingKey;
    public bool suppressed;
    public GameObject uiPrefab;
    public GameObject ui;
    /// <summary>
    /// Set only by ReadSetting, which Start and TipBox.Awake call. Show, Suppress and Reset rely on
    /// it having run.
    /// </summary>
    private string keySuppressed;

    public bool reset;
    public bool testShow, testHide, testSuppress;


    public bool suppressWhenTapped = true;  // suppress auto when top the text.
    public bool showWhenActive = true;      // auto show when gameObject activated
    public float fadeInTime = 1.0f;
    public float duration = 10.0f;
    float fadeOutTime = 1.0f;
    bool isHidden = true;

    void Awake()
    {
    }

    public void ReadSetting()
    {
        // For settingKey "Hint_PlayButton" the key is "TutorialHint_PlayButtonSuppressed", the
        // same form the static helpers build from a name.
        keySuppressed = "Tutorial" + settingKey + "Suppressed";

        suppressed = false;
        if (PlayerPrefs.HasKey(keySuppressed))
        {
            if (PlayerPrefs.GetInt(keySuppressed) != 0)
            {
                if (ui != null)
                    ui.gameObject.SetActive(false);
                suppressed = true;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        ReadSetting();

        if (ui != null)
        {
            ui.gameObject.SetActive(false);
            ui = null;
            uiPrefab = null;
        }
        if (showWhenActive)
        {
            Show();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each flag is cleared before it acts, so it fires once per setting. With
        // ExecuteInEditMode the flags also work from the inspector in the editor. The static
        // helpers set testShow or testHide to defer work until the object is active.
        if (reset)
        {
            reset = false;
            Reset();
        }

        if (testShow)
        {
            testShow = false;
            this.Show();
        }
        if (testHide)
        {
            testHide = false;
            this.Hide();
        }
        if (testSuppress)
        {
            testSuppress = false;
            this.Suppress();
        }
    }

    public void Suppress()
    {
        // Hide runs first, so a running fade chain stops at its next callback. The flag is then
        // written out at once rather than waiting for the application to quit.
        Hide();
        PlayerPrefs.SetInt(keySuppressed, 1);
        PlayerPrefs.Save();
        suppressed = true;
    }

    public void Reset()
    {
        if (PlayerPrefs.HasKey(keySuppressed))
        {
            PlayerPrefs.DeleteKey(keySuppressed);
            PlayerPrefs.Save();
        }
        // Deleting the key is what lets Show through. Clearing suppressed alone would not, since
        // Show checks PlayerPrefs, not the field.
        suppressed = false;
        Show();
    }

    public void Show()
    {
        try
        {
            if (PlayerPrefs.HasKey(keySuppressed))
            {
                if (PlayerPrefs.GetInt(keySuppressed) != 0)
                {
                    return;
                }
            }
            // The instance is created once and then reused. Parenting it and then zeroing
            // localPosition places it at this object's position.
            if (ui == null && uiPrefab != null)
            {
                ui = Instantiate(uiPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                ui.transform.parent = this.transform;
                ui.transform.localPosition = Vector3.zero;
            }

            if (ui != null)
            {
                ui.gameObject.SetActive(true);
                isHidden = false;
                // Snaps alpha to 0 so every show fades in from transparent, even when the ui was
                // still partly visible.
                iTween.FadeTo(ui, 0, 0);
                // The oncomplete callback is sent to this component's object, which continues the
                // chain in OnFadeInCompleted.
                iTween.FadeTo(ui,
                    iTween.Hash("alpha", 1.0f,
                            "time", fadeInTime,
                            "oncomplete", "OnFadeInCompleted",
                            "oncompletetarget", gameObject)
                    );
            }
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void OnFadeInCompleted()
    {
        Debug.Log("#### OnFadeInCompleted ###");
        // If Hide ran during the fade-in, the hold and the automatic hide are skipped.
        if (!isHidden)
        {
            // A fade from 1 to 1 changes nothing visible. It serves as a timer of duration seconds
            // whose completion triggers OnVisibleCompleted.
            iTween.FadeTo(ui,
                iTween.Hash("alpha", 1.0f,
                    "time", duration,
                    "oncomplete", "OnVisibleCompleted",
                    "oncompletetarget", gameObject)
                );
        }
    }

    public void OnVisibleCompleted()
    {
        this.Hide();
    }

    public void Hide()
    {
        // Fades alpha to 0 but leaves the ui active. When the ui is already hidden it does
        // nothing, so repeated calls have no further effect.
        if (!isHidden)
        {
            isHidden = true;
            if (ui)
                iTween.FadeTo(ui, 0, fadeOutTime);
        }
    }

    IEnumerator ShowAnimation(float fadeInTime, float duration, float fadeOutTime)
    {
        float fadeInRate = 1.0f / fadeInTime;
        float fadeOutRate = 1.0f / fadeOutTime;

        SpriteRenderer sr = ui.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            Color colorSav = new Color(sr.color.r, sr.color.g, sr.color.b, sr.color.a);
            Color colorStart = new Color(sr.color.r, sr.color.g, sr.color.b, 0.0f);
            Color colorEnd = new Color(sr.color.r, sr.color.g, sr.color.b, 1.0f);
            float t = 0.0f;

            while (isHidden == false && t < 1.0f)
            {
                t += Time.deltaTime * fadeInRate;
                sr.color = Color.Lerp(colorStart, colorEnd, t);
                yield return 0;
            }

            t = 0.0f;
            while (isHidden == false && t < duration)
            {
                t += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            t = 0.0f;
            while (isHidden == false && t < 1.0f)
            {
                t += Time.deltaTime * fadeOutRate;
                sr.color = Color.Lerp(colorEnd, colorStart, t);
                yield return 0;
            }

            sr.color = colorSav;
            ui.gameObject.SetActive(false);
            isHidden = true;
        }
    }

    public static void ShowTutorial(GameObject go)
    {
        if (go == null)
            return;

        var tutorial = go.GetComponent<UITutorial>();
        if (tutorial != null)
        {
            // Update does not run on an inactive object, so for one the flag waits until it is
            // activated and then shows the tutorial once.
            if (go.activeSelf)
            {
                tutorial.Show();
            }
            else
            {
                tutorial.testShow = true;
            }
        }
    }

    public static void HideTutorial(GameObject go)
    {
        if (go == null)
            return;

        var tutorial = go.GetComponent<UITutorial>();
        if (tutorial != null)
        {
            if (go.activeSelf)
            {
                tutorial.Hide();
            }
            else
            {
                tutorial.testHide = true;
            }
        }
    }

    public static void SuppressTutorialIfExists(GameObject go)
    {
        var tutorial = go.GetComponent<UITutorial>();
        if (tutorial != null)
        {
            tutorial.Suppress();
        }
    }

    public static bool IsTutorialSuppressed(string name)
    {
        var key = "Tutorial" + name + "Suppressed";
        // Counts only a stored value of exactly 1, the value both writers here store.
        if (PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key)==1 )
        {
            return true;
        }
        return false;
    }

    public static void SuppressTutorial(string name)
    {
        var key = "Tutorial" + name + "Suppressed";
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }

    public static void ResetAllTutorialSettings()
    {
        List<string> tutorialNames = new List<string>()
        {
            "Hint_Toolbox",
            "Hint_PlayButton",
            "Hint_StopButton",
            "Hint_TestDesignButton",
            "Hint_PauseButton",
            "Hint_GoBackToDesignButton",
            "Hint_GoToMenuButton",
            "Hint_NewDesignButton",
            "Hint_SaveDesignButton",
            "Hint_ShareDesignButton",
            "Hint_UploadDesignButton",
            "Hint_ShowGoalPanelButton",
            "Hint_HintButton",
            "Hint_GoalItemA",
            "Hint_RestartLevelButton",
            "Hint_ViewGoalButton",
            "Hint_ShareLevelButton",
            "CantDragSomeObjectInPlayMode",
            "Tip_LevelDesignStep1",
            "Tip_LevelDesignStep2",
            "Tip_LevelDesignStep3",
        };

        // Only the listed names are reset; a tutorial keyed by any other name keeps its saved
        // state.
        foreach (var name in tutorialNames)
        {
            var key = "Tutorial" + name + "Suppressed";
            PlayerPrefs.DeleteKey(key);
        }
        PlayerPrefs.Save();
    }
}
