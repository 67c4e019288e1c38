/*
 * Pops a list of objects in one after another. Each starts collapsed to zero width and height,
 * then grows to full size over half a second after its own wait.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BackgroundStartAnimation : MonoBehaviour
{
	public List<GameObject> itemtoScale;
	public List<float>		itemScaleDelay = new List<float>();
	public float				defaultDelay = 0.2f;
	
	// Use this for initialization
	void Start ()
	{
		if (itemtoScale != null && itemtoScale.Count > 0)
		{
			foreach(GameObject item in itemtoScale)
			{
				item.transform.localScale = new Vector3(0, 0, 1);
			}

			StartCoroutine(ScaleItems());
		}
	}

	IEnumerator ScaleItems()
	{
		int index = 0;
		foreach(GameObject item in itemtoScale)
		{
			float delay = defaultDelay;
			// Delays match items by position, and items past the end of itemScaleDelay use
			// defaultDelay. With delays {0.1} and three items, the waits run 0.1, 0.2, 0.2 seconds
			// in turn.
			if (index < itemScaleDelay.Count)
			{
				delay = itemScaleDelay[index];
			}

			yield return new WaitForSeconds(delay);

			iTween.ScaleTo(item, Vector3.one, 0.5f);

			++index;
		}
	}
}
