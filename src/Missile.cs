/*
 * Drives a homing projectile toward the "eyesPosition" child of the object named "ufo". Fire finds
 * that target, sizes the look-ahead ray, unparents the missile and starts the Flight coroutine.
 * Flight adds and configures a trail, then each frame ramps speed and turn rate, raycasts for a
 * collider on the "Ufo" layer, and otherwise turns toward the target and moves forward. On a hit,
 * HitOnEnemy spawns an explosion and smoke on the struck object, notifies the stage manager and
 * the ufo, starts a one-second camera call and destroys the missile.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Missile : MonoBehaviour {
	private Transform target;
	
	private float shiftBack = 0.125f;
	private float rayLenght;
	public float rayLenghtFactor = 0.04f;
	
	public bool flight = false;
	public float speed;
	
	public float acceleration;
	
	public float rotationSpeed;
	public float rotationAccelereation;
	
	public Vector3 directionToTarget;
	public Vector3 directionToRotate;
	
	public float damage;
	public float applyForce;
	
	public GameObject explosionPrefab;
	private GameObject explosionInstance;
	
	public GameObject smokePrefab;
	private GameObject smokeInstance;
	
	public TrailRenderer trail;
	public Material trailMaterial;
	public float trailTime;
	public float trailStart;
	public float trailEnd;
	
	
	public RaycastHit hit;
	public Vector3 pointToPoint; 
	
	public float realLength;
	
	
	
	
	
	
	public virtual void Start () {
		
	}
	public virtual void Fire (Vector3 targetPosition) {
		target = GameObject.Find("ufo").transform.Find("eyesPosition").transform;
		// Ray length grows with speed and forward scale: speed 20, factor 0.04 and scale 1 give
		// 0.8 units.
		rayLenght = speed*rayLenghtFactor*transform.localScale.z;
		shiftBack *= transform.localScale.z;
		transform.parent = null;
		StartCoroutine(Flight());  
	}
	
	public virtual IEnumerator Flight () {

		
		// A second start while already flying ends here, so only one flight loop runs per missile.
		if(flight)
			yield break;
		
		gameObject.AddComponent(typeof(TrailRenderer));
		trail = (TrailRenderer)GetComponent(typeof(TrailRenderer));
		trail.material = trailMaterial;
		trail.time = trailTime;
		trail.startWidth = trailStart;
		trail.endWidth = trailEnd;
		trail.enabled = true;
		
		
		float launchTime = Time.time;
		flight = true;
		
	 	while(flight){
			if(acceleration != 0)
	 			speed = speed+acceleration*Time.deltaTime;
			if(rotationSpeed != 0)
				rotationSpeed = rotationSpeed+rotationAccelereation*Time.deltaTime;
			
			rayLenght = speed*rayLenghtFactor*transform.localScale.z;
			
			// Zero or negative speed would give no usable ray, so 0.05 keeps a minimal probe.
			if(rayLenght <= 0){
				rayLenght = 0.05f;
			}	
			
			// The ray starts rayLenght behind the missile and ends at its position, so it covers
			// the stretch just crossed and a fast missile still registers contact; hits on other
			// layers are ignored.
			if(Physics.Raycast(transform.position-transform.forward*rayLenght, transform.forward, out hit, rayLenght) && hit.collider.gameObject.layer == LayerMask.NameToLayer("Ufo")) {
	  			HitOnEnemy();
				break;
	  		}
			
			if(!GameManager.Instance.pause){
				directionToTarget = target.position-transform.position;		
				// Dividing by timeScale cancels scaled time: at timeScale 0.5, deltaTime halves
				// and the division doubles it back, so turning and movement keep real-time pace.
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(directionToTarget), rotationSpeed*Time.deltaTime/Time.timeScale);		
				transform.Translate(transform.forward*speed*Time.deltaTime/Time.timeScale, Space.World);
			}
		 	yield return null;
		}
	 }
	 public virtual void HitOnNonEnemy () {
		
		explosionInstance = Instantiate(explosionPrefab, transform.position, transform.rotation) as GameObject;
		((Explosion)explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion)explosionInstance.GetComponent(typeof(Explosion))).Explode(damage, damage/40));
	
		MIRODEX_Camera.Instance.StartCoroutine(MIRODEX_Camera.Instance.DisableUfoView(1f));
		Destroy(gameObject);
		
	 	
	 }
	 public virtual void HitOnEnemy () {
		
		explosionInstance = Instantiate(explosionPrefab, transform.position, transform.rotation) as GameObject;
		// Parenting the explosion, and below the smoke, to the struck transform makes them follow
		// the target as it moves.
		explosionInstance.transform.parent = hit.transform;
		((Explosion)explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion)explosionInstance.GetComponent(typeof(Explosion))).Explode(damage, damage/40));
		
		smokeInstance = Instantiate(smokePrefab, hit.point, Quaternion.identity) as GameObject;
		smokeInstance.transform.parent = hit.transform;
		
		StageManager.Instance.Hit();
		
		Ufo.Instance.Hit();
		
		MIRODEX_Camera.Instance.StartCoroutine(MIRODEX_Camera.Instance.DisableUfoView(1f));
		Destroy(gameObject);
	 }
	 
	 
	 public virtual void Main () {}
}
