/*
 * A scrolling list that builds ListItem entries from ItemsSource and moves them as one block
 * inside ItemsContainer. Rebuilding stacks the entries downward from y 0 and places top and bottom
 * marker transforms at the ends of the content. A drag moves the container directly. On release
 * the list either flings with damped velocity or, if the content has left the area between
 * scrollAreaTop and scrollAreaBottom, runs a spring closure that lerps it back. Each OnUpdate
 * applies any list queued with SetItemList first, then moves the list by spring or fling, then
 * hides entries outside the area. The focused index can be stored in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ListView: GUIControl
{
	// list item prefab
	public GameObject ItemsContainer;
	public GameObject ListItemTemplate;
	/// <summary>
	/// Holds the top y of each built entry, indexed like items. It has one slot more than the
	/// source count.
	/// </summary>
	float[] itemsPosition;
	
	// multiple height items
	public bool VariableItemsSize;
	
	public System.Collections.IList ItemsSource { 
		get { return _itemsSource; }
		set
		{
			if (_itemsSource != value)
			{
				var oldSource = _itemsSource;
				_itemsSource = value;
				OnItemsSourceUpdated(oldSource, _itemsSource);
			}
		}
	}

	/// <summary>
	/// A forced refresh skips the equality check in the ItemsSource setter, so passing the same
	/// list instance still rebuilds every entry.
	/// </summary>
	public void SetItemsSource(System.Collections.IList newSource, bool forceRefresh = true)
	{
		if (forceRefresh)
		{
			var oldSource = _itemsSource;
			_itemsSource = newSource;
			OnItemsSourceUpdated(oldSource, _itemsSource);
		}
		else
		{
			ItemsSource = newSource;
		}
	}
	// Ust marker nesnesi
	public Transform topMarker;
	// Alt marker nesnesi
	public Transform bottomMarker;

	// kapsanan scroll alanin ust sinir noktasi.
	public Transform scrollAreaTop;
	// kapsanan scroll alanin alt sinir noktasi.
	public Transform scrollAreaBottom;

	// add boundary bounce
	private SpringAction SpringActionY;
	private SpringAction SpringActionX;

	// flag to check we are dragging or not.
	bool isDragging;

	// bounce boundary collector object
	private LocalBounds _containerLocalBounds;

	/// <summary>
	/// Backing field for ItemsSource. Writing it directly triggers no rebuild.
	/// </summary>
	public System.Collections.IList _itemsSource;
	public Vector2 FixedItemSize = new Vector2(4f,1f);
	
	public float[] itemOffsets;
	
	public float[] itemOpacities;
	
	// for saving last selected index in pref. file
	public bool saveLastFocusedItemIndex = false;

	// items count
	int _itemsCount;

	public List<ListItem> items = new List<ListItem>();
	private Vector2 _containerScrollingSpeed = new Vector2();
       
	public Rect contentRect = new Rect(0, 0, 20, 100);
	public ListViewScrollingMode ScrollingMode = ListViewScrollingMode.Vertical;
	public Rect ClippingRect = new Rect();
	public Vector2 DragVelocity = Vector2.zero;
	public float DragDampening = 0.9f;
	public float DragVelocityThreshold = 0.05f;
	public float SpringTension = 0.9f;

	public float focusedItemScale = 1.0f;
	public float normalItemScale = 0.8f;

	// last focused item index ( at the moment middle of top and bottom line )
	int _focusedItemIndex = -1;

	/// <summary>
	/// Read and written by the PlayerPrefs helpers. The private _focusedItemIndex is a separate
	/// value.
	/// </summary>
	public int focusedItemIndex = -1;

	// minimum required swipe length for slide new item to focused point
	public float minRequiredSwipeLength = 50f;

	// animation time in seconds for items
	public float animationTime = 0.4f;
	public string lastFocusedItemIndexKey = String.Empty;

	private string itemSlidingSound = String.Empty;
	/// <summary>
	/// Counted down every frame in OnUpdate. While it is positive, InputSuppressed is true and
	/// queued lists wait. Its start value of -1 means the list is not suppressed.
	/// </summary>
	private float suppressInputTime = -1f;

	private Vector3 hiddenItemScale = new Vector3(0.5f, 0.5f, 1f);
	private Vector3 hiddenItemLocalPos = new Vector3(0f, 0f, 10f);

	/// <summary>
	/// A null newSource throws at Count. Entries are laid out top to bottom: with FixedItemSize.y
	/// of 1 and three items, they sit at y 0, -1 and -2, and contentRect.yMin ends at -3, where the
	/// bottom marker goes.
	/// </summary>
	protected void OnItemsSourceUpdated(System.Collections.IList oldSource, System.Collections.IList newSource)
	{
		items = new List<ListItem>();

		itemsPosition = new float[newSource.Count + 1];

		int index = 0;

		contentRect=new Rect();

		// This also removes the markers from an earlier rebuild, since they are children of the
		// container too. Unity's Destroy runs at the end of the frame, so the old children still
		// exist while the new ones are added.
		foreach(Transform childTransform in ItemsContainer.transform) 
		{
			GameObject.Destroy(childTransform.gameObject);
		}

		foreach (var item in newSource)
		{
			GameObject itemObject = GameObject.Instantiate(ListItemTemplate) as GameObject;

			itemObject.transform.parent = ItemsContainer.transform;

			ListItem listItem = itemObject.GetComponent<ListItem>();
			listItem.DataContext = item;
			items.Add(listItem);
			if (VariableItemsSize)
			{
				throw new NotImplementedException("Variable items size is not supported yet.");
			}
			else
			{
				float pos = contentRect.yMin;
				listItem.SetSize(FixedItemSize);
				listItem.SetPosition(0, pos);
				contentRect.yMin -= FixedItemSize.y;
				itemsPosition[index] = pos;
			}
			index++;
		}

		// New markers are created on every rebuild. Bounds checks use these markers, not
		// contentRect.
		topMarker = new GameObject("_topMarker").transform;
		topMarker.transform.parent = ItemsContainer.transform;
		topMarker.localPosition = Vector3.zero;
		topMarker.tag = "ScrollContentMarker";

		// set bottom marker position.
		bottomMarker = new GameObject("_bottomMarker").transform;
		bottomMarker.transform.parent = ItemsContainer.transform;
		bottomMarker.localPosition = new Vector3(0, contentRect.yMin, 0);
		bottomMarker.tag = "ScrollContentMarker";

		// If the new content already starts outside the scroll area, a spring is set up at once.
		UpdateSpringActions();
	}

	
	protected override void OnStart()
	{
		// Empty inspector arrays become single-element defaults: an offset of 0 and an opacity of
		// 1.
		if (this.itemOffsets.Length == 0)
		{
			itemOffsets = new float[1];
		}
		if (this.itemOpacities.Length == 0)
		{
			itemOpacities = new float[] { 1.0f };
		}
		this.UpdateSavedSelectedIndex();

	}

	public void UpdateSavedSelectedIndex()
	{
		if (saveLastFocusedItemIndex && !string.IsNullOrEmpty(lastFocusedItemIndexKey))
		{
			if (PlayerPrefs.HasKey(lastFocusedItemIndexKey))
			{
				this.focusedItemIndex = PlayerPrefs.GetInt(lastFocusedItemIndexKey);
			}
		}
	}

	protected override void OnAwake()
	{
		GUIInputManager.CheckIn(this);
	}


	/// <summary>
	/// A queued list is swapped in before any movement, so this frame's spring, fling and hiding
	/// work on the new entries.
	/// </summary>
	protected override void OnUpdate()
	{
		TakeNewList();
		suppressInputTime -= Time.deltaTime;

		
		if (!isDragging)
		{
			// At most one spring runs per frame, and the X spring comes before the Y spring. A
			// spring that returns false is cleared, so the next frame falls through to the fling
			// branch.
			if (SpringActionX != null)
			{
				var res = SpringActionX();
				if (!res)
				{
					SpringActionX=null;
				}
			}
			else if (SpringActionY != null)
			{
				var res = this.SpringActionY();
				if (!res)
				{
					SpringActionY = null;
				}
			}
			else
			{
				float friction = 1.0f;

				if (bottomMarker != null && topMarker != null)
				{
					// These tests are true when the whole content lies beyond the area. While that
					// holds, SpringTension lowers the per-frame multiplier, so a fling dies out
					// faster. For example, a speed of 2 becomes 2 × 0.9 × 0.9 = 1.62 on the next
					// frame.
					if ((scrollAreaTop.position.y <= bottomMarker.position.y)
						|| (scrollAreaBottom.position.y >= topMarker.position.y))
					{
						friction = this.SpringTension;
					}
				}
				
				if (DragVelocity.magnitude > DragVelocityThreshold)
				{
					DragVelocity *= DragDampening * friction;
				}
				else
				{
					DragVelocity.x = DragVelocity.y = 0f;
				}
				// Once the speed falls under the threshold it is zeroed, and the spring check runs
				// again to pull out-of-area content back.
				if (DragVelocity.magnitude > float.Epsilon)
				{
					// Translate the object based on the drag velocity
					ItemsContainer.transform.Translate(new Vector3(DragVelocity.x, DragVelocity.y) * Time.deltaTime, Space.World);
				}
				else
				{
					DragVelocity = Vector2.zero;
					// start spring if needed
					UpdateSpringActions();
				}
			}
		}

		// Entries above the area top, or less than 0.5 above the area bottom, are pushed back 10
		// in z and faded out. The z == 0 test makes each change happen only once. Entries back
		// inside return to z 0 and fade in.
		foreach(var item in this.items)
		{
			if (item.transform.position.y > scrollAreaTop.position.y)
			{
				if (item.transform.localPosition.z == 0)
				{
					item.transform.Translate(0, 0, 10);

					iTween.FadeTo(item.gameObject, 0, 0.3f);
				}
			} else if (item.transform.position.y < scrollAreaBottom.position.y + 0.5f)
			{

				if (item.transform.localPosition.z == 0)
				{
					item.transform.Translate(0, 0, 10);

					iTween.FadeTo(item.gameObject, 0, 0.3f);
				}
			}
			else
			{
				// put backj
				
				if (item.transform.localPosition.z != 0)
				{
					item.transform.Translate(0,0,- item.transform.localPosition.z);
					
					iTween.FadeTo(item.gameObject, 1, 0.3f);
				}
			}
		}

	}

	#region Native Events Handling

	private Vector3 deltaPosition;


	void OnEnable()
	{
		SubscribeEvent();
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
		EasyTouch.On_DragStart += HandleOn_DragStart;
		EasyTouch.On_Drag += HandleOn_Drag;
		EasyTouch.On_DragEnd += HandleOn_DragEnd;
		EasyTouch.On_TouchStart += HandleOn_TouchStart;
		EasyTouch.On_TouchUp += HandleOn_TouchUp;
	}
	
	void UnsubscribeEvent()
	{
		EasyTouch.On_DragStart -= HandleOn_DragStart;
		EasyTouch.On_Drag -= HandleOn_Drag;
		EasyTouch.On_DragEnd -= HandleOn_DragEnd;
		EasyTouch.On_TouchStart -= HandleOn_TouchStart;
		EasyTouch.On_TouchUp -= HandleOn_TouchUp;
	}

	void HandleOn_DragStart(Gesture gesture)
	{
		Debug.Log("ListView.DragStart");
		if (gesture.pickObject == gameObject)
		{
			isDragging = true;
			DragVelocity = Vector2.zero;
		}
	}

	Vector3 _lastDragDelta;
	
	void HandleOn_Drag(Gesture gesture)
	{
		if (gesture.pickObject == gameObject)
		{
			_lastDragDelta = Vector3.zero;
			
			// ScreenToWorldPoint maps points, not vectors. Subtracting the mapped screen origin
			// turns the pixel delta into a world-space offset.
			var delta = Camera.main.ScreenToWorldPoint(new Vector3(gesture.deltaPosition.x, gesture.deltaPosition.y, 0));
			var worldDelta = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
			
			delta -= worldDelta;
			
			// The scrolling mode blocks movement on an axis by zeroing that component. None blocks
			// both, so the container does not move.
			switch (ScrollingMode)
			{
			case ListViewScrollingMode.Both:
				break;
			case ListViewScrollingMode.None:
				delta = Vector3.zero;
				break;
			case ListViewScrollingMode.Horizontal:
				delta.y = 0;
				break;
			case ListViewScrollingMode.Vertical:
				delta.x = 0;
				break;
			}
		
			
			// Kept so that DragEnd can turn the last frame's movement into a fling speed.
			_lastDragDelta = delta;
			
			
			Debug.Log(string.Format("ListView.OnDrag (vector:{0}, world:{1}",gesture.deltaPosition, delta));
			
			// Translate uses the container's own axes by default, while the fling in OnUpdate uses
			// world axes.
			ItemsContainer.transform.Translate(new Vector3(delta.x, delta.y, 0));
		}
	}

	void HandleOn_DragEnd(Gesture gesture)
	{
		if (gesture.pickObject == gameObject)
		{
			Debug.Log("ListView.DragEnd");
			isDragging = false;

			// The spring check comes first. Out-of-area content is pulled back by a spring with no
			// fling, and only in-area content keeps momentum. For example, a last delta of 0.1 in
			// a 0.02-second frame gives a speed of 5 units per second.
			this.UpdateSpringActions();

			if ((SpringActionX == null) && (SpringActionY == null))
			{
				this.DragVelocity = new Vector2(_lastDragDelta.x / Time.deltaTime, _lastDragDelta.y / Time.deltaTime);
			}
			else
			{
				DragVelocity = Vector2.zero;
			}
		}


	}

	void HandleOn_SwipeStart(Gesture gesture)
	{
		Debug.Log("ListViw.SwipeStart");
	}
	
	void HandleOn_Swipe(Gesture gesture)
	{
	}
	
	void HandleOn_SwipeEnd(Gesture gesture)
	{
		Debug.Log("ListViw.SwipeEnd");
	}

	void HandleOn_TouchStart(Gesture gesture)
	{
		Debug.Log("ListView.OnTouchStart");
		// A touch on the list stops any fling or spring, so the content stays under the finger.
		if (gesture.pickObject == gameObject)
		{
			DragVelocity = Vector2.zero;
			SpringActionX = SpringActionY = null;
		}
	}

	void HandleOn_TouchUp(Gesture gesture)
	{
		Debug.Log("ListView.OnTouchUp: pickObject: " + gesture.pickObject);
		if (gesture.pickObject == null)
		{
			return;
		}
	}
	#endregion

	/// <summary>
	/// Stores the value under the same key and flag that UpdateSavedSelectedIndex reads. Nothing is
	/// written when the flag is off or the key is empty.
	/// </summary>
	public void SaveFocusedItemIndex()
	{
		if (saveLastFocusedItemIndex && !string.IsNullOrEmpty(lastFocusedItemIndexKey))
		{
			PlayerPrefs.SetInt(lastFocusedItemIndexKey, focusedItemIndex);
			PlayerPrefs.Save();
		}
	}

	public bool InputSuppressed
	{
		get { return suppressInputTime > 0; }
	}

	/// <summary>
	/// Only queues the list. TakeNewList applies it on a later OnUpdate, once input is no longer
	/// suppressed.
	/// </summary>
	public void SetItemList(List<ListItem> tx)
	{
		pendingNewList = tx;
	}

	public void ClearAll()
	{
		SetItemList(new List<ListItem>());
	}

	List<ListItem> pendingNewList;

	/// <summary>
	/// The old entries are destroyed immediately rather than at the end of the frame, so they are
	/// gone before the new ones are parented. The passed entries keep their own positions; only the
	/// bottom marker is recomputed, as count × FixedItemSize.y below zero.
	/// </summary>
	void TakeNewList()
	{
		if (InputSuppressed) return;

		if (pendingNewList != null)
		{
			if (items != null)
			{
				foreach (ListItem listItem in items)
				{
					DestroyImmediate(listItem.gameObject);
				}

				items.Clear();
			}

			foreach (ListItem listItem in pendingNewList)
			{
				// New entries go into ItemsContainer, which dragging and flicking move.
				listItem.transform.parent = ItemsContainer.transform;
				items.Add(listItem);
			}
			// The new entries are stacked by FixedItemSize, so the bottom marker moves to their end.
			if (bottomMarker != null) bottomMarker.localPosition = new Vector3(0, -FixedItemSize.y * items.Count, 0);
			_focusedItemIndex = -2;
			pendingNewList = null;
		}
	}

	float springVelocityY;

	/// <summary>
	/// Does nothing until markers exist. The closure captures fromPos and toPos once and lerps
	/// between them over snapTime, which is 0.3 seconds. It reports true while the content is still
	/// out of place and false once the condition ends.
	/// </summary>
	private void UpdateSpringActions()
	{
		if (topMarker == null || bottomMarker == null)
		{
			return;
		}

		float snapTime = 0.3f;

		// The content top has dropped below the area top, so the container is moved up by exactly
		// the gap. For example, an area top at 0 and a marker at -1.5 give a diff of 1.5.
		if (scrollAreaTop.position.y > topMarker.position.y)
		{
			float diff = scrollAreaTop.position.y - topMarker.position.y;
			
			this.springVelocityY = diff;
			Vector3 fromPos = ItemsContainer.transform.localPosition;
			Vector3 toPos = new Vector3(ItemsContainer.transform.localPosition.x, ItemsContainer.transform.localPosition.y + diff, ItemsContainer.transform.localPosition.z);

			springElapsedTime = 0;

			SpringActionY = () =>
			{
				springElapsedTime += Time.deltaTime;

				if (scrollAreaTop.position.y > topMarker.position.y)
				{
				ItemsContainer.transform.localPosition = Vector3.Lerp(fromPos, toPos, springElapsedTime / snapTime);
					
					return true;
				}
				else
				{
					return false;
				}
			};

		} else if (scrollAreaBottom.position.y < bottomMarker.position.y && scrollAreaTop.position.y < topMarker.position.y)
		{
			// Both gaps are negative here, and Max picks the smaller move. For example, gaps of -2
			// at the bottom and -1 at the top give -1, so the content top never drops below the
			// area top.
			float diff = Math.Max(scrollAreaBottom.position.y - bottomMarker.position.y, scrollAreaTop.position.y - topMarker.position.y);
		   
			springVelocityY = diff;

			Vector3 fromPos = ItemsContainer.transform.localPosition;
			Vector3 toPos = new Vector3(ItemsContainer.transform.localPosition.x, ItemsContainer.transform.localPosition.y + diff, ItemsContainer.transform.localPosition.z);
			
			springElapsedTime = 0;
			
			SpringActionY = () =>
			{
				  springElapsedTime += Time.deltaTime;
				if (scrollAreaBottom.position.y < bottomMarker.position.y)
				{
					if (scrollAreaTop.position.y < topMarker.position.y)
					{
						ItemsContainer.transform.localPosition = Vector3.Lerp(fromPos, toPos, springElapsedTime / snapTime);
						return true;
					}
				}
				else
				{
					return false;
				}
				return false;
			};
		}
	}

	/// <summary>
	/// Shared by whichever spring closure is active. It is reset each time a spring is created.
	/// </summary>
	float springElapsedTime;
}
