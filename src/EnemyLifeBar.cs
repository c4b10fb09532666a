/*
 * Draws a health bar that follows a target transform, faces the main camera, fades in, holds and
 * then fades out. When it is fully faded out it destroys itself. Up and Down run as coroutines and
 * share the goingUp, waiting and goingDown flags, which mark the fade-in, hold and fade-out
 * phases. LateUpdate places the bar only while one of these flags is set. Setting abort for one
 * frame makes a running loop stop with yield break, so a new call can take over from a phase that
 * is already in progress.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]

public class EnemyLifeBar : MonoBehaviour
{
	/// <summary>
	/// Distance along the target's up axis at which the bar sits.
	/// </summary>
	public float height = 0.75f;
	/// <summary>
	/// Distance the bar is pushed from the raised point toward the camera, so it renders in front
	/// of the target.
	/// </summary>
	public float displacement = 0.25f;
	
	public Transform backBar;
	public Transform greenBar;
	
	public bool waiting;
	public bool goingUp;
	public bool goingDown;
	public bool abort;
	
	public Transform target;
	
	public virtual void Awake ()
	{
		// The back bar is this object, and the alpha of its renderer also drives the green bar's
		// alpha.
		backBar = (this.transform);
		greenBar = this.transform.FindChild("greenBar");
	}
	
	public virtual void LateUpdate ()
	{
		if(goingUp || goingDown || waiting)
		{
			Vector3 toCamera = new Vector3();
			Vector3 targetPos = new Vector3();
			
			targetPos = target.position + target.transform.up * height;
			
			toCamera = Camera.mainCamera.transform.position - targetPos;
			
			// With the defaults, the bar ends up 0.75 units along the target's up axis and then
			// 0.25 units toward the camera.
			this.transform.position = targetPos + toCamera.normalized * displacement;
			this.transform.LookAt(Camera.mainCamera.transform);
			
			Vector3 angles = this.transform.rotation.eulerAngles;
			// Yaw is forced to 180 and roll is cleared next, so only the pitch from LookAt
			// survives.
			angles.y = 180;
			this.transform.rotation = Quaternion.Euler(angles);
			
			angles = this.transform.rotation.eulerAngles;
			angles.z = 0;
			this.transform.rotation = Quaternion.Euler(angles);
		}
	}
	
	public virtual IEnumerator Up(float percentage, float speed, float waitTime)
	{
		float aVel = new float();
		float tempAVel = new float();
		
		// A call made while no phase is running begins the fade-in.
		if(!goingUp && !waiting && !goingDown) goingUp = true;

		if(goingUp)
		{
			// Abort is held for one frame so that any running loop sees it and exits, then it is
			// cleared before this call continues.
			abort = true;
			
			yield return null;
			
			abort = false;

			aVel = tempAVel;
			goingUp = true;
		}
		
		if(waiting)
		{
			abort = true;
			
			yield return null;
			
			abort = false;
			
			waiting = true;
		}
		
		if(goingDown)
		{
			abort = true;
			
			yield return null;
			
			abort = false;
			
			waiting = false;
			goingUp = true;
		}
		
		Vector3 scale = greenBar.transform.localScale;
		scale.x = percentage;
		greenBar.transform.localScale = scale;
		
		while(goingUp)
		{
			Color backColor = backBar.renderer.material.color;
			backColor.a = Mathf.SmoothDamp(backBar.renderer.material.color.a, 1, ref aVel, speed);
			backBar.renderer.material.color = backColor;
			
			var barAlpha = backBar.renderer.material.color.a;
			Color greenColor = greenBar.renderer.material.color;
			greenColor.a = barAlpha;
			greenBar.renderer.material.color = greenColor;
			
			scale = greenBar.transform.localScale;
			scale.x = percentage;
			greenBar.transform.localScale = scale;
			
			// SmoothDamp only approaches its target, so 0.99 counts as fully visible and the bar
			// moves on to the hold phase.
			if(backBar.renderer.material.color.a >= 0.99f)
			{
				goingUp = false;
				
				waiting = true;
			}
			
			if(abort)
			{
				tempAVel = aVel;

				goingUp = false;
				yield break;
			}
			
			yield return null;
		}
		
		// Marks the start of the hold; the fade-out begins once waitTime seconds have passed.
		float endTime = Time.time;
		
		while(waiting)
		{
			scale = greenBar.transform.localScale;
			scale.x = percentage;
			greenBar.transform.localScale = scale;
			
			if(Time.time > endTime + waitTime)
			{
				waiting = false;

				// Down gets half the speed value as its SmoothDamp time, so the fade-out takes
				// about half as long as the fade-in.
				StartCoroutine(Down(speed / 2));
			}
			
			if(abort)
			{
				waiting = false;
				yield break;
			}
			
			yield return null;
		}
	}
	
	public virtual IEnumerator Down(float speed)
	{
		float aVel = new float();
		
		// Clearing each flag and yielding a frame lets Up's while loops see the change and end
		// before the fade-out starts.
		if(goingUp)
		{
			goingUp = false;

			yield return null;
		}
		
		if(waiting)
		{
			waiting = false;

			yield return null;
		}
		
		goingDown = true;
		
		while(goingDown)
		{
			Color backColor = backBar.renderer.material.color;
			backColor.a = Mathf.SmoothDamp(backBar.renderer.material.color.a, 0, ref aVel, speed);
			backBar.renderer.material.color = backColor;
			
			var barAlpha = backBar.renderer.material.color.a;
			Color greenColor = greenBar.renderer.material.color;
			greenColor.a = barAlpha;
			greenBar.renderer.material.color = greenColor;
			
			// The alpha never reaches 0 exactly, so 0.01 is the cutoff for destroying the bar.
			if(backBar.renderer.material.color.a <= 0.01f)
			{
				goingDown = false;
				
				Destroy(this.gameObject);
			}
			
			if(abort)
			{
				goingDown = false;
				
				yield break;
			}
			
			yield return null;
		}
	}
	
	public virtual void Main ()
	{
	}
}
