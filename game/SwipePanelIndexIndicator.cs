using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws one dot per SwipePanel item and puts a focused-dot marker on top of the dot for the
/// focused item.
/// </summary>
public class SwipePanelIndexIndicator : MonoBehaviour
{
	public SwipePanel swipePanel;
	public GameObject itemNormalPrefab;
	public GameObject itemFocusedPrefab;
	public Vector2 itemSpacing;

	GameObject container;
	SwipePanel _swipePanelOld;
	int _itemCountOld = 0;
	int _focusedIndexOld = 0;
	GameObject _indexDot;

	List<GameObject> _dots = new List<GameObject>();


	void Update()
	{
		// When the panel is swapped or its item count changes, every dot is rebuilt; if only the
		// focus moves, just the marker is moved. With no panel there is nothing to follow.
		if (_swipePanelOld != swipePanel
			|| (swipePanel != null && swipePanel.items.Count != _itemCountOld))
		{
			OnSwipePanelChanged();
		}
		else if (swipePanel != null && _focusedIndexOld != swipePanel.focusedItemIndex)
		{
			OnIndexChanged();
		}
	}

	void OnSwipePanelChanged()
	{
		// Destroy old dots
		if (container != null) {
			Destroy(container);
		}
		_dots.Clear();
		_indexDot = null;

		// Create new container, and update current references

		container = new GameObject("DotsContainer");
		container.transform.parent = this.transform;
		// Moved slightly toward the camera along z so the dots draw in front of the panel.
		container.transform.localPosition = new Vector3(0, 0, -0.01f);
		container.layer = gameObject.layer;

		_swipePanelOld = swipePanel;
		if (swipePanel == null) return;

		_itemCountOld = swipePanel.items.Count;

		// Create gray dots

		Vector3 startPos = new Vector3(
			-itemSpacing.x * 0.5f * (_itemCountOld - 1),
			-itemSpacing.y * 0.5f * (_itemCountOld - 1),
			0f);

		for (int i = 0; i < _itemCountOld; i++)
		{
			GameObject dot = Instantiate(itemNormalPrefab) as GameObject;
			dot.transform.parent = container.transform;
			dot.transform.localPosition = startPos;
			dot.layer = container.layer;
			
			_dots.Add(dot);
			
			startPos.x += itemSpacing.x;
			startPos.y += itemSpacing.y;
		}

		// Focus index
		_indexDot = Instantiate(itemFocusedPrefab) as GameObject;
		_indexDot.transform.parent = container.transform;

		OnIndexChanged();
	}

	void OnIndexChanged()
	{
		_focusedIndexOld = swipePanel.focusedItemIndex;

		// The marker is hidden when focus is outside the item range, for example with an empty
		// panel.
		if (_focusedIndexOld < 0 || _focusedIndexOld >= swipePanel.items.Count)
		{
			_indexDot.SetActive(false);
		}
		else {
			_indexDot.SetActive(true);
			_indexDot.transform.localPosition = _dots[_focusedIndexOld].transform.localPosition;
		}
	}
}
