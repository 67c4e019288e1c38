using UnityEngine;

/// <summary>
/// Empty item marker; no behaviour of its own.
/// </summary>
public class PivotPanelItem : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}
