using UnityEngine;

[System.Serializable]
public class SelectorBase : MonoBehaviour
{
	// controls the rotation of the selector
	public bool Rotate;
	// whether the selector is a projector or not (determines rotation around the Z axis instead of y)
	public bool IsProjector;
	// scaling constants to toggle for other artwork
	public float RotateDegreesPerSecond = 15f;
	public Vector3 BaseScale = Vector3.one;

	/// <summary>
	/// Called by the Unity editor on reset, so it restores the inspector defaults.
	/// </summary>
	private void Reset()
	{
		// set defaults
		Rotate = true;
		IsProjector = false;
		RotateDegreesPerSecond = 15f;
		BaseScale = Vector3.one;
	}

	private void Start()
	{
	}


	// Update is called once per frame
	private void Update()
	{
		// rotation
		if (Rotate)
		{
			// The rotation rate is tied to frame time, so the selector spins at the same speed at
			// any frame rate.
			var step = RotateDegreesPerSecond*Time.deltaTime;
			if (IsProjector)
			{
				transform.Rotate(Vector3.forward, step);
			}
			else
			{
				transform.Rotate(Vector3.up, step);
			}
		}
	}
}
