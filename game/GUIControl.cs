/*
 * Base MonoBehaviour for GUI widgets: it forwards Unity's Start, Update, Awake and OnDestroy
 * messages to protected virtual hooks, and wraps input and focus notifications in public methods
 * that call overridable handlers, which do nothing by default.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour
{
	#region Unity Overrides
	
	private void Start()
	{
		OnStart();
	}
	
	private void Update()
	{
		OnUpdate();
	}

	private void Awake()
	{
		OnAwake();
	}

	private void OnDestroy()
    {
        OnDestroyOverride();
    }

	#endregion

	#region Protected API
	
	protected virtual void OnStart()
	{
	}
	
	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnDestroyOverride()
	{
	}

	#endregion

	#region External API
	
	/// <summary>
	/// Returns whether the control took the press; the base handler declines every input.
	/// </summary>
	public bool ReceiveInput(Transform tx)
	{
		return OnReceiveInput(tx);
	}
	
	protected virtual bool OnReceiveInput(Transform tx)
	{
		return false;
	}

	public void LostFocus(GUIControl focusedControl)
	{
		OnLostFocus(focusedControl);
	}

	protected virtual void OnLostFocus(GUIControl focusedControl)
	{

	}

	public void GotFocus(GUIControl previousFocus)
	{
		OnGotFocus(previousFocus);
	}

	protected virtual void OnGotFocus(GUIControl previousFocus)
	{

	}

	#endregion
}
