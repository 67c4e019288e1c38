using UnityEngine;

/// <summary>
/// Empty item marker; clicking does nothing yet.
/// </summary>
public class SwipePanelItem : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

    public void SwipePanelItemClicked()
    {
    }

}
