/*
 * Turns each frame's mouse or first-touch state into GUI presses and swipe callbacks, and holds
 * the static focus and on-screen keyboard state. LateUpdate samples input, raycasts the pointer's
 * world point and reports swipe progress, then ScanForInput hands a press to a registered
 * GUIControl. Controls join the list through the Start scan and through CheckIn/CheckOut, which
 * look the manager up in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIInputManager : MonoBehaviour
{
	public LayerMask mask = -1;
	private List<GUIControl> _guiControls = new List<GUIControl>();

	public bool useDelta = true;

	private RaycastHit2D hit;
	private Vector3 inputWorldPos;
	
	private bool hasMouseDownOccured = false;
	private bool hasMouseUpOccured = false;
    public System.Action<Vector3, Vector3> onSwipeContinued;
	public bool useWorldUnits;
	// The update rate in seconds.
	public float updateInterval;
	private bool swipeStarted;
	private Vector3 swipeStart;
	private Vector3 swipeEnd;
	private float swipeStartTime;
	Camera cam;
	TextMesh debugText;
	int iDebugCount;

	void Start()
	{
		cam = Camera.main;

		//
		// Add in all existing controls...
		//
		GUIControl[] allGuiControls = (GUIControl[])FindObjectsOfType(typeof(GUIControl));
		foreach (var gui in allGuiControls)
		{
			AddItem(gui);
		}
		if(debugText == null)
		{
			// find text object for debug info
			GameObject noTxt = GameObject.FindGameObjectWithTag("DebugText");
			if(noTxt != null)
			{
				debugText = noTxt.GetComponent<TextMesh>();
			}
		}
	}
	void LateUpdate ()
	{
		hasMouseDownOccured = false;
		hasMouseUpOccured = false;

		// A zero-direction ray of length 0.1 acts as a point test, finding a 2D collider under the
		// pointer on the layers in mask.
		inputWorldPos = cam.ScreenToWorldPoint(Input.mousePosition);
		inputWorldPos.z = 0.0f;
		hit = Physics2D.Raycast(inputWorldPos, new Vector2(0.0f, 0.0f), 0.1f, mask);

        hasMouseUpOccured = Input.GetMouseButtonUp(0);
        hasMouseDownOccured = Input.GetMouseButtonDown(0);
        // A swipe starts on the press frame and its end point follows the pointer until the
        // release frame; while idle, the start point and time track the pointer every frame.
        if (swipeStarted) {
            swipeStarted = !hasMouseUpOccured;
            swipeEnd = Input.mousePosition;
        } else {
            swipeStarted = hasMouseDownOccured;
            swipeStart = Input.mousePosition;
            swipeStartTime = Time.time;
        }

		// Touch overrides mouse. Only the frame a touch begins counts as a press.
		if (Input.touchCount > 0)
		{
			switch(Input.touches[0].phase)
			{
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				hasMouseUpOccured = true;
				break;
			}

		    var phase = Input.touches[0].phase;
            switch (phase)
		    {
                case TouchPhase.Began:
			        hasMouseDownOccured = true;
			        break;
		        
                case TouchPhase.Ended:
			        hasMouseUpOccured = true;
			        break;
		    }

            if (swipeStarted) {
                swipeStarted = !(phase == TouchPhase.Ended);
                swipeEnd = Input.touches[0].position;

            } else {
                swipeStarted = (phase == TouchPhase.Began);
                swipeStart = Input.touches[0].position;
            }

            inputWorldPos = cam.ScreenToWorldPoint(Input.touches[0].position);
            inputWorldPos.z = 0.0f;

            hit = Physics2D.Raycast(inputWorldPos, new Vector2(0.0f, 0.0f), 0.1f, mask);
		}
        // Reports at most once per updateInterval seconds while a swipe is held and time is not
        // paused, since swipeStartTime is reset after each call. With useDelta the second argument
        // is end minus start, e.g. start (100,200) and end (150,260) give (50,60), in screen units
        // unless useWorldUnits converts both points first.
        if (swipeStarted && onSwipeContinued != null && Time.time - swipeStartTime >= updateInterval && Time.timeScale!=0) {
            Vector3 worldStart = swipeStart;
            Vector3 worldEnd = swipeEnd;
			if(useWorldUnits)
			{
				worldStart = cam.ScreenToWorldPoint(swipeStart);
				worldEnd = cam.ScreenToWorldPoint(swipeEnd);
			}
			if(useDelta)
				worldEnd -= worldStart;
            onSwipeContinued(worldStart, worldEnd);
            swipeStartTime = Time.time;
        }

		ScanForInput();
	}

	/// <summary>
	/// Runs only on a press frame with a collider hit. The collider's own GUIControl gets the first
	/// chance; if it declines, each registered active control is offered the hit transform until
	/// one accepts.
	/// </summary>
	private void ScanForInput ()
	{
		if (HasInput() && hit.collider!=null)
		{
			bool hitControl = false;
			
			GUIControl guiControl = hit.collider.gameObject.GetComponent<GUIControl>();
			if (guiControl != null)
			{
				hitControl = guiControl.ReceiveInput(hit.collider.gameObject.transform);
			}
			
			if ((!hitControl) && _guiControls != null && _guiControls.Count > 0)
			{
				for(int i=0; i<_guiControls.Count; i++)
				{
					GUIControl guiCtrl = _guiControls[i];
					if(guiCtrl == null || guiCtrl.gameObject == null)
					{
						Debug.LogWarning("Try to access game object that has been destroyed.");
					}
					if (_guiControls[i] != null
						&& _guiControls[i].gameObject!=null
						&& _guiControls[i].gameObject.activeSelf)
					{
						hitControl = _guiControls[i].ReceiveInput(hit.collider.gameObject.transform);
						
						if (hitControl)
							break;
					}
				}
			}
		}
	}

    /// <summary>
    /// Any button whose touch-down came before this call ignores its next touch-up, because
    /// GUIButton compares the cancel time with its touch-down time.
    /// </summary>
    public static void SwipeGestureOccured()
    {
        GUIButton.CancelClick();
    }

	private bool HasInput()
	{
		return hasMouseDownOccured;
	}

	private bool InputReleased()
	{
		return hasMouseUpOccured;
	}
	
	public void AddItem(GUIControl control)
	{
		if(control == null)
		{
			Debug.LogWarning("Try to add null control to InputManager.");
		}
		if (_guiControls.Contains(control) == false)
		{
			_guiControls.Add(control);
			if(_guiControls.Count==41 || _guiControls.Count == 42)
			{
				Debug.Break();
			}
		}
	}
	
	public void RemoveItem(GUIControl control)
	{
		if (_guiControls.Contains(control))
		{
			_guiControls.Remove(control);
		}
	}
	
	/// <summary>
	/// Does nothing when no manager is in the scene; controls that exist before the manager starts
	/// are picked up by its Start scan.
	/// </summary>
	public static void CheckIn(GUIControl control)
	{
		GUIInputManager input = (GUIInputManager)FindObjectOfType(typeof(GUIInputManager));
		if (input != null)
		{
			input.AddItem(control);
		}
	}
	
	public static void CheckOut(GUIControl control)
	{
		GUIInputManager input = (GUIInputManager)FindObjectOfType(typeof(GUIInputManager));
		if (input != null)
		{
			input.RemoveItem(control);
		}
	}
	
	public static GUIControl FocusedControl { get; private set; }

	/// <summary>
	/// FocusedControl is set before either notification, so LostFocus on the old control already
	/// sees the new one; null clears focus. It always returns true.
	/// </summary>
	public static bool Focus(GUIControl control)
	{	
		GUIControl oldFocus = FocusedControl;
		
		FocusedControl = control;
		
		if (oldFocus != null)
		{
			oldFocus.LostFocus(control);
		}
		
		if (FocusedControl != null)
		{
			FocusedControl.GotFocus(oldFocus);
		}
		
		return true;
	}
	
	public static void KeyPressed(string key)
	{
		GUITextBox textBox = FocusedControl as GUITextBox; 

		if (textBox != null)
		{
			textBox.HandleKey(key);
		}
	}

	public static void ShowKeyboard()
	{
		string keyboardText = string.Empty;
		if (FocusedControl is GUITextBox)
			keyboardText = ((GUITextBox)FocusedControl).Text;
		EnsureKeyboardExists();

		if(Keyboard!=null)
			Keyboard.Show();    
	}
	public static void HideKeyboard()
	{
		if(Keyboard!=null)
			Keyboard.Hide();
	}

	public static Keyboard Keyboard { get; set;}
	/// <summary>
	/// Instantiates the Keyboard resource on first need and keeps its component in the static
	/// property for later calls.
	/// </summary>
	private static void EnsureKeyboardExists()
	{
		if(Keyboard == null)
		{
			GameObject go = Instantiate(Resources.Load("Keyboard")) as GameObject;
			Keyboard = go.GetComponent<Keyboard>();
		}
	}
}
