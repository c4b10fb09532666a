/*
 * Swings an object back and forth about its Y and X axes, each axis on its own. Each frame, Update
 * starts a coroutine for any axis whose flag is clear. That coroutine sets the flag, eases the
 * rotation toward a random target, then clears the flag and flips that axis's direction, so the
 * next target falls on the opposite side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RotatePingPong : MonoBehaviour
{
	public float maxYAngle;
	public float minYAngle;
	/// <summary>
	/// Sign multiplied into the angle range, so targets alternate between positive and negative
	/// angles.
	/// </summary>
	public int yDirection = 1;
	/// <summary>
	/// Damping velocity that SmoothDampAngle carries from frame to frame.
	/// </summary>
	public float yVel;
	public bool yRotating;

	public float maxXAngle;
	public float minXAngle;
	public int xDirection = 1;
	public float xVel;
	public bool xRotating;

	// Use this for initialization
	public virtual void Start ()
	{
		
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		if (!yRotating)
		  StartCoroutine_Auto(YRotate((int)UnityEngine.Random.Range(minYAngle * yDirection, maxYAngle * yDirection)));
		if (!xRotating)
		  StartCoroutine_Auto(XRotate((int)UnityEngine.Random.Range(minXAngle * xDirection, maxXAngle * xDirection)));
	}

	public virtual IEnumerator YRotate (int angle) {
		if (yRotating) {
			yield break;
		}

		// Wraps the target into eulerAngles' range: -30 becomes 330, 370 becomes 10, 360 becomes
		// 0.
		if (angle > 360)
			angle -= 360;
		if (angle < 0)
			angle += 360;
		if (angle == 360)
			angle = 0;
		
		yRotating = true;
		while (yRotating && !Approximately(transform.rotation.eulerAngles.y, angle))
		{
			// Smooth time of 5 seconds, so the motion slows as it nears the target.
			float newAngle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, angle, ref yVel, 5);
			Quaternion rotation = transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.y = newAngle;
			rotation.eulerAngles = eulerAngles;
			transform.rotation = rotation;
			yield return null;
		}
		yRotating = false;	
		yDirection *= -1;
	}
		
	public virtual IEnumerator XRotate (int angle) {
		if (xRotating) {
			yield break;
		}

		if (angle > 360)
			angle -= 360;
		if (angle < 0)
			angle += 360;
		if (angle == 360)
			angle = 0;
		
		xRotating = true;
		while (xRotating && !Approximately(transform.rotation.eulerAngles.x, angle))
		{
			float newAngle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.x, angle, ref xVel, 5);
			Quaternion rotation = transform.rotation;
			Vector3 eulerAngles = rotation.eulerAngles;
			eulerAngles.x = newAngle;
			rotation.eulerAngles = eulerAngles;
			transform.rotation = rotation;
			yield return null;
		}
		xRotating = false;	
		xDirection *= -1;

	}
		
	/// <summary>
	/// Difference across the 360 wrap: 359 and 1 count as 2 apart.
	/// </summary>
	public virtual bool Approximately (float x, float y) {
		float f; 
		if (x > y) {
			f = x - y;
			// Exactly 3 apart, such as 358 and 1 giving f = 357, is not close.
			return (f < 3 || f > 357);
		} else {
			f = y - x;
			return (f < 3 || f > 357);
		}
	}
}
