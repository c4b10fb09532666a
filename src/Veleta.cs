/*
 * Keeps the brazosVeleta child spinning at a speed that eases toward random targets, and keeps the
 * galloVeleta child turning toward random headings. Two coroutine chains run side by side.
 * RotationChange restarts itself with a new random speed each time it arrives. DirectionChange
 * hands off to DirectionNoise, which hands back to DirectionChange, so the heading alternates
 * between long turns and bursts of small wobbles. The two flags show which heading phase is
 * active. Awake looks up both children, which the coroutines started in Start then use.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Veleta : MonoBehaviour {
	
	public Transform brazosVeleta;
	public Transform galloVeleta;
	
	/// <summary>
	/// Upper bound for each random target speed, in degrees per second.
	/// </summary>
	public float maxRotationSpeed = 900;
	
	/// <summary>
	/// Bounds for the random smoothing time of each speed change and long turn.
	/// </summary>
	public float minVariationTime = 1;
	public float maxVariationTime = 10;
	
	public float maxNoiseVariation = 15;
	
	public float minNoiseIterations = 10;
	public float maxNoiseIterations = 30;
	public float maxNoiseIterationTime = 1;
	
	/// <summary>
	/// Set only while DirectionChange is moving the heading.
	/// </summary>
	public bool changingDirection = false;
	public bool noisingDirection = false;
	
	public virtual void Awake() {
		brazosVeleta = transform.FindChild("brazosVeleta");
		galloVeleta = transform.FindChild("galloVeleta");
	}
	
	public virtual void Start() {
		
		// Both chains start from 90: degrees for the heading, degrees per second for the spin.
		StartCoroutine(DirectionChange(90, Random.Range(0,360), Random.Range(minVariationTime, maxVariationTime)));
		
		StartCoroutine(RotationChange(90, Random.Range(0, maxRotationSpeed), Random.Range(minVariationTime, maxVariationTime)));
	}
	
	public virtual IEnumerator RotationChange(float currentSpeed, float targetSpeed, float variationTime) {
		float rotationSpeed = currentSpeed;
		float vspeed = 0;
		
		while (!Approximately(rotationSpeed, targetSpeed)) {
			// vspeed carries SmoothDamp's velocity from frame to frame within one change.
			rotationSpeed = Mathf.SmoothDamp(rotationSpeed, targetSpeed, ref vspeed, variationTime);
			
			// Scaled by frame time, so 450 at a 0.02 s frame turns 9 degrees.
			brazosVeleta.transform.Rotate( Vector3.up * Time.deltaTime * rotationSpeed );
			
			yield return typeof(WaitForFixedUpdate);
		}
		
		// Starts from the speed just reached, so the spin does not jump.
		StartCoroutine(RotationChange(rotationSpeed, Random.Range(0, maxRotationSpeed), Random.Range(minVariationTime, maxVariationTime)));
	}
	
	public virtual IEnumerator DirectionChange(float currentDirection, float targetDirection, float variationTime) {
		
		float direction = 0;
		float vspeed = 0;
		
		// Wraps into [0,360) to match eulerAngles.y: 370 becomes 10 and -20 becomes 340.
		if (targetDirection > 360) targetDirection -= 360;
		if (targetDirection < 0) targetDirection += 360;
		if (targetDirection == 360) targetDirection = 0;
		
		// Snaps the heading to currentDirection and keeps the other two axes.
		Vector3 startAngles = galloVeleta.transform.rotation.eulerAngles;
		startAngles.y = currentDirection;
		galloVeleta.transform.rotation = Quaternion.Euler(startAngles);
		
		changingDirection = true;
		
		while (!Approximately(galloVeleta.transform.rotation.eulerAngles.y, targetDirection)) {
			// SmoothDampAngle takes the shorter way around the circle.
			direction = Mathf.SmoothDampAngle(galloVeleta.transform.rotation.eulerAngles.y, targetDirection, ref vspeed, variationTime);
			
			Vector3 angles = galloVeleta.transform.rotation.eulerAngles;
			angles.y = direction;
			galloVeleta.transform.rotation = Quaternion.Euler(angles);
			
			yield return typeof(WaitForFixedUpdate);
		}
		
		changingDirection = false;
		
		StartCoroutine(DirectionNoise(galloVeleta.transform.rotation.eulerAngles.y));
		
	}
	
	public virtual IEnumerator DirectionNoise(float currentDirection) {
		
		float direction = 0;
		float vspeed = 0;
		float targetDirection = 0;
		float variationTime = 0;
		
		noisingDirection = true;
		
		for (var i = 0; i < Random.Range(minNoiseIterations, maxNoiseIterations); i++) {
			
			Vector3 startAngles = galloVeleta.transform.rotation.eulerAngles;
			startAngles.y = currentDirection;
			galloVeleta.transform.rotation = Quaternion.Euler(startAngles);
			
			// For example, 355 plus 10 gives 365, which the wrap turns into 5.
			targetDirection = currentDirection + Random.Range(-maxNoiseVariation, maxNoiseVariation);
			
			if (targetDirection > 360) targetDirection -= 360;
			if (targetDirection < 0) targetDirection += 360;
			if (targetDirection == 360) targetDirection = 0;
			
			// The 0.01 floor keeps the smoothing time above zero.
			variationTime = Random.Range(0.01f, maxNoiseIterationTime);
			
			while (!Approximately(galloVeleta.transform.rotation.eulerAngles.y, targetDirection)) {
				direction = Mathf.SmoothDampAngle(galloVeleta.transform.rotation.eulerAngles.y, targetDirection, ref vspeed, variationTime);
				
				Vector3 angles = galloVeleta.transform.rotation.eulerAngles;
				angles.y = direction;
				galloVeleta.transform.rotation = Quaternion.Euler(angles);
				
				yield return typeof(WaitForFixedUpdate);
			}
			
			// The next wobble starts from where this one ended.
			currentDirection = galloVeleta.transform.rotation.eulerAngles.y;
			
		}
		
		noisingDirection = false;
		
		StartCoroutine(DirectionChange(currentDirection, Random.Range(0,360), Random.Range(minVariationTime, maxVariationTime)));
	}
	
	/// <summary>
	/// True when x and y differ by less than 1, using a plain difference with no wrap-around.
	/// </summary>
	public virtual bool Approximately(float x, float y) {
		float diff = 0;
		return x > y ? (diff = x - y) < 1 : (diff = y - x) < 1;
	}
	
	public virtual void Main() {}
}
