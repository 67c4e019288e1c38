/*
 * Arranges child transforms as a horizontal carousel: the focused item sits at x 0 at
 * focusedItemScale, and the others sit at offsets set by their distance from it. Swipes, touch
 * releases and GUIInputManager clicks change the requested focusedItemIndex. Each OnUpdate first
 * takes any pending replacement list, then clamps the request and, if it or the item count
 * changed, starts coroutines that animate every item into place. Input clicks are ignored while
 * that animation time runs down. The focused index can be saved under a PlayerPrefs key and
 * restored at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SwipePanel : GUIControl
{
	public float focusedItemScale = 1.0f; // The size of the focused item

	public float normalItemScale = 0.8f; // The size of all items that are not focused

	/// <summary>
	/// The index that is currently laid out; -2 is set after a list swap to force a new layout.
	/// </summary>
	private int _focusedItemIndex = -1;

	/// <summary>
	/// The requested index, written by input handlers or outside code and applied on the next
	/// OnUpdate.
	/// </summary>
	public int focusedItemIndex = -1;

	public float minRequiredSwipeLength = 50f; // horizontal or vertical swipe

	public float animationTime = 0.4f; // Seconds

	public List<Transform> items = new List<Transform>();

	public string lastFocusedItemIndexKey = string.Empty;

	private string itemSlidingSound = string.Empty;

	/// <summary>
	/// Seconds of input suppression left, counted down in OnUpdate; any value above 0 blocks item
	/// clicks.
	/// </summary>
	private float suppressInputTime = -1f;

	/// <summary>
	/// Set by the first touch and never cleared here; from then on OnReceiveInput ignores
	/// GUIInputManager clicks.
	/// </summary>
	public static bool TouchScreenPresent = false;

	/// <summary>
	/// Indexed by distance from the focused item, with element 0 for the focused one; items further
	/// away than the arrays reach reuse the last entry.
	/// </summary>
	public float[] itemOffsets;
	public float[] itemOpacities;

    public bool saveLastFocusedItemIndex = false;

	private int _itemsCount;
    
	protected override void OnStart()
	{
		// An empty array becomes one default element, an offset of 0 and an opacity of 1, so index
		// 0 can always be read.
		if (itemOffsets.Length == 0)
		{
			itemOffsets = new float[1];
		}

		if (itemOpacities.Length == 0)
		{
			itemOpacities = new float[1];
			itemOpacities[0] = 1f;
		}

		UpdateSavedSelectedIndex();
	}

    public void UpdateSavedSelectedIndex() {
        // The restored index is not range-checked here; UpdateItemPosition clamps it.
        if (saveLastFocusedItemIndex && !string.IsNullOrEmpty(lastFocusedItemIndexKey) && PlayerPrefs.HasKey(lastFocusedItemIndexKey)) {
            this.focusedItemIndex = PlayerPrefs.GetInt(lastFocusedItemIndexKey);
        }
    }

	protected override void OnAwake()
	{
		GUIInputManager.CheckIn(this);
	}

	protected override void OnUpdate()
	{
		// The pending list is taken before layout, so a new list is laid out in the same frame it
		// is applied.
		TakeNewList();
		UpdateItemPosition(true);
		suppressInputTime -= Time.deltaTime;
	}

	Vector3 deltaPosition;
	bool swipping = false;

	bool touchStartOnSlider = false;

	private void OnEnable()
	{
		EasyTouch.On_SwipeStart += HandleOn_SwipeStart;
		EasyTouch.On_Swipe += HandleOn_Swipe;
		EasyTouch.On_SwipeEnd += HandleOn_SwipeEnd;
		EasyTouch.On_TouchStart += HandleOn_TouchStart;
		EasyTouch.On_TouchUp += HandleOn_TouchUp;
	}

	private void OnDisable()
	{
		UnsubscribeEvent();
	}

	private void OnDestroy()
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

	void HandleOn_SwipeStart(Gesture gesture)
	{
		// A swipe that starts on a slider is left to the slider and never marked as a panel swipe.
		if (gesture.pickObject != null)
		{
			GUISlider slider = gesture.pickObject.GetComponent<GUISlider>();
			if (slider != null) return;
		}
		
		swipping = true;
	}

	void HandleOn_Swipe (Gesture gesture)
	{
		if (!swipping) return;
	}

	void HandleOn_SwipeEnd(Gesture gesture)
	{
		if (!swipping)
			return;

		// Left moves to the next item and right to the previous one. Example: a right swipe at
		// index 0 gives -1, which UpdateItemPosition turns back into 0.
		switch (gesture.swipe)
		{
			case EasyTouch.SwipeType.Left:
				if (gesture.swipeLength > minRequiredSwipeLength)
				{
					focusedItemIndex++;
                    SaveFocusedItemIndex();
				}
				break;
			case EasyTouch.SwipeType.Right:
				if (gesture.swipeLength > minRequiredSwipeLength)
				{
					focusedItemIndex--;
                    SaveFocusedItemIndex();
				}
				break;
			default:
				break;
		}

		swipping = false;
	}

	void HandleOn_TouchStart(Gesture gesture)
	{
		TouchScreenPresent = true;
		touchStartOnSlider = false;

		// A touch that begins on a slider makes the following touch-up ignored.
		if (gesture.pickObject != null && GUISlider.Contains(gesture.pickObject.transform))
		{
			touchStartOnSlider = true;
		}
	}

	void HandleOn_TouchUp(Gesture gesture)
	{
		if (gesture.pickObject == null || touchStartOnSlider)
			return;

		Transform tx = gesture.pickObject.transform;
		// Walks up from the picked object to the panel, so a tap on any child of an item counts as
		// a tap on that item.
		while (tx != this.transform && tx != null)
		{
			int txIndex = items.IndexOf(tx);
			if (txIndex >= 0)
			{
                Vector2 swipeStart = gesture.startPosition;
                Vector2 swipeEnd = gesture.position;

				Vector2 nrNormalized = (swipeEnd - swipeStart).normalized;
				float nrMagnitude = (swipeEnd - swipeStart).magnitude;
				// A release that has moved far enough turns the tap into a step: a rightward
				// movement targets the item before the focus and a leftward one the item after it.
				// Vertical movement keeps the touched item.
				if (nrMagnitude > minRequiredSwipeLength)
				{
					if (Mathf.Abs(nrNormalized.y) > Mathf.Abs(nrNormalized.x))
					{
						// Vertical swipe
						if (Vector2.Dot(nrNormalized, Vector2.up) >= EasyTouch.instance.swipeTolerance)
						{
						}
						else if (Vector2.Dot(nrNormalized, -Vector2.up) >= EasyTouch.instance.swipeTolerance)
						{
						}
					}
					else {
						// Horizontal swipe
						if (Vector2.Dot(nrNormalized, Vector2.right) >= EasyTouch.instance.swipeTolerance)
						{
							txIndex = this._focusedItemIndex - 1;
						}
						else if (Vector2.Dot(nrNormalized, -Vector2.right) >= EasyTouch.instance.swipeTolerance)
						{
							txIndex = this._focusedItemIndex + 1;
						}
					}
				}


				// The click message is sent only to the focused item;
				// SendMessageOptions.RequireReceiver makes Unity log an error if nothing handles
				// it.
				if (txIndex == this._focusedItemIndex)
				{
					// Focused item clicked
					if (!InputSuppressed) {
						tx.gameObject.SendMessage("SwipePanelItemClicked", SendMessageOptions.RequireReceiver);
					}
				}
				else {
					// Another item is clicked. Slide it in focus.
					if (!string.IsNullOrEmpty(itemSlidingSound)) {
                        SoundManager.PlaySoundFx(null, itemSlidingSound);
					}
					// The target may be -1 or equal to items.Count; the next layout pass clamps
					// it.
					this.focusedItemIndex = txIndex;
                    SaveFocusedItemIndex();
				}
				break;
			}
			tx = tx.parent;
		}
	}

    public void SaveFocusedItemIndex() {
        if (saveLastFocusedItemIndex && !string.IsNullOrEmpty(lastFocusedItemIndexKey)) {
            PlayerPrefs.SetInt(lastFocusedItemIndexKey, focusedItemIndex);
            PlayerPrefs.Save();
        }
    }

	public void ClearAll()
	{
		SetItemList(new List<Transform>());
	}

	/// <summary>
	/// True while a focus change is still within its animationTime.
	/// </summary>
	public bool InputSuppressed { get { return suppressInputTime > 0; } }

	protected override bool OnReceiveInput(Transform tx)
	{
		// Once a touch has been seen, input is handled only through the EasyTouch handlers.
		if (TouchScreenPresent)
			return false;

		// Returning false lets GUIInputManager pass the input on; true means the panel used it.
		int txIndex = items.IndexOf(tx);
		if (txIndex < 0)
			return false;

		if (txIndex == this._focusedItemIndex)
		{
			// Focused item clicked
			if (!InputSuppressed) {
				tx.gameObject.SendMessage("SwipePanelItemClicked", SendMessageOptions.RequireReceiver);
			}
		}
		else {
			// Another item is clicked. Slide it in focus.
			if (!string.IsNullOrEmpty(itemSlidingSound)) {
				SoundManager.PlaySoundFx(null, itemSlidingSound);
			}
			this.focusedItemIndex = txIndex;
            SaveFocusedItemIndex();
		}
        return true;
    }

    void UpdateItemPosition(bool animate)
	{
		// With no items there is nothing to lay out, so _itemsCount and the index stay as they
		// were.
		if (items.Count == 0)
			return;

		bool listChanged = false;
		if (items.Count != _itemsCount)
		{
			_itemsCount = items.Count;
			listChanged = true;
		}

		// A negative request becomes 0 and one past the end becomes the last index. Example: with
		// 3 items, a request of 5 is clamped to 2.
		if (focusedItemIndex < 0 && items.Count > 0) {
			focusedItemIndex = 0;
		}	

		if (_focusedItemIndex != focusedItemIndex)
		{
			focusedItemIndex = Mathf.Clamp(focusedItemIndex, -1, items.Count - 1);
		}

		if (_focusedItemIndex != focusedItemIndex || listChanged)
		{
			// Item clicks stay blocked for one animation length after each layout change.
			suppressInputTime = animationTime;

			this._focusedItemIndex = focusedItemIndex;

			int focusIndex = this._focusedItemIndex; // aka. focusedItemIndex
			StartCoroutine(UpdateItemLoop(items[focusIndex], 0, focusedItemScale, itemOpacities[0], true, animationTime));

			int i = 1;

			float offset1 = 0f;
			float opacity1 = itemOpacities[0];

			bool endLoopRight = false;
			bool endLoopLeft = false;
			while (!(endLoopLeft && endLoopRight))
			{
				// Example: 5 items, focus 1, offsets [0, 2, 4]: item 2 goes to 2 and item 0 to -2,
				// item 3 to 4, and item 4 reuses 4 because the array has ended.
				if (i < itemOffsets.Length)
					offset1 = itemOffsets[i];

				if (i < itemOpacities.Length)
					opacity1 = itemOpacities[i];

				if (focusIndex + i < items.Count)
					StartCoroutine(UpdateItemLoop(items[focusIndex + i], offset1, normalItemScale, opacity1, opacity1 > 0, animationTime));
				else endLoopRight = true;

				if (focusIndex - i >= 0)
					StartCoroutine(UpdateItemLoop(items[focusIndex - i], -offset1, normalItemScale, opacity1, opacity1 > 0, animationTime));
				else endLoopLeft = true;

				i++;
			}
		}
	}

	IEnumerator UpdateItemLoop(Transform tx, float pos, float scale, float opacity, bool active, float duration)
	{
		GameObject go = tx.gameObject;

		if (!active)
		{
			// An item whose opacity entry is 0 is hidden at once and not moved.
			go.SetActive(false);
			yield return null;
		}
		else {
			// Ignore opacity for now.

			Vector3 curPos = tx.localPosition;
			Vector3 newPos = new Vector3(pos, curPos.y, curPos.z);

			Vector3 curScale = tx.localScale;
			Vector3 newScale = new Vector3(scale, scale, scale);

			float t = 0;
			float st = 0;
			go.SetActive(true);
			while (t <= 1.0f)
			{
				// Position x and uniform scale are eased with SmoothStep from where the item
				// stands now, keeping its y and z. A duration of 0 makes t infinite, which snaps
				// the item in one frame.
				t += Time.deltaTime / duration;

				st = Mathf.SmoothStep(0, 1, t);
				tx.localScale = Vector3.Lerp(curScale, newScale, st);
				tx.localPosition = Vector3.Lerp(curPos, newPos, st);

				// Keeps the countdown from going below 0 while items are animating.
				suppressInputTime = Mathf.Max(0f, suppressInputTime);
				yield return new WaitForEndOfFrame();
			}
		}
	}

	#region Batch operation

	List<Transform> _pendingNewList;

	/// <summary>
	/// The list is only stored; TakeNewList applies it on the first OnUpdate in which input is not
	/// suppressed.
	/// </summary>
	public void SetItemList(List<Transform> tx)
	{
		_pendingNewList = tx;
	}

	void TakeNewList()
	{
		if (!InputSuppressed)
		{
			if (_pendingNewList != null)
			{
				if (items != null) {
					foreach (Transform t in items)
					{
						// Every current item's GameObject is destroyed at once, so the new list
						// must not contain any of these transforms.
						DestroyImmediate(t.gameObject);
					}
					items.Clear();
				}


				foreach(Transform t in _pendingNewList) {
					t.parent = this.transform;
					items.Add(t);
				}
				
				// Forces UpdateItemPosition to lay out again and refresh the suppression time,
				// even if the requested index is unchanged.
				_focusedItemIndex = -2;
				_pendingNewList = null;
			}
		}
	}

	#endregion

}
