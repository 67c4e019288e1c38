using UnityEngine;

/// <summary>
/// Holds text references only. Start and Update are empty, so it has no behaviour.
/// </summary>
public class GarvitixMessageBox : MonoBehaviour {

	public TextMesh titleText;
	public TextMesh closeButton;
	public TextMesh[] lines;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

}
