using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GUIButton : GUIControl
{
	public string PressSound;
	/// <summary>
	/// When checked, the onclick command is raised before the button animation, else it's raised after animation
	/// </summary>
	public bool raiseCommandBeforeAnimate;
	#region Public Fields

	/// <summary>
	/// List of commands to call when the button is clicked.
	/// </summary>
	public List<string> OnClickedCommands = new List<string>();

	/// <summary>
	/// Should the command be sent to the parent hierarchy or only to
	/// this transform.
	/// </summary>
	public bool bubbleCommand = true;

	/// <summary>
	/// Should the button animate when clicked?
	/// </summary>
	public bool showAnimation = true;

	/// <summary>
	/// Sound to play when the button is clicked.
	/// </summary>
	public string ClickSound = "ButtonClicked";

	/// <summary>
	/// If the button accept focus (otherwise previous focused control won't be deselected)
	/// </summary>
	public bool acceptFocus = true;

	/// <summary>
	/// An option value to keep with the button
	/// </summary>
	public object value;

	#endregion

	#region Private Fields
	
	private Transform xform;
	private Vector3 originalLocalScale;
	/// <summary>
	/// Shared by all buttons: one CancelClick call voids every touch that went down before it.
	/// </summary>
	private static float cancelClickTime = 0;
	
	#endregion
	/// <summary>
	/// Stamps the current time so any button whose touch-down came earlier ignores its next
	/// touch-up. Used when a swipe is recognised.
	/// </summary>
	public static void CancelClick()
	{
		cancelClickTime = Time.time;
	}

	protected override void OnStart()
	{
		base.OnStart();
		xform = transform;
		originalLocalScale = transform.localScale;
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
	}

	protected override void OnAwake ()
	{
		base.OnAwake ();

		GUIInputManager.CheckIn(this);
	}
	
	#region EasyTouch
	
	/// <summary>
	/// Blocks a second click while one is in progress. It is cleared after the 0.2 s animation, or
	/// right after the commands when there is no animation.
	/// </summary>
	private bool processingInput;
	public bool useEasyTouch;
	public bool touchUpSeen = true;
	private void OnEnable() {
		
		EasyTouch.On_TouchDown += HandleOn_TouchDown;
		EasyTouch.On_TouchUp += HandleOn_TouchUp;
	}
	
	private void OnDisable() {
		UnsubscripeEvents();
		// Deactivation stops the click's animation, so the click ends here and the button takes
		// input again when it is shown.
		if (processingInput)
			transform.localScale = originalLocalScale;
		processingInput = false;
	}
	
	protected override void OnDestroyOverride ()
	{
		UnsubscripeEvents();
		GUIInputManager.CheckOut(this);
	}

	void UnsubscripeEvents()
	{
		EasyTouch.On_TouchDown -= HandleOn_TouchDown;
		EasyTouch.On_TouchUp -= HandleOn_TouchUp;
	}
	
	private float touchDownTime = 0;
	
	void HandleOn_TouchDown (Gesture gesture)
	{
		if(useEasyTouch && touchUpSeen && gesture.pickObject!= null)
		{
			if(gesture.pickObject.transform == xform && !processingInput)
			{
				// Scale is re-read on each press so the bounce runs around the scale the button
				// has now.
				originalLocalScale = transform.localScale;
				touchUpSeen = false;
				touchDownTime = Time.time;
				if(!string.IsNullOrEmpty(PressSound))
				{
					SoundManager.PlaySoundFx(null, PressSound, 0.3f);
				}
			}
		}
	}

	void HandleOn_TouchUp (Gesture gesture)
	{
		if(useEasyTouch && gesture.pickObject!= null)
		{
			if(gesture.pickObject.transform == xform && !processingInput)
			{
				touchUpSeen = true;
				
				// The comparison is strict, so a cancel with the same Time.time as the touch-down
				// does not void the click.
				if(cancelClickTime > touchDownTime) {
					return;
				}

				processingInput = true;
				if(acceptFocus)
					GUIInputManager.Focus(this);
				if(SoundManager.Instance!=null && !string.IsNullOrEmpty(ClickSound))
					SoundManager.PlaySoundFx(null, ClickSound);
				if(showAnimation)
				{
					if(raiseCommandBeforeAnimate)
					{
						RaiseCommands();
						StartCoroutine(Animate());
					}
					else
						StartCoroutine(AnimateThenRaiseCommands());
				}
				else
				{
					RaiseCommands();
					processingInput=false;
				}
			}
		}
	}
	#endregion
	
	#region Input handling
	
	protected override bool OnReceiveInput (Transform tx)
	{
		if (tx != transform || processingInput)
			return false;

		// With EasyTouch the click runs from the touch-up handler. Returning true still claims the
		// input, so the manager stops offering it to other controls.
		if(useEasyTouch)
			return true;
		
		processingInput = true;

		if(acceptFocus)
			GUIInputManager.Focus(this);

		if(SoundManager.Instance!=null && !string.IsNullOrEmpty(ClickSound))
			SoundManager.PlaySoundFx(null, ClickSound);

		if (showAnimation)
		{
			if(raiseCommandBeforeAnimate)
			{
				RaiseCommands();
				StartCoroutine(Animate());
			}
			else
				StartCoroutine(AnimateThenRaiseCommands());
		}
		else
		{
			RaiseCommands();
			processingInput = false;
		}

		return true;
	}

	private void RaiseCommands()
	{
		if(OnPreRaiseCommands())
		{
			OnRaiseCommands();
		}
	}

	protected virtual bool OnPreRaiseCommands()
	{
		return true;
	}

	protected virtual void OnRaiseCommands()
	{
		foreach (var item in OnClickedCommands)
		{
			if (bubbleCommand)
				SendMessageUpwards(item, this, SendMessageOptions.DontRequireReceiver);
			else
				SendMessage(item, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	private IEnumerator Animate()
	{
		StartCoroutine(Animate(transform, 0.1f, 0.2f));
		yield return new WaitForSeconds(0.2f);
		processingInput = false;
		yield return null;
	}
	
	private IEnumerator AnimateThenRaiseCommands()
	{
		StartCoroutine(Animate(transform, 0.1f, 0.2f));
		yield return new WaitForSeconds(0.2f);
		RaiseCommands();
		processingInput = false;
		yield return null;
	}

	/// <summary>
	/// Scale follows a half sine: it swells by up to scaleFactor and returns over time seconds.
	/// With 0.1 the peak at mid-animation is 1.1 times the original. d is set after the scale, so
	/// each frame shows the previous frame's angle. The last line restores the exact scale.
	/// </summary>
	private IEnumerator Animate(Transform button, float scaleFactor, float time)
	{
		Vector3 originalScale = originalLocalScale;
		// Converts seconds to a rate: with time 0.2, t reaches 1 after 0.2 s.
		float frameRate = 1.0f / time;
		float t = 0.0f;
		float d = 0;
		while (t < 1.0)
		{
			t += Time.deltaTime * frameRate;
			
			button.localScale = originalScale + (originalScale * (scaleFactor * Mathf.Sin(d * Mathf.Deg2Rad)));
			d = 180 * t;
			yield return new WaitForEndOfFrame();
		}
		button.localScale = originalScale;
	}

	#endregion
}
