/*
 * Tracks a layout mode for an object that also carries a FollowCamera, running UpdateLayout at
 * start and again on any frame where mode differs from the mode last recorded.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof (FollowCamera))]
public class AdAwaredLayout : MonoBehaviour {
	private FollowCamera target;
	private CameraManager cameraMgr;
	private AdAwaredLayoutMode _oldMode;

	public AdAwaredLayoutMode mode;
	/// <summary>
	/// Static, so when it has a value it replaces Normal as the starting mode of every instance in
	/// Awake.
	/// </summary>
	private static AdAwaredLayoutMode? _TestMode;
	
	public float cameraDesiredWidth = 7f;
	public float cameraDesiredHeight = 11f;

	public float cameraDesiredWidthWithAd = 7f;
	public float cameraDesiredHeightWithAd = 12f;

	void Awake() {
		mode = AdAwaredLayoutMode.Normal;
		if(_TestMode.HasValue) {
			mode = _TestMode.Value;
		}

		target = gameObject.GetComponent<FollowCamera>();
		cameraMgr = gameObject.GetComponent<CameraManager>();
	}

	void Start() {
		UpdateLayout();
	}
	
	void Update () {
		if(mode != _oldMode) {
			UpdateLayout();
		}
	}

	private void UpdateLayout() {
		_oldMode = mode;
	}
}
