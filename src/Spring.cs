/*
 * A spring trap. It holds the compressed animation for one frame, then polls upward for enemies
 * every fixed step. The first enemy found takes damage and force, then the release animation plays
 * and the object is removed 0.25 seconds later.
 */
using UnityEngine;
using System.Collections;



[System.Serializable]
public class Spring : MonoBehaviour {
	
	public float damage = 10;
	public int applyForce = 10;
	public Transform springBase;
	
	public bool checkingForEnemies;
	
	public virtual void Awake () {
		// FindChild with a plain name searches only direct children.
		springBase = transform.FindChild("springBase");
	}
	
	public virtual IEnumerator Start () {
		springBase.animation.Play("compressed");
		// Playing for a single frame applies the compressed pose before Stop halts the clip.
		yield return null;
		springBase.animation.Stop();
		
		StartCoroutine(CheckingForEnemies());
		
	}
	
	public virtual IEnumerator CheckingForEnemies() {
		RaycastHit hit = new RaycastHit();
		Vector3 rayStartPoint = transform.position - Vector3.up*0.15f;
		
		if (checkingForEnemies) {
			yield break;;
		}
		checkingForEnemies = true;
		
		while (checkingForEnemies) {
			if (Physics.Raycast(rayStartPoint, Vector3.up, out hit, 0.5f, CalculateLayerMask("Enemy"))) {
				// Only the first collider hit is used, and it must carry an EnemyIA.
				EnemyIA enemy = (EnemyIA)hit.collider.GetComponent(typeof(EnemyIA));
				// The cast truncates damage, so 10.7 becomes 10. The force origin is one unit
				// below the spring.
				enemy.StartCoroutine(enemy.Damage((int)damage, transform.position-Vector3.up, applyForce, 0));
				checkingForEnemies = false;
			}
			yield return new WaitForFixedUpdate();
		}
		
		springBase.animation.Play("release");
		// The wait lasts the release clip's full length before the clip is stopped.
		yield return new WaitForSeconds(springBase.animation["release"].length);
		springBase.animation.Stop();
		
		Destroy(gameObject, 0.25f);
	}
	
	public virtual int CalculateLayerMask (string name) {
		// Bit shift the index of the layer to get a bit mask
		int layer = LayerMask.NameToLayer(name);
		return 1 << layer;
	}
}
