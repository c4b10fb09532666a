/*
 * Spawns an explosion after a countdown timed from the child smoke particle system. Awake sets the
 * delay, Start stamps the start time, and Update calls ExplodeDummy once the delay has passed.
 */
using UnityEngine;


[System.Serializable]
public class Dummy : MonoBehaviour {

	public float radius;
	public float damage;
	public float countdownTime = 5;
	public bool exploded;

	float startTime;

	public GameObject explosionPrefab;
	private GameObject explosionInstance;

	ParticleSystem smoke;

	public virtual void Awake () {
		smoke = (ParticleSystem)transform.FindChild("smoke").GetComponent(typeof(ParticleSystem));
		// This replaces any inspector value. For example, a 3-second smoke duration gives 3.5
		// seconds before the explosion.
		countdownTime = smoke.duration+0.5f;

	}

	public virtual void Start () {

		startTime = Time.time;

	}

	public virtual void Update () {


		if ((Time.time >= startTime + countdownTime)) {
			ExplodeDummy();
		}




	}

	public virtual void ExplodeDummy () {
		// The flag turns repeat calls into no-ops, since Destroy only takes effect later in the
		// frame.
		if (exploded) {
			return;
		}
		exploded = true;

		explosionInstance = (GameObject)Instantiate(explosionPrefab, transform.position, transform.rotation);

		((Explosion)explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion)explosionInstance.GetComponent(typeof(Explosion))).Explode(damage, radius));
		// The coroutine runs on the spawned Explosion, so it keeps going after this object is
		// gone.
		Destroy(gameObject);

	}

}
