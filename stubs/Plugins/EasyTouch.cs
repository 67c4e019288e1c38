// Stand-in for the EasyTouch input library: a small working replacement that turns the engine's
// single pointer into the gestures the game's controls read (touch start/down/up, drag, swipe).
using UnityEngine;

public class Gesture
{
    public Vector2 startPosition, position, deltaPosition;
    public EasyTouch.SwipeType swipe;
    public float swipeLength;
    /// <summary>The front-most 2D collider under the touch's start, kept for all its later events.</summary>
    public GameObject pickObject;
    public Camera pickCamera;

    public Vector3 GetTouchToWordlPointUsingPickCamera(float z, bool worldZ)
    {
        var cam = pickCamera ?? Camera.main;
        return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, worldZ ? z - cam.transform.position.z : z));
    }
}

public class EasyTouch : MonoBehaviour
{
    public enum SwipeType { None, Left, Right, Up, Down, Other }
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void DragStartHandler(Gesture gesture);
    public delegate void DragHandler(Gesture gesture);
    public delegate void DragEndHandler(Gesture gesture);
    public delegate void SwipeStartHandler(Gesture gesture);
    public delegate void SwipeHandler(Gesture gesture);
    public delegate void SwipeEndHandler(Gesture gesture);

    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;
    public static event DragStartHandler On_DragStart;
    public static event DragHandler On_Drag;
    public static event DragEndHandler On_DragEnd;
    public static event SwipeStartHandler On_SwipeStart;
    public static event SwipeHandler On_Swipe;
    public static event SwipeEndHandler On_SwipeEnd;

    public static EasyTouch instance;
    public float swipeTolerance = 0.85f;
    /// <summary>Pixels the pointer must move before a drag or swipe starts.</summary>
    public float moveTolerance = 5f;

    bool touching, moving;
    Gesture current;
    Vector2 lastPosition;

    void Awake() { instance = this; }
    void OnDestroy() { if (instance == this) instance = null; }

    void Update()
    {
        // Only the left mouse button is read, as a single pointer. The real EasyTouch also reads
        // Input.touches, so there a gesture can come from several fingers.
        Vector2 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0) && !touching)
        {
            touching = true; moving = false; lastPosition = pos;
            current = new Gesture { startPosition = pos, position = pos, pickCamera = Camera.main, pickObject = Pick(pos) };
            Raise(On_TouchStart);
        }
        if (!touching) return;
        var g = current;
        g.deltaPosition = pos - lastPosition;
        g.position = pos;
        lastPosition = pos;
        SetSwipe(g);
        if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
        {
            if (!moving && (pos - g.startPosition).magnitude > moveTolerance)
            {
                moving = true;
                if (g.pickObject != null) Raise(On_DragStart); else Raise(On_SwipeStart);
            }
            if (moving && g.deltaPosition.sqrMagnitude > 0)
            {
                if (g.pickObject != null) Raise(On_Drag); else Raise(On_Swipe);
            }
        }
        if (Input.GetMouseButton(0)) Raise(On_TouchDown);
        if (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0))
        {
            touching = false;
            if (moving) { if (g.pickObject != null) Raise(On_DragEnd); else Raise(On_SwipeEnd); }
            Raise(On_TouchUp);
        }
    }

    void SetSwipe(Gesture g)
    {
        var v = g.position - g.startPosition;
        g.swipeLength = v.magnitude;
        var n = v.normalized;
        g.swipe = g.swipeLength == 0 ? SwipeType.None
            : Vector2.Dot(n, Vector2.right) >= swipeTolerance ? SwipeType.Right
            : Vector2.Dot(n, -Vector2.right) >= swipeTolerance ? SwipeType.Left
            : Vector2.Dot(n, Vector2.up) >= swipeTolerance ? SwipeType.Up
            : Vector2.Dot(n, -Vector2.up) >= swipeTolerance ? SwipeType.Down : SwipeType.Other;
    }

    static GameObject Pick(Vector2 screen)
    {
        var cam = Camera.main;
        if (cam == null) return null;
        // Only 2D colliders are picked, by a point test at the camera's screen-to-world point. The
        // real EasyTouch can also pick 3D objects by a raycast from the pick camera.
        var c = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)), Physics2D.AllLayers);
        return c != null ? c.gameObject : null;
    }

    void Raise(System.Delegate handler)
    {
        if (handler == null) return;
        foreach (var d in handler.GetInvocationList())
        {
            // An exception thrown by one handler is logged, and the remaining handlers still run.
            // With the real library's plain event calls, such an exception would stop the others
            // and reach the caller.
            try { d.DynamicInvoke(current); }
            catch (System.Reflection.TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }
    }
}
