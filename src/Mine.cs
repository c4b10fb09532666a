/*
 * A mine that casts a short upward ray on the Enemy layer every fixed step. On a hit it spawns an
 * explosion carrying its damage and radius, ends the loop, and destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Mine : MonoBehaviour {

	public float damage;
	public float radius;

	public bool checkingForEnemies;

	public GameObject explosionPrefab;
	private GameObject explosionInstance;

	public virtual void Awake () {


	}

	public virtual void Start () {

		StartCoroutine(CheckingForEnemies());
	}

	public virtual IEnumerator CheckingForEnemies () {
		RaycastHit hit = new RaycastHit();
		// The position is read once, so the ray stays put if the mine moves. With a 0.5 length,
		// the ray spans from 0.15 below to 0.35 above the mine.
		Vector3 rayStartPoint = transform.position - Vector3.up*0.15f;

		// This guard stops a second call from running a parallel polling loop.
		if (checkingForEnemies) {
			yield break;
		}
		checkingForEnemies = true;

		while (checkingForEnemies) {
			if (Physics.Raycast(rayStartPoint, Vector3.up, out hit, 0.5f, CalculateLayerMask("Enemy"))) {
				explosionInstance = (GameObject)Instantiate(explosionPrefab, transform.position, transform.rotation);
				((Explosion)explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion)explosionInstance.GetComponent(typeof(Explosion))).Explode(damage, radius));
				checkingForEnemies = false;
			}
			// The wait also runs after a hit, so Destroy happens one physics step later.
			yield return new WaitForFixedUpdate();
		}

		Destroy(gameObject);

	}

	public virtual int CalculateLayerMask (string name) {
		// Bit shift the index of the layer to get a bit mask
		int layer = LayerMask.NameToLayer(name);
		// For example, layer 8 gives 1 << 8 = 256.
		return 1 << layer;
	}

}
