using UnityEngine;

/// <summary>
/// Spins the object in place around the world up axis.
/// </summary>
public class rotate : MonoBehaviour {
	
	public int speed;
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Scaling by deltaTime makes speed mean degrees per second, whatever the frame rate.
		transform.RotateAround(transform.position, Vector3.up, speed*Time.deltaTime);		
	}
}
