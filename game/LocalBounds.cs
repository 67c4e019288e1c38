using UnityEngine;

/// <summary>
/// Keeps its own transform's local position within [MinX, MaxX] and [MinY, MaxY]. While Velocity is
/// above the threshold it flicks and ignores the bounds.
/// </summary>
public class LocalBounds : MonoBehaviour
{
	public float MinX;
	public float MaxX = 100f;

	public float MinY;
	public float MaxY = 100f;

	public Vector2 Velocity = Vector2.zero;
	public float Dampening = 0.98f;
	public float VelocityThreshold = 0.05f;
	public float SpringForce;
	public float SpringTime = 1f; // 'seconds'

	public Vector3 localPosition;
	public bool IgnoreBounds;

	private Transform _target;

	void Start()
	{
		_target = gameObject.transform;
	}

	void Update()
	{
		localPosition = _target.localPosition;

		// localPosition is still copied before this return, so it stays current even when the
		// bounds are off.
		if (IgnoreBounds)
		{
			return;
		}

		// Apply some 'flick' to the list ( between start and end of the velocity )
		if (Velocity.magnitude > VelocityThreshold)
		{
			// Example: at 0.98, about 67% of the speed is left after 20 frames.
			Velocity *= (Dampening);
		}
		else
		{
			Velocity.x = Velocity.y = 0f;
		}

		if (Velocity.magnitude > float.Epsilon)
		{
			// Translate the object based on the drag velocity
			_target.Translate(new Vector3(Velocity.x, Velocity.y) * Time.deltaTime, Space.World);
		}
		else
		{
			// Spring is the gap from the nearest bound on each axis, and it stays zero while
			// inside.
			var spring = new Vector2();

			// No velocity, apply boundary rules
			var pos = _target.localPosition;

			// MinX is checked first, so if MinX > MaxX the position is clamped to MinX.
			if (pos.x < MinX)
			{
				spring.x = (MinX - pos.x);
			}
			else if (pos.x > MaxX)
			{
				spring.x = (MaxX - pos.x);
			}

			if (pos.y < MinY)
			{
				spring.y = (MinY - pos.y);
			}
			else if (pos.y > MaxY)
			{
				spring.y = (MaxY - pos.y);
			}

			// moment based spring value

			if (spring.magnitude > 0.05f)
			{
				// 'spring' that blends it back to within the boundary
				spring *= 0.25f;
				// Each frame moves a quarter of the gap: a gap of 4 becomes 3, then 2.25, so it
				// eases back toward the bound.
				_target.Translate(new Vector3(spring.x, spring.y, 0), _target.parent);
			}
			else
			{
				// A gap of 0.05 or less is closed in one step, so the position lands exactly on
				// the bound.
				_target.Translate(new Vector3(spring.x, spring.y, 0), _target.parent);
			}
		}
	}
}
