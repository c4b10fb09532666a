/*
 * Shows a damage value as a screen-space GUIText label that follows a target. Up sets the text and
 * fades it in while its height above the target eases from the center offset to the up offset. It
 * then holds the label and starts Down, which fades it out toward the down offset and destroys the
 * label. Every frame of these loops calls CheckTarget first, so if the target is destroyed,
 * positioning falls back to a helper object holding the target's last pose.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DamageNumbers : MonoBehaviour {
	public GUIText text;
	public Transform target;
	private GameObject auxiliaryTarget;
	private Vector3 lastTargetPosition;
	public Vector2 screenPos;
	public float verticalOffsetCenter;
	public float verticalOffsetUp;
	public float verticalOffsetDown;
	public bool waiting;
	public bool goingUp;
	public bool goingDown;
	
	public virtual void  Awake (){
		text = (GUIText) GetComponent(typeof(GUIText));
		// Requires GUIManager.Instance and its currentFont to exist before this Awake runs, or
		// this throws. Each label fades its own copy of the material.
		text.font=GUIManager.Instance.currentFont.font;
		text.material=(Material)Instantiate(GUIManager.Instance.currentFont.damageCounter);
	}
	
	/// <summary>
	/// Callers start this as a coroutine. Speed is a SmoothDamp smoothing time multiplied by
	/// Time.timeScale, so a larger value gives a slower rise and fade.
	/// </summary>
	public virtual IEnumerator  Up ( float damage ,  float speed ,  float waitTime  ){
		float aVel=0;
		float vVel=0;
		float currentOffset=0;
		goingUp=true;
		text.text=damage.ToString();
		currentOffset=verticalOffsetCenter;
		while(goingUp){
			CheckTarget();
			currentOffset=Mathf.SmoothDamp(currentOffset,verticalOffsetUp,ref vVel,speed*Time.timeScale);	
			text.pixelOffset=(Vector2) Camera.main.WorldToScreenPoint(target.position + target.transform.up*currentOffset);
			var tempPosition=transform.position;		tempPosition.z=transform.position.z+1;		transform.position=tempPosition;
			var alpha=Mathf.SmoothDamp(text.material.color.a,1,ref aVel,speed*Time.timeScale);
			var tempColor=text.material.color;
			tempColor.a=alpha;		text.material.color=tempColor;
			
			// SmoothDamp only approaches 1, so the fade-in counts as done at 0.99 alpha.
			if(text.material.color.a>=.99f){
				goingUp=false;
				waiting=true;
			}
			yield return null;
		}
		var endTime=Time.time;
		while(waiting){
			CheckTarget();
			text.pixelOffset=(Vector2) Camera.main.WorldToScreenPoint(target.position + target.transform.up*verticalOffsetUp);
			var tempPosition=transform.position;		tempPosition.z=transform.position.z+1;		transform.position=tempPosition;
			// The hold is measured from the end of the fade-in; with waitTime 2 and timeScale 0.5,
			// Down begins once Time.time has advanced past endTime by 1.
			if(Time.time>endTime+waitTime*Time.timeScale){
				waiting=false;
				// Down gets half the smoothing time, so speed 0.4 fades out with 0.2.
				StartCoroutine(Down(speed/2));
			}
			yield return null;
		}
		
	}
	
	public virtual IEnumerator  Down ( float speed  ){
		float aVel=0;
		float vVel=0;
		float currentOffset=0;
		currentOffset=verticalOffsetUp;
		goingDown=true;
		while(goingDown && target!=null){
			CheckTarget();
			currentOffset=Mathf.SmoothDamp(currentOffset,verticalOffsetDown,ref vVel,speed*Time.timeScale);	
			text.pixelOffset=(Vector2) Camera.main.WorldToScreenPoint(target.position + target.transform.up*currentOffset);
			var alpha=Mathf.SmoothDamp(text.material.color.a,0,ref aVel,speed*Time.timeScale);
			var tempColor=text.material.color;
			tempColor.a=alpha;			text.material.color=tempColor;
			var tempPosition=transform.position;			tempPosition.z=transform.position.z+1;			transform.position=tempPosition;
			if(text.material.color.a<=.01f || target==null) goingDown=false;
			yield return null;
		}
		Destroy(auxiliaryTarget.gameObject);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Keeps a helper object matching the target's position and rotation. Once the target is
	/// destroyed, target is pointed at the helper so the label stays at the last pose.
	/// </summary>
	public virtual void  CheckTarget (){
		if(auxiliaryTarget==null){
			auxiliaryTarget=new GameObject();
			auxiliaryTarget.transform.name="auxiliaryTarget";
		}
		if(target==null)target=auxiliaryTarget.transform;
		else {
			auxiliaryTarget.transform.position=target.position;
			auxiliaryTarget.transform.rotation=target.rotation;
		}
	}
	
	public virtual void  OnDestroy (){
        if(auxiliaryTarget!=null) Destroy(auxiliaryTarget);
        // Frees the per-label material copy made in Awake.
        Destroy(text.material);
        Destroy(gameObject);
    }
	
	public virtual void  Main (){}
}
