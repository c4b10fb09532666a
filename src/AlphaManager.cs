/*
 * Fades the attached renderer's material between opaque and a partial alpha. Start switches to an
 * alpha-blend shader and runs Up, which lowers alpha toward a target and then waits while occluded
 * stays true. Clearing occluded hands control to Down, which raises alpha back to 1, sets an
 * opaque shader and removes this component. Setting occluded again restarts Up.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class AlphaManager : MonoBehaviour
{
	public bool goingUp;
	public bool waiting;
	public bool goingDown;
	public bool abort;
	public bool occluded;
	
	public virtual void Start ()
	{
		occluded = true;
		renderer.material.shader = Shader.Find("Custom V2/Transparent Unlit + AlphaBlend (LM)");
		Color color = renderer.material.color;
		color.a = 1;
		renderer.material.color = color;
		StartCoroutine(Up(0.4f, 0.15f));
	}
	
	public virtual System.Collections.IEnumerator Up (float percentage, float speed)
	{
		float aVel = 0f;
		float tempAVel = 0f;
		goingUp = true;
		while (goingUp)
		{
			// aVel carries SmoothDamp's velocity from frame to frame; speed, scaled by timeScale,
			// is the smoothing time.
			float alpha = Mathf.SmoothDamp(renderer.material.color.a, percentage, ref aVel, speed * Time.timeScale);
			Color color = renderer.material.color;
			color.a = alpha;
			renderer.material.color = color;
			// With a target of 0.4 the fade ends once alpha is 0.44 or less, and the waiting loop
			// takes over.
			if (!(renderer.material.color.a > percentage * 1.1f))
			{
				goingUp = false;
				waiting = true;
			}
			if (!occluded)
			{
				goingUp = false;
				StartCoroutine(Down(speed));
				yield break;
			}
			yield return null;
		}
		while (waiting)
		{
			if (!occluded)
			{
				goingUp = false;
				StartCoroutine(Down(speed));
				yield break;
			}
			yield return typeof(WaitForFixedUpdate);
			yield return typeof(WaitForFixedUpdate);
		}
	}
	
	public virtual System.Collections.IEnumerator Down (float speed)
	{
		float aVel = 0f;
		goingDown = true;
		while (goingDown)
		{
			float alpha = Mathf.SmoothDamp(renderer.material.color.a, 1, ref aVel, speed * Time.timeScale);
			Color color = renderer.material.color;
			color.a = alpha;
			renderer.material.color = color;
			// Alpha of 0.99 or more counts as opaque, so the opaque shader goes back on.
			if (!(renderer.material.color.a < 0.99f))
			{
				goingDown = false;
				renderer.material.shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
				Destroy(this);
			}
			if (occluded)
			{
				goingDown = false;
				StartCoroutine(Up(0.4f, 0.15f));
				yield break;
			}
			yield return null;
		}
	}
	
	public virtual void Main ()
	{
	}
}
