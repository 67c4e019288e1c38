/*
 * Drives a timed popup that shows a level's title, number and goal, and slides it in and out
 * through the FollowCamera on the same object. Show resets a countdown and animates the dock
 * origin to the visible position. Update runs the countdown, calls Hide when it reaches zero, and
 * deactivates the object once the slide-out time has also passed.
 */
using UnityEngine;

public class LevelInfoPopup : MonoBehaviour {
  public TextMesh goalTextmesh;
  public TextMesh levelTextmesh;
  public TextMesh titleTextmesh;
  private bool _isVisible = true;
  private FollowCamera _followCamera;
  /// <summary>
  /// Seconds left before hiding. After Hide it keeps falling below zero, and passing
  /// -showAnimationDuration marks the slide-out as finished.
  /// </summary>
  private float _timeToHide;

  public float showAnimationDuration = 0.5f;
  public float visibleTime = 5;
  public Vector2 dockOriginHidden = new Vector2(0.5f, 1.1f);
  public Vector2 dockOriginVisible = new Vector2(0.5f, 0.5f);

	// Use this for initialization
	void Awake () {
    _followCamera = gameObject.GetComponent<FollowCamera>();
	}

	// Update is called once per frame
	void Update () {
    _timeToHide -= Time.deltaTime;
    if(_isVisible) {
      if(_timeToHide <= 0) {
        Hide();
      }
    } else {
      // With the defaults, hiding starts 5 s after Show and the object switches off about 0.5 s
      // later, once the 0.5 s slide has had time to run.
      if(_timeToHide < -showAnimationDuration) {
        gameObject.SetActive(false);
      }
    }
	}

  public void SetText(string title, string level, string goal) {
    titleTextmesh.text = string.Format("<color=orange>{0}</color>", title);

    if (string.IsNullOrEmpty(level)) {
      levelTextmesh.text = string.Empty;
    }
    else {
      levelTextmesh.text = string.Format("<color=orange>{0}</color> {1}", "Level", level);
    }

    if (string.IsNullOrEmpty(goal)) {
      goal = "Not set";
    }

    goalTextmesh.text = string.Format("<color=orange>{0}</color> {1}", "Goal", goal);
  }

  public void Show() {
    _timeToHide = visibleTime;

    _isVisible = true;
    // An inactive popup is slid in from the hidden origin. One that is still active uses the
    // two-argument AnimateOrigin toward the visible origin instead.
    if(!gameObject.activeSelf) {
      gameObject.SetActive(true);
      _followCamera.AnimateOrigin(dockOriginHidden, dockOriginVisible, showAnimationDuration);
    } 
    else {
      _followCamera.AnimateOrigin(dockOriginVisible, showAnimationDuration);
    }
  }

  public void Hide() {
    _timeToHide = 0;
    _isVisible = false;
    _followCamera.AnimateOrigin(dockOriginHidden, showAnimationDuration);
  }

  public bool IsVisible {
    get {
      return  _isVisible;
    }
  }

  private void CloseLevelInfoPopup() {
    Hide();
  }
}
