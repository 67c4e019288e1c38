/*
 * Horizontal slider whose value is set by dragging the thumb through EasyTouch or by writing value
 * directly; OnUpdate notices changes to value, minValue or maxValue, repositions the thumb and
 * sends ValueChangedCommandName upward. When SettingKeyName is set, value is loaded from
 * PlayerPrefs at start and written back on a throttle and on destruction.
 */
using UnityEngine;

public class GUISlider : GUIControl
{
	public string     controlName;
	public float      minValue;
	public float      maxValue  = 1.0f;
	public float      defaultValue  = 1.0f;
	public float      value;
	public string 	  ValueChangedCommandName = "OnSliderValueChanged";

	public string SettingKeyName;
	public float  SettingWriteFrequency = 1.0f;
	public bool   ImmediatelySaveValue = false;
	
	private float     _oldMin;
	private float     _oldMax;
	private float     _oldVal;
	private bool      _isChanged;
	private bool	  _shouldSave;
	
	/// <summary>
	/// With no key the value resets to defaultValue; with a key that has nothing stored, the
	/// inspector value is kept.
	/// </summary>
	private void ReadSetting()
	{
		if(!string.IsNullOrEmpty(SettingKeyName))
		{
			if(PlayerPrefs.HasKey(SettingKeyName))
			{
				_oldVal = value = PlayerPrefs.GetFloat(SettingKeyName);
			}
		}
		else
			_oldVal = value = defaultValue;
	}
	
	private void SaveSetting()
	{
		if(!string.IsNullOrEmpty(SettingKeyName))
		{
			PlayerPrefs.SetFloat(SettingKeyName, value);
			PlayerPrefs.Save();
		}
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		ReadSetting();
		UpdateThumbPosition();
	}
	
	/// <summary>
	/// Comparing against the _old copies catches any write to the fields, including from other
	/// scripts. Once _shouldSave is set it stays set, so with ImmediatelySaveValue the setting is
	/// written at most once per SettingWriteFrequency seconds.
	/// </summary>
	protected override void OnUpdate()
	{
		timeSinceLastSave += Time.deltaTime;
		
		base.OnUpdate();
		
		if (_oldMin != minValue)
		{
			_isChanged = true;
			_oldMin = minValue;
		}
		if (_oldMax != maxValue)
		{
			_isChanged = true;
			_oldMax = maxValue;
		}
		if (_oldVal != value)
		{
			_isChanged = true;
			_oldVal = value;
			if(ImmediatelySaveValue)
				_shouldSave = true;
		}
		
		if(_shouldSave && timeSinceLastSave > SettingWriteFrequency)
		{
			timeSinceLastSave = 0;
			SaveSetting();
		}
		
		if (_isChanged)
		{
			_isChanged = false;
			OnPropertyChanged();
		}
	}
	
	private void OnPropertyChanged()
	{
		UpdateThumbPosition();
		
		if (string.IsNullOrEmpty(ValueChangedCommandName) == false)
		{
			SendMessageUpwards(ValueChangedCommandName, this, SendMessageOptions.DontRequireReceiver);
		}
	}

	#region EasyTouch
	
	public GameObject thumb;
	
	public GameObject valueIndicator;
	public Transform thumbMinLocalPos;
	public Transform thumbMaxLocalPos;
	
	private bool isDirty;
	private float timeSinceLastSave;
	public bool touchUpSeen = true;
	
	private void OnEnable() {
		SubscribeEasyTouchEvents();
	}
	
	private void OnDisable() {
		UnsubscribeEasyTouchEvents();
	}
	
	protected override void OnDestroyOverride ()
	{
		UnsubscribeEasyTouchEvents();
		GUIInputManager.CheckOut(this);
		
		SaveSetting();
	}

	void SubscribeEasyTouchEvents()
	{
		EasyTouch.On_TouchDown += HandleOn_TouchDown;
		EasyTouch.On_TouchUp += HandleOn_TouchUp;
		EasyTouch.On_DragStart += HandleOn_DragStart;
		EasyTouch.On_Drag += HandleOn_Drag;
		EasyTouch.On_DragEnd += HandleOn_DragEnd;
	}

	void UnsubscribeEasyTouchEvents()
	{
		EasyTouch.On_TouchDown -= HandleOn_TouchDown;
		EasyTouch.On_TouchUp -= HandleOn_TouchUp;
		EasyTouch.On_DragStart -= HandleOn_DragStart;
		EasyTouch.On_Drag -= HandleOn_Drag;
		EasyTouch.On_DragEnd -= HandleOn_DragEnd;
	}
	
	private bool isDragging;
	private Vector3 dragStartPosition;
	private Vector3 dragDeta;
	void HandleOn_DragStart (Gesture gesture)
	{
		if(gesture.pickObject!=null)
		{
			if(gesture.pickObject == thumb)
				isDragging = true;
		}
	}
	
	/// <summary>
	/// Maps the touch's world x, clamped between the two marker transforms, to a 0..1 fraction,
	/// snapping within 0.005 of either end. With markers at x 0 and 4, a touch at x 3 gives 0.75,
	/// so a 0 to 10 range yields 7.5. The thumb is placed from the previous value here and catches
	/// up when OnUpdate sees value change.
	/// </summary>
	void HandleOn_Drag (Gesture gesture)
	{
		if(!isDragging || gesture.pickObject!= thumb)
			return;
		
		Vector3 currTouchPos = gesture.GetTouchToWordlPointUsingPickCamera(thumb.transform.position.z, true);
		
		
		dragDeta = currTouchPos - dragStartPosition;
		
		float thumbX = Mathf.Clamp(currTouchPos.x, thumbMinLocalPos.position.x, thumbMaxLocalPos.position.x);
		
		float perc = (thumbX - thumbMinLocalPos.position.x) / (thumbMaxLocalPos.position.x - thumbMinLocalPos.position.x);
		if(perc < 0.005f)
			perc = 0;
		if(perc > 0.995f)
			perc = 1.0f;
		UpdateThumbPosition();
		value = (minValue + (maxValue - minValue)*perc);
	}
	
	void HandleOn_DragEnd (Gesture gesture)
	{
		if(!isDragging)
			return;
	}
	
	
	void HandleOn_TouchDown (Gesture gesture)
	{
		if(gesture.pickObject==thumb)
		{
			dragStartPosition = gesture.GetTouchToWordlPointUsingPickCamera(thumb.transform.position.z, true);
		}
	}
	
	void HandleOn_TouchUp (Gesture gesture)
	{ 
	}
	
	#endregion
	
	
	/// <summary>
	/// Places the thumb along the marker span by the value's fraction of the range and scales the
	/// indicator's x to that fraction; value 2.5 in 0 to 10 gives 0.25.
	/// </summary>
	private void UpdateThumbPosition()
	{
		float perc = (value - minValue)/(maxValue - minValue);
		valueIndicator.transform.localScale = new Vector3(perc, 1, 1);
		thumb.transform.position = new Vector3(thumbMinLocalPos.position.x + ((thumbMaxLocalPos.position.x - thumbMinLocalPos.position.x) * perc), thumb.transform.position.y, thumb.transform.position.z);
	}
	/// <summary>
	/// Walks up from the given transform through its parents and reports whether any of them
	/// carries a GUISlider.
	/// </summary>
	public static bool Contains(Transform go)
	{
		while(go!=null)
		{
			GUISlider slider = go.GetComponent<GUISlider>();
			if(slider != null)
			{
				return true;
			}
			else
			{
				go = go.parent;
			}
		}
		return false;
	}
}
