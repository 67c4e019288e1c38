using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Script to allow a camera (virtual or otherwise) to follow a target, this provides for panning and deadzones only ie follwing horizontally and or vertically.
/// 
/// Behind the scenes it check to see when the target is in/out of the dead zone. When the target exceeds the dead zone it scrolls in that direction, keeping the target at the threshold distance.
/// </summary>
[ExecuteInEditMode]
public class CameraFollow : MonoBehaviour
{
	
	// temporary transform copy to optimize transform access.
	public Transform thisTransform;

	//Object to track
	public Transform source;
	
	//Amount of time to apply displacement.
	public float duration = float.MaxValue;
	
	//Should track on the X axis or not
	public bool followX = true;
	
	//Should track on the Y axis or not
	public bool followY = true;
	
	//Offset/ease to apply onto the camera
	public  Vector2 offset = Vector2.zero;

	//prevent from moving past position
	public Vector2 Min = new Vector2(float.MinValue, float.MinValue);
	public Vector2 Max = new Vector2(float.MaxValue, float.MaxValue);
	
	/// <summary>
	/// Dead zone for following item, this allows reducing the amount of physics on camera work. ie for px style games...
	/// </summary>
	public Vector2 threshold = Vector2.zero;
	public Vector3 scale = Vector3.one;
	public float smoothTime = 0.3f;
	public List<FollowInfo> followQueue;
	
	private Vector2 velocity;


	// Use this for initialization
	void Start ()
	{
		thisTransform = transform;
		UpdatePosition();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Duration counts down every frame; the default of float.MaxValue means follow
		// indefinitely until a queue is set.
		duration -= Time.deltaTime;

		if (duration > 0)
		{
			UpdatePosition();
		}
		else if (followQueue != null && followQueue.Count > 0)
		{
			// The next queued entry takes over source, threshold and smoothTime; its duration
			// counts down from the next frame.
			FollowInfo info = followQueue[0];
			followQueue.RemoveAt(0);
			
			duration = info.duration;
			source = info.source;
			threshold = info.threshold;
			smoothTime = info.smoothTime;
		}
	}
	
	private void UpdatePosition()
	{
		if (source != null && (followX || followY))
		{
			// The target position is multiplied by scale, so a scale below 1 gives a
			// parallax-style slower follow.
			float destX = source.position.x * scale.x;
			float destY = source.position.y * scale.y;
			
			// Offset is removed first so the dead zone is tested around the camera's offset-free
			// position.
			Vector2 sourcePos = new Vector2(thisTransform.position.x - (offset.x),
											thisTransform.position.y - offset.y);
			
			// Past the dead zone the destination stays threshold units behind the target: target
			// 10, camera 5, threshold 2 gives 8.
			if (destX > sourcePos.x && destX > sourcePos.x + threshold.x)     		// if it's located to the right and located beyond the vector where we are
			{                                                       				// lets us scroll to the right, it allows the x below to update the position
				destX -= threshold.x;
			}
			else if ( destX < sourcePos.x && destX < sourcePos.x - threshold.x)     // do the same to the left
			{
				destX += threshold.x;

			}
			else
			{
				// Inside the dead zone the camera holds its current position on this axis.
				destX = sourcePos.x;
			}
			
			if ( destY > sourcePos.y && destY > sourcePos.y + threshold.y)	// do the previous x steps for y direction
			{
				destY -= threshold.y;
			}
			else if ( destY < sourcePos.y && destY < sourcePos.y - threshold.y)
			{
				destY += threshold.y;
			}
			else
			{
				destY = sourcePos.y;
			}
			
			// Offset is added back after the dead-zone test, before clamping to Min and Max.
			destX += offset.x;
			destY += offset.y;
			
			destX = Mathf.Clamp (destX, Min.x, Max.x);
			destY = Mathf.Clamp (destY, Min.y, Max.y);
			
			// Both branches move only the axes that followX and followY allow.
			if (smoothTime > 0)
			{
				// SmoothDamp keeps its state in velocity, so that field must persist between
				// frames.
				thisTransform.position = new Vector3{
					x = followX ? Mathf.SmoothDamp(thisTransform.position.x, destX, ref velocity.x, smoothTime) : thisTransform.position.x,
					y = followY ? Mathf.SmoothDamp(thisTransform.position.y, destY, ref velocity.y, smoothTime) : thisTransform.position.y,
					z = thisTransform.position.z
				};
			}
			else
			{
				thisTransform.position = new Vector3{
					x = followX ? destX : thisTransform.position.x,
					y = followY ? destY : thisTransform.position.y,
					z = thisTransform.position.z	
				};
			}
		}
	}
	
	public void SetQueue(List<FollowInfo> queue)
	{
		// Zero duration makes the next Update pull the first queued entry immediately.
		duration = 0;
		followQueue = queue;
	}
	
	/// <summary>
	/// Clears any queue and puts the camera at initialPos, keeping its Z.
	/// </summary>
	public void ResetPosition(Transform source, Vector2 initialPos, float smootTime)
	{
		this.source = source;
		followQueue = null;

		if (smoothTime > 0)
		{
			transform.position = new Vector3(initialPos.x, initialPos.y, transform.position.z);
		}
		else
		{
			transform.position = new Vector3(initialPos.x, initialPos.y, transform.position.z);
		}
	}

	[Serializable]
	public class FollowInfo
	{
		public Transform source;
		public float duration;
		public Vector3 threshold;
		public float smoothTime;
		
		/// <summary>
		/// A null GameObject leaves source null, and UpdatePosition then does nothing for that
		/// entry's duration.
		/// </summary>
		public FollowInfo(GameObject go, Vector3 threshold, float smoothTime, float duration)
		{
			if (go != null)
			{
				source = go.transform;
			}
			else
			{
				source = null;
			}
			this.duration = duration;
			this.smoothTime = smoothTime;
			this.threshold = threshold;
		}
		
		public FollowInfo(Transform tx, Vector3 threshold, float smoothTime, float duration)
		{
			source = tx;
			this.duration = duration;
			this.smoothTime = smoothTime;
			this.threshold = threshold;
		}
	}
}
