/*
 * Counts down from Start to the end of its smoke effect plus 0.75 seconds, then spawns an
 * explosion prefab, passes it the bomb's damage and radius, and destroys itself.
 */
using UnityEngine;

[System.Serializable]
public class Bomb : MonoBehaviour 
{
	public float radius = 0.0f;
	public float damage = 0.0f;
	public float countdownTime = 3;
	
	public bool exploded = false;
	
	private float startTime = 0.0f;
	
	public GameObject explosionPrefab = null;
	private GameObject explosionInstance;
	
	private ParticleSystem smoke;
	
	//needed by explosion fx
	public void Awake()
	{
		smoke = transform.FindChild("smoke").GetComponent(typeof(ParticleSystem)) as ParticleSystem;
		// This replaces any inspector value: a 2 second smoke effect gives a 2.75 second fuse.
		countdownTime = smoke.duration + 0.75f;
	}
	
	public void Start()
	{
		startTime = Time.time;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if(Time.time > startTime + countdownTime)
		{
			ExplodeBomb();
		}
	}
	
	//Explodes and initates explosionPrefab
	public void ExplodeBomb()
	{
		// The flag stops repeated calls from spawning more explosions.
		if(exploded == true)
			return;
		
		exploded = true;
		
		// The Explode coroutine runs on the new explosion object, so it keeps going after this
		// bomb is destroyed.
		explosionInstance = (GameObject) Instantiate(explosionPrefab, transform.position, transform.rotation);
		
		((Explosion) explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion) explosionInstance.GetComponent(typeof(Explosion))).Explode(damage, radius));
		
		Destroy(this.gameObject);
	}
}
