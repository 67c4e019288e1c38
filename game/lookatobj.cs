/*
 * While the left mouse button is held, faces target and orbits it about world up by Mouse X times
 * speed.
 */
using UnityEngine;

public class lookatobj : MonoBehaviour {
	public float speed = 5.0f;
	public Transform target;
	
	void Update () {	
		if (Input.GetMouseButton(0))
		{
			transform.LookAt(target);
			transform.RotateAround(target.position, Vector3.up, Input.GetAxis("Mouse X") * speed);
		}
	}
}
