/*
 * Shows a numbered bubble sprite above a target. Up picks a tile from a horizontal strip of hTiles
 * tiles, grows the sprite (and fades it in when alphaBlended), and holds it for waitTime. It then
 * starts Down, which shrinks and fades the sprite and destroys the object. LateUpdate keeps the
 * sprite above the target and facing the camera while any phase flag is set, and destroys it once
 * the target is gone. The goingUp, waiting and goingDown flags, together with abort, let a new Up
 * call stop a running Up or Down coroutine before taking over.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyBubble : MonoBehaviour {
	public float height=.8f;
	public float displacement=.1f;
	public bool cinematic=false;
	public float maxScale=1.5f;
	public float minScale=.5f;
	public bool alphaBlended=false;
	public float hTiles=12;
	public int currentTile=-1;
	public bool abort=false;
	public bool waiting;
	public bool goingUp;
	public bool goingDown;
	public Transform target;
	private Vector2 offset;
	
	public virtual void  LateUpdate (){
		
		if(target!=null && (goingUp || goingDown || waiting)){
			Vector3 difference=new Vector3 ();
			Vector3 up=new Vector3 ();
			up=target.position+target.transform.up*height;
			difference=Camera.mainCamera.transform.position-up;
			// Puts the sprite height units along the target's up axis, then displacement units
			// toward the camera.
			transform.position=up+difference.normalized*displacement;
			transform.LookAt(Camera.mainCamera.transform);
			// Non-cinematic bubbles are forced to yaw 180 with no roll; cinematic ones keep the
			// camera-facing yaw but lose pitch and roll.
			if(!cinematic){
				int YRotation=180;
                Quaternion thisRotation =transform.rotation;
                Vector3 eulerAngles = thisRotation.eulerAngles;
                eulerAngles.y = YRotation;
                thisRotation.eulerAngles = eulerAngles;
                transform.rotation = thisRotation;
				int ZRotation=0;
                Quaternion thisRotation2 =transform.rotation;
                Vector3 eulerAngles2 = thisRotation2.eulerAngles;
                eulerAngles2.z = ZRotation;
                thisRotation2.eulerAngles = eulerAngles2;
                transform.rotation = thisRotation2;
			}
			else{
				int XRotation=0;
                Quaternion thisRotation3 =transform.rotation;
                Vector3 eulerAngles3 = thisRotation3.eulerAngles;
                eulerAngles3.x = XRotation;
                thisRotation3.eulerAngles = eulerAngles3;
                transform.rotation = thisRotation3;
				int ZRotation2=0;
                Quaternion thisRotation4 =transform.rotation;
                Vector3 eulerAngles4 = thisRotation4.eulerAngles;
                eulerAngles4.z = ZRotation2;
                thisRotation4.eulerAngles = eulerAngles4;
                transform.rotation = thisRotation4;
			}
		}
		if(target==null)Destroy(gameObject);
	}
	
	public virtual IEnumerator  Up ( int number ,  float speed ,  float waitTime  ){
		float aVel=0;
		float scaleVel=0;
		float tempAVel=0;
		float temScaleVel=0;
		// An idle bubble is marked as rising, which also sends it through the abort step below.
		if(!goingUp && !waiting && !goingDown)goingUp=true;
		if(goingUp){
			// Raising abort for one frame lets a still-running Up or Down loop see it and exit,
			// clearing its own flag. This call then restores the flag it needs.
			abort=true;
			yield return null;
			abort=false;
			aVel=tempAVel;
			scaleVel=temScaleVel;
			goingUp=true;
		}
		if(waiting){
			abort=true;
			yield return null;
			abort=false;
			waiting=true;
		}
		// A bubble that was shrinking restarts its rise from its current scale and alpha.
		if(goingDown){
			abort=true;
			yield return null;
			abort=false;
			waiting=false;
			goingUp=true;
		}
		
		currentTile=number;
		// The texture offset selects tile number from the strip: with hTiles 12 and number 3,
		// offset.x is 2/12, about 0.167, while number 1 gives 0.
		offset.x=1/hTiles*(number-1);
		renderer.material.SetTextureOffset ("_MainTex", offset);
		if(alphaBlended) while(goingUp){
			var scale=Mathf.SmoothDamp(transform.localScale.x,maxScale,ref scaleVel,speed);
			var tempScale=transform.localScale;
			tempScale.x=scale;
			transform.localScale=tempScale;
			// Y is copied from x so the sprite scales uniformly in its plane.
			tempScale.y=transform.localScale.x;transform.localScale=tempScale;
			if(alphaBlended){
				var alpha=Mathf.SmoothDamp(renderer.material.color.a,1,ref aVel,speed);
				var tempColor=renderer.material.color;
				tempColor.a=alpha;
				renderer.material.color=tempColor;
			}
			if(renderer.material.color.a>=.99f){
				goingUp=false;
				waiting=true;
			}
			if(abort){
				 tempAVel=aVel;
				 temScaleVel=scaleVel;
				 goingUp=false;
				yield break;
			}
			yield return null;
		}
		else	 while(goingUp){
			var scale=Mathf.SmoothDamp(transform.localScale.x,maxScale,ref scaleVel,speed);
			var tempScale=transform.localScale;
			tempScale.x=scale;
			transform.localScale=tempScale;			
			tempScale.y=transform.localScale.x;transform.localScale=tempScale;
			// Without alpha blending, the rise ends at 95% of maxScale (1.425 for the default
			// 1.5), since SmoothDamp only approaches its target.
			if(transform.localScale.x>=maxScale*.95f){
				goingUp=false;
				waiting=true;
			}	
			if(abort){
				 			 tempAVel=aVel;
				 			 temScaleVel=scaleVel;
				 			 goingUp=false;
			yield break;
			}
			yield return null;				
		}		
		
		var endTime=Time.time;
		while(waiting){
			if(Time.time>endTime+waitTime){
				waiting=false;
				StartCoroutine(Down(speed/2));
			}
			if(abort)	{
				waiting=false;
			yield break;
			}
			yield return null;
		}
		
	}
	
	public virtual IEnumerator  Down ( float speed  ){
		float aVel=0;
		float scaleVel=0;
		// Clearing goingUp or waiting and then waiting a frame ends the loop in a running Up
		// before this one starts shrinking.
		if(goingUp){goingUp=false;yield return null;}
		if(waiting){waiting=false;yield return null;}
		goingDown=true;
		if(alphaBlended)while(goingDown){
			var scale=Mathf.SmoothDamp(transform.localScale.x,minScale,ref scaleVel,speed);
			var tempScale=transform.localScale;
			tempScale.x=scale;
			transform.localScale=tempScale;
			tempScale.y=transform.localScale.x;transform.localScale=tempScale;
			var alpha=Mathf.SmoothDamp(renderer.material.color.a,0,ref aVel,speed);
			var tempColor=renderer.material.color;
			tempColor.a=alpha;
			renderer.material.color=tempColor;
			if(renderer.material.color.a<=.01f){
				goingDown=false;
				Destroy(gameObject);
			}	
			if(abort)	{
				goingDown=false;
			yield break;
			}
			yield return null;
		}
		else while(goingDown){
			var scale=Mathf.SmoothDamp(transform.localScale.x,minScale,ref scaleVel,speed);
			var tempScale=transform.localScale;
			tempScale.x=scale;
			transform.localScale=tempScale;			
			tempScale.y=transform.localScale.x;transform.localScale=tempScale;
			// Shrinking ends at 105% of minScale, 0.525 for the default 0.5.
			if(transform.localScale.x<=minScale*1.05f){
				goingDown=false;
				Destroy(gameObject);
			}	
			if(abort)	{
				goingDown=false;
			yield break;
			}
			yield return null;					
		}
	}
	
	public virtual void  Main (){}
}
