/*
 * Routes left-button presses to the GUIControl under the pointer. Each frame, Update converts the
 * mouse position to world space with the main camera and raycasts there against inputLayerMask.
 * Unless input is suppressed, ScanForInput then updates the public press and release flags and, on
 * a press over a collider, passes that collider's transform to its control's ReceiveInput. The
 * static Instance is set in Start.
 */
using UnityEngine;

public class GlobalInputManager : MonoBehaviour
{
    RaycastHit2D hit;

    Vector3 inputPos;
    float suppressDuration;
    public LayerMask inputLayerMask = -1;

    public bool isMouseDown = false;
    public bool isMouseDownHandled = false;
    public bool isMouseReleased = false;
    public bool isMouseReleasedHandled = false;

    public static GlobalInputManager Instance { get; private set; }

    #region MonoBehaviour methods

    void Start()
    {
        Instance = this;
    }

    void Update()
    {
        suppressDuration -= Time.deltaTime;
        // ScreenToWorldPoint keeps the screen depth, so z is zeroed to put the ray on the 2D
        // plane.
        inputPos = Camera.main.ScreenToWorldPoint(GetInputPosition());
        inputPos.z = 0;
        // The raycast runs every frame even while suppressed, so hit is current as soon as input
        // resumes.
        hit = Physics2D.Raycast(inputPos, new Vector2(0f, 0f), 0.1f, inputLayerMask);

        if (suppressDuration <= 0)
        {
            ScanForInput();
        }
    }

    #endregion

    #region Main methods

    /// <summary>
    /// Scans for input from either the left mouse button 
    /// or the first touch on the screen
    /// </summary>
    private void ScanForInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isMouseDown = true;
            isMouseDownHandled = false;

            isMouseReleased = false;
            isMouseReleasedHandled = false;

            if (hit.collider != null)
                OnMouseDown();
        }

        if (Input.GetMouseButtonUp(0))
        {
            isMouseReleased = true;
            isMouseReleasedHandled = false;
            OnMouseUp();
        }

    }

    public void SuppressInput(float duration)
    {
        suppressDuration = duration;
    }

    public void SuppressMore(float additionalTime)
    {
        // A negative leftover counts as zero: with -0.5 s remaining and 1 s added, suppression
        // lasts 1 s, not 0.5 s.
        suppressDuration = Mathf.Max(suppressDuration, 0) + additionalTime;
    }

    Vector3 GetInputPosition()
    {
        return Input.mousePosition;
    }

    #endregion

    public void OnMouseDown()
    {
        // Uses this frame's hit; ScanForInput calls this only when hit.collider is set.
        GUIControl control = hit.collider.gameObject.GetComponent<GUIControl>();
        if (control != null)
            control.ReceiveInput(hit.collider.transform);
    }

    public void OnMouseUp()
    {

    }
}
