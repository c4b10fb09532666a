/*
 * Scrolls the main texture offset of this object's renderer every frame, forever, starting from
 * Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WaterAnimator : MonoBehaviour {
	
	public float speed = 1;
	
	public bool xDisplacement = true;
	public bool yDisplacement = false;
	
	public virtual void Start() {
		StartCoroutine(AnimateWater());
	}
	
	public virtual IEnumerator AnimateWater() {
		float displacement = 0;
		Vector2 offset = new Vector2();
		while (true) {
			displacement += speed * Time.deltaTime;
			// Keeps the offset within one texture repeat: 0.98 + 0.05 gives 1.03, then 0.03.
			if (displacement > 1) {
				displacement = displacement - 1;
			}
			
			if (xDisplacement) offset = new Vector2(displacement, 0);
			// If both flags are set, y wins because it is assigned last. If neither is set, the
			// offset stays zero.
			if (yDisplacement) offset = new Vector2(0, displacement);
			
			renderer.material.SetTextureOffset("_MainTex", offset);
			yield return null;
		}
	}
	
	public virtual void Main() {}
}
