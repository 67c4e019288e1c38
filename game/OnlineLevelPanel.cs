/*
 * Arranges its save buttons in a grid when it starts, hides itself when the close button or
 * background gets input, and sets a shared play/design flag before refreshing button icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnlineLevelPanel : GUIControl {
    public Transform closeButton;
    public Transform fullBackground;

    /// <summary>
    /// Static, so every panel shares one mode, starting in play mode.
    /// </summary>
    public static bool InPlayMode = true;

    public string gameData;
    public List<Transform> saveButtons = new List<Transform>();
    
    private void Start() {
        if (saveButtons != null && saveButtons.Count > 0) {
            for (var i = 0; i < saveButtons.Count; i++) {
                var saveButton = saveButtons[i];
                // Five buttons per row, 2.2 apart from x -4.4, rows 1.9 lower each; index 7 lands
                // at (0, -1.5, -5).
                saveButton.localPosition = new Vector3(-4.4f + (i % 5) * 2.2f, 0.4f + (i / 5) * -1.9f, -5f);
            }
        }
    }

    private void Update() { }

    /// <summary>
    /// Returns true only when closing consumed the input; save buttons report false.
    /// </summary>
    protected override bool OnReceiveInput(Transform tx) {
        if (tx == closeButton || tx == fullBackground) {
            Hide();
            return true;
        }

        if (saveButtons.Contains(tx)) { }

        return false;
    }

    public void Show() { gameObject.SetActive(true); }

    public void Hide() { gameObject.SetActive(false); }

    public void SwitchToDesignMode() {
        InPlayMode = false;
        UpdateButtonsIcons();
    }

    public void SwitchToPlayMode() {
        InPlayMode = true;
        UpdateButtonsIcons();
    }

    public void UpdateButtonsIcons() {
        for (var i = 0; i < saveButtons.Count; i++) 
        {
          
        }
    }

    private void UpdateButton(Transform txButton, string gameData) { }
}
