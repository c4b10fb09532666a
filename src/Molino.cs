/*
 * Spins the "millRotor" child around its up axis, easing toward a random speed between 0 and
 * maxRotationSpeed over a random smoothing time; each finished change starts the next one, with no
 * end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Molino : MonoBehaviour {
	
	public Transform brazosVeleta;
	public float maxRotationSpeed = 900f;
	
	public float minVariationTime = 1;
	
	public float maxVariationTime = 10f;

	
	public virtual void Awake () {
		brazosVeleta = transform.FindChild("millRotor");
	}
	
	public virtual void Start () {
		StartCoroutine(RotationChange(30f, Random.Range(0f, maxRotationSpeed), Random.Range(minVariationTime, maxVariationTime)));
	}
	
	public virtual IEnumerator RotationChange(float currentSpeed, float targetSpeed, float variationTime) {
		
		float rotationSpeed;
		
		float vspeed = 0f;
		rotationSpeed = currentSpeed;
		
		// SmoothDamp only approaches the target, so the loop stops once the speed is within one
		// unit of it; the next run starts from the speed reached, so the rotor does not jump.
		while(!Approximately(rotationSpeed, targetSpeed)) {
			rotationSpeed = Mathf.SmoothDamp(rotationSpeed, targetSpeed, ref vspeed, variationTime);
			brazosVeleta.transform.Rotate(Vector3.up*Time.deltaTime*rotationSpeed);
			yield return typeof(WaitForFixedUpdate);
		}
		
		StartCoroutine(RotationChange(rotationSpeed, Random.Range(0f, maxRotationSpeed), Random.Range(minVariationTime, maxVariationTime)));
	}
	
	/// <summary>
	/// True when the absolute difference is below 1: 5.3 and 6.0 differ by 0.7, so true; 5 and 6
	/// differ by exactly 1, so false.
	/// </summary>
	public virtual bool Approximately (float x,float y) {
		float diff = 0f;
		
		if(x <= y){
			diff = y-x;
			if(diff < 1){
				return true;
			}
			else{
				return false;
			}
		}
		else{
			diff = x-y;
			if(diff < 1){
				return true;
			}
			else{
				return false;
			}
		}
	}

	public virtual void Main () {}
}
