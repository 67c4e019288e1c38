/*
 * Pins an object to a docking point on a camera's screen, recomputing its world position only when
 * the camera, screen size, docking settings, margins or an origin animation change. Update finds
 * the camera, advances any origin animation and compares current values with those saved by
 * UpdatePosition, which snapshots them and calls SetObjectPosition. Static margins set through
 * SetGlobalMarging shrink the usable screen rectangle for every instance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FollowCamera : MonoBehaviour {

	public Camera followedCamera;
	public ScreenDocking dock = ScreenDocking.MiddleCenter;
	public Vector2 dockOrigin = new Vector2(0.5f, 0.5f);
	/// <summary>
	/// Static margins in screen pixels, shared by every instance and set together through
	/// SetGlobalMarging.
	/// </summary>
	public static float marginRight;
	public static float marginBottom;
	public static float marginLeft;
	public float localMarginTop;
	/// <summary>
	/// Setting this forces one reposition on the next Update, after which it is cleared.
	/// </summary>
	public bool Refresh;
	
	private Vector3 cameraPos;
	private float screenWidth;
	private float screenHeight;
	private Vector2 oldDockOrigin;
	private ScreenDocking oldDock;
	/// <summary>
	/// When true, UpdatePosition places the object once and ignores later changes.
	/// </summary>
	public bool oneTimeOnly;
	private bool updatedOnce;
	private float oldCameraSize;
	/// <summary>
	/// Nothing here clears it, so after the first SetGlobalMarging call every Update repositions.
	/// </summary>
	private static bool globalMarginChanged;
	private float oldLocalMarginTop;

	public static float marginTop = 0;

	void Start () {
		oldLocalMarginTop = localMarginTop;
		EnsureCameraSetup();
		UpdatePosition();
	}
	
	void EnsureCameraSetup()
	{
		// Prefers the first camera tagged GUICamera and falls back to the main camera; it runs
		// each frame, so a camera assigned or destroyed later is picked up.
		if(followedCamera == null){
			var cameras = FindObjectsOfType<Camera>();
			foreach(var c in cameras){
				if(c.gameObject.tag == "GUICamera"){
					followedCamera = c;
					break;
				}
			}
			
			if(followedCamera == null){
				followedCamera = Camera.main;
			}
		}	
	}

	private Vector2 fromOrigin;
	private Vector2 toOrigin;
	private float originAnimationDuration;
	private float originAnimationDelta;

	public void AnimateOrigin(Vector2 from, Vector2 to, float duration){
		fromOrigin = from;
		toOrigin = to;
		originAnimationDelta = 0;
		originAnimationDuration = duration;
	}

	/// <summary>
	/// Starts the animation from the current dockOrigin.
	/// </summary>
	public void AnimateOrigin(Vector2 to, float duration){
		fromOrigin = dockOrigin;
		toOrigin = to;
		originAnimationDelta = 0;
		originAnimationDuration = duration;
	}

	void Update() {
		
		EnsureCameraSetup();
		if(followedCamera == null) { return; }
		var forceDirty = false;

		// A positive duration means an animation is running; Lerp clamps the fraction, so the last
		// frame lands on toOrigin before the duration is reset to zero.
		if(originAnimationDuration > 0) {
			originAnimationDelta += Time.deltaTime;

			dockOrigin = Vector2.Lerp(fromOrigin, toOrigin, originAnimationDelta / originAnimationDuration);
			forceDirty = true;
			if(originAnimationDelta >= originAnimationDuration) {
				originAnimationDelta = originAnimationDuration = 0;
			}
		}

		if(forceDirty || Refresh || 
			followedCamera.transform.position != cameraPos ||
			followedCamera.orthographicSize != oldCameraSize ||
			Screen.width != screenWidth ||
			Screen.height != screenHeight || 
			dockOrigin.x != oldDockOrigin.x ||
			dockOrigin.y != oldDockOrigin.y ||
			dock != oldDock ||
			localMarginTop != oldLocalMarginTop ||
			globalMarginChanged) // watch the transform.position is there changed
		{	
			Refresh = false;
			UpdatePosition();
		}
	}
	
	void UpdatePosition(){
		// With oneTimeOnly only the first call does any work, though Update still compares values
		// each frame.
		if(oneTimeOnly && updatedOnce){
			return;
		}
		
		updatedOnce=true;
		
		cameraPos     = followedCamera.transform.position;
		oldCameraSize = followedCamera.orthographicSize;
		screenWidth   = Screen.width;
		screenHeight  = Screen.height;
		oldDockOrigin.x = dockOrigin.x;
		oldDockOrigin.y = dockOrigin.y;
		oldDock       = dock;
		oldLocalMarginTop = localMarginTop;
		
		SetObjectPosition(followedCamera, this.gameObject, dock, dockOrigin);
	}

	
	public void SetObjectPosition(Camera camera, GameObject go, ScreenDocking dock, Vector2 dockOrigin){
		//calculating margin outside the screen;
		float marginW = Screen.width - (marginLeft + marginRight);
		// marginW and marginH are the screen area left after the margins; localMarginTop trims
		// only this instance's top.
		float marginH = Screen.height - (marginTop + marginBottom + localMarginTop);

		float newScreenPosX = 0;
		float newScreenPosY = 0;

		switch ( dock )
		{
		case ScreenDocking.TopLeft:
			newScreenPosX = 0;
			newScreenPosY = 1;
			break;
		case ScreenDocking.TopCenter:
			newScreenPosX = 0.5f;
			newScreenPosY = 1;
			break;
		case ScreenDocking.TopRight:
			newScreenPosX = newScreenPosY = 1;
			break;
		case ScreenDocking.MiddleLeft:
			newScreenPosX = 0;
			newScreenPosY = 0.5f;
			break;
		case ScreenDocking.MiddleCenter:
			newScreenPosX = newScreenPosY = 0.5f;
			break;
		case ScreenDocking.MiddleRight:
			newScreenPosX = 1;
			newScreenPosY = 0.5f;
			break;
		case ScreenDocking.BottomLeft:
			newScreenPosX = newScreenPosY = 0;
			break;
		case ScreenDocking.BottomCenter:
			newScreenPosX = 0.5f;
			newScreenPosY = 0;
			break;
		case ScreenDocking.BottomRight:
			newScreenPosX = 1;
			newScreenPosY = 0;
			break;
		}

		// Maps the dock fraction into the margin box: on a 1000-pixel-wide screen with left and
		// right margins of 100, MiddleCenter gives 100 + 0.5 * 800 = 500.
		newScreenPosX = marginLeft + (newScreenPosX * marginW);
		newScreenPosY = marginBottom + (newScreenPosY * marginH);
		
		// Keeps the object's current screen depth, so the new world point stays at the same
		// distance from the camera.
		Vector3 takeoutPos     = camera.WorldToScreenPoint(go.transform.position);
		Vector3 newScreenPos   = camera.ScreenToWorldPoint(
			new Vector3(
				newScreenPosX, 
				newScreenPosY, 
				takeoutPos.z
				)
			);
		
		go.transform.position = newScreenPos;
		// Shifts the object by its own scale so dockOrigin picks which point of it sits at the
		// dock: 0.5 leaves it in place, and an x of 0 moves it half its local scale to the right.
		go.transform.localPosition = new Vector3(go.transform.localPosition.x + ( 0.5f - dockOrigin.x ) * go.transform.localScale.x, 
		                                         go.transform.localPosition.y + ( 0.5f - dockOrigin.y ) * go.transform.localScale.y, 
		                                         go.transform.localPosition.z);
	}

	public static void SetGlobalMarging( float left, float top, float right, float bottom )
	{
		// Takes effect for every instance on its next Update through globalMarginChanged.
		marginTop = top;
		marginLeft = left;
		marginRight = right;
		marginBottom = bottom;

		globalMarginChanged = true;
	}
}
