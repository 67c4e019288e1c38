/*
 * Turns the object toward the main camera each frame; with speed at float.MaxValue the step is
 * unbounded, so it faces the camera at once.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {
	void Start() {
		target = Camera.main.transform;
	}

	private Transform target;
	private float speed = float.MaxValue;
	
	void Update() {
		Vector3 targetDir = target.position - transform.position;
		float step = speed * Time.deltaTime;
		
		Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
		Debug.DrawRay(transform.position, newDir, Color.red);
		transform.rotation = Quaternion.LookRotation(newDir);
	}
}
