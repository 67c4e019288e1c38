/*
 * A list entry that shows one data value and reports touch gestures aimed at it. Assigning a
 * different DataContext rebinds the entry, writing the value's text into a child TextMesh.
 * SetPosition places the entry by its top-left corner and SetSize resizes its BoxCollider2D; both
 * recompute the stored center from the stored corner and size. While enabled, the entry listens to
 * the static EasyTouch events and logs only the gestures whose picked object is this entry.
 */
using System;

using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider2D))]
public class ListItem : MonoBehaviour
{
	#region Private-Statics
	/// <summary>
	/// Counter shared by every ListItem; each Awake takes the current value and then increments it,
	/// so log ids run ListItem_0, ListItem_1 and so on, in Awake order.
	/// </summary>
	private static int _id;
	#endregion


	string _internalId;

	object _dataContext;
	public object DataContext {
		get { return _dataContext; }
		set {
			// The operands are typed object, so this compares references: assigning the same
			// instance again does not rebind, but two separately boxed equal numbers count as
			// different and do.
			if (_dataContext != value)
			{
				var oldData = _dataContext;
				_dataContext = value;
				OnDataContextChanged(oldData, _dataContext);
			}
		}
	}

	#region Private-Data
	BoxCollider2D _collider;
	#endregion

	#region Private-Helpers

	void Log(String text)
	{
		Debug.Log(_internalId + " : " + text);
	}

	#endregion

	#region Public Methods
	
	Vector2 _size = new Vector2(0, 0);
	
	Vector2 _topLeftPosition = new Vector2(0, 0);
	
	Vector2 _centerPosition = new Vector2(0, 0);

	protected virtual void OnDataContextChanged (object oldData, object newData)
	{
		this.DataBind();
	}

	/// <summary>
	/// Convert.ToString turns a null DataContext into an empty string. The entry needs a TextMesh
	/// on itself or a child, or this line throws.
	/// </summary>
	public void DataBind()
	{
		// The item's text shows its data.
		GetComponentInChildren<TextMesh>().text = Convert.ToString(DataContext);
	}

	void Awake()
	{
		_internalId = "ListItem_" + _id;
		_id++;
		_collider = gameObject.GetComponent<BoxCollider2D>();
	}

	void Start()
	{

	}

	/// <summary>
	/// The collider and the center follow the new size.
	/// </summary>
	public void SetSize(Vector2 size)
	{
		_size = size;
		// The size is stored before this check, so the center stays correct even when no collider
		// was found.
		if (_collider != null)
		{
			_collider.size = size;
		}
		UpdateCenterPosition();
	}

	void UpdateCenterPosition()
	{
		// The stored position is the top edge and y grows upward, so the center lies below it. For
		// example, a corner of (0, -2) and a size of (4, 1) give a center of (2, -2.5).
		_centerPosition.x = _topLeftPosition.x + _size.x * 0.5f;
		_centerPosition.y = _topLeftPosition.y - _size.y * 0.5f;
	}

	public void SetPosition(Vector2 pos)
	{
		SetPosition(pos.x, pos.y);
	}

	public void SetPosition(float x, float y)
	{
		_topLeftPosition.x = x;
		_topLeftPosition.y = y;
		// This also resets z to 0, which is the depth ListView treats as a visible entry.
		this.transform.localPosition = new Vector3(_topLeftPosition.x, _topLeftPosition.y, 0);
		UpdateCenterPosition();
	}
	#endregion

	#region Native Events Handling

	private Vector3 deltaPosition;

	bool _swipeGestureCancelled;
	bool _touchGestureCancelled;

	/// <summary>
	/// EasyTouch events are static, so every enabled entry receives every gesture. Unsubscribing in
	/// both OnDisable and OnDestroy is harmless, because removing a handler that is not attached
	/// leaves a delegate unchanged.
	/// </summary>
	void OnEnable()
	{
		EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
		EasyTouch.On_Swipe += HandleOn_Swipe;
		EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
		EasyTouch.On_TouchStart += HandleOn_TouchStart;
		EasyTouch.On_TouchUp += HandleOn_TouchUp;
	}

	void OnDisable()
	{
		UnsubscribeEvent();
	}

	void OnDestroy()
	{
		UnsubscribeEvent();
	}

	void SubscribeEvent()
	{
		EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
		EasyTouch.On_Swipe += HandleOn_Swipe;
		EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
		EasyTouch.On_TouchStart += HandleOn_TouchStart;
		EasyTouch.On_TouchUp += HandleOn_TouchUp;
	}
	
	void UnsubscribeEvent()
	{
		EasyTouch.On_SwipeStart -= HandleOn_SwipeStart;
		EasyTouch.On_Swipe -= HandleOn_Swipe;
		EasyTouch.On_SwipeEnd -= HandleOn_SwipeEnd;
		EasyTouch.On_TouchStart -= HandleOn_TouchStart;
		EasyTouch.On_TouchUp -= HandleOn_TouchUp;
	}

	#region Gesture Event Handling


	/// <summary>
	/// Handles the on swipe start.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	void HandleOn_SwipeStart(Gesture gesture)
	{
		// This check, repeated in each handler, keeps an entry from reacting to gestures on other
		// objects.
		if (gesture.pickObject == gameObject)
		{
			Log("SwipeStart");
		}
	}

	/// <summary>
	/// Handles the on swipe.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	void HandleOn_Swipe(Gesture gesture)
	{
		if (gesture.pickObject == gameObject)
		{
			Log("OnSwipe");
		}
	}

	/// <summary>
	/// Handles the on swipe end.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	void HandleOn_SwipeEnd(Gesture gesture)
	{
		if (gesture.pickObject == gameObject)
		{
			Log(string.Format("SwipeEnd (length:{0})", gesture.swipeLength));
		}
	}



	/// <summary>
	/// Handles the on touch start.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	void HandleOn_TouchStart(Gesture gesture)
	{
		if (gesture.pickObject == gameObject)
		{
			Log("TouchStart");
		}
	}

	/// <summary>
	/// Handles the on touch up.
	/// </summary>
	/// <param name="gesture">Gesture.</param>
	void HandleOn_TouchUp(Gesture gesture)
	{
		if (gesture.pickObject == gameObject)
		{
			Log("TouchUp");
		}

	}

	#endregion

	#endregion
}
