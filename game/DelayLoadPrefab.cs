/*
 * After delay seconds, makes one copy of prefabToLoad as a child of this object and places it at
 * localPosition.
 */
using UnityEngine;

public class DelayLoadPrefab : MonoBehaviour 
{
	public GameObject prefabToLoad;
	public float delay = 5;
	public Vector3 localPosition = Vector3.zero;

	// Use this for initialization
	void Start () 
	{
		// Invoke finds the method by its name string, so renaming LoadPrefab stops the delayed
		// call.
		Invoke("LoadPrefab", delay);
	}
	
	private void LoadPrefab()
	{
		if (prefabToLoad != null)
		{
            GameObject g = Instantiate(prefabToLoad) as GameObject;
			if (g != null)
			{
				g.transform.parent = this.transform;
				g.transform.localPosition = localPosition;
			}		
		}
	}
}
