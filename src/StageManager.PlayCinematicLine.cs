/*
 * Runs the scripted actions of the cutscenes line by line, as a Unity coroutine that picks its
 * branch by `stage`, then `currentCinematic`, then the dialogue index passed in. Most branches
 * fire at once within a single frame. They swap each character between the Talk and IdleLight
 * clips, start rotation or move coroutines on that character's actions component, and raise speech
 * bubbles. A few branches hide the dialogue GUI and then run a timed sequence with
 * `WaitForSeconds`: a UFO or plane is placed, an explosion is spawned, and models are destroyed
 * and replaced. The dialogue is shown again only when that sequence ends. Each branch is guarded
 * by `lastDialogueLine`, which is written only at the very end, after every wait in the chosen
 * branch has passed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class StageManager : MonoBehaviour
{	
	/// <summary>
	/// Each branch checks exact values of `stage`, `currentCinematic` and `currentLine`, so a
	/// combination with no branch does nothing visible. It still reaches the end and records
	/// `currentLine` in `lastDialogueLine`. Because this is an IEnumerator, it only advances when
	/// started with `StartCoroutine`.
	/// </summary>
	IEnumerator PlayCinematicLine(int currentLine)
	{
		
		if (stage == 1) 
		{
			
			if (currentCinematic == 0) 
			{
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					// Talk on one character paired with IdleLight on the other is the pattern used
					// throughout to show who is speaking.
					katyCinematicsInstance.animation.CrossFade("Talk");
					// No bubble raised anywhere in stage 1 gets its `EnemyBubble.cinematic` flag
					// set, unlike most bubbles in stages 2 and 3.
					katyActions.EnemyBubbleUp(1,0.1f,1);
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if(currentLine == 4 && lastDialogueLine != currentLine)
				{
					// The plane is placed at a start pose first, and only then is the `MovePlane`
					// coroutine started on `avionProfesorActions` toward the second position and
					// rotation. The last argument is 0.25.
					SetAvionProfesorCinematics(new Vector3(-5.5f, 2.5f, 0.5f), new Vector3(35.0f,120f,0));
					avionProfesorActions.StartCoroutine(avionProfesorActions.MovePlane(new Vector3(-4.0f, 0.05f, -0.9f), new Vector3(0.0f, 120.0f, 0.0f), 0.25f));
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.EnemyBubbleUp(2, 0.05f, 1);
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(128,0.1f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation(-31,0.1f));
				}
				if(currentLine == 5 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
				}
				
				if(currentLine == 6 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(-128,0.1f));
				}
				
				if(currentLine == 7 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(3, 0.1f, 0.5f);
				}
				
				if(currentLine == 8 && lastDialogueLine != currentLine)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(128,0.1f));
				}
			}
			
			
			if (currentCinematic == 1) 
			{
				if(currentLine == 0 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(128,0.1f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation(-52,0.1f));
				}
				
				if(currentLine == 4 && lastDialogueLine != currentLine )
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					
					GUIManager.Instance.HideDialogue();
					
					SetUfoCinematics(new Vector3(6, 3.0f, 1.3f), new Vector3(0,0,30));
					// This delays everything below by one frame after the UFO has been placed.
					yield return null;
					katyCinematicsInstance.animation.CrossFade("RunLight", 0.15f);
					katyActions.StartCoroutine(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position + katyCinematicsInstance.transform.forward * 2, 0.5f));
					duncanCinematicsInstance.animation.CrossFade("RunLight", 0.15f);
					duncanActions.StartCoroutine(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position + duncanCinematicsInstance.transform.forward * 3, 0.5f));
					
					// The `MoveCamera` coroutine is started on the camera's own `CinematicActions`
					// component, so it runs on the camera object.
					cinematicCamera.GetComponent<CinematicActions>().StartCoroutine(cinematicCamera.GetComponent<CinematicActions>().MoveCamera(new Vector3(0, 0.3f, - 2.2f), new Vector3(350.0f,0,0), 0.5f));
					
					yield return new WaitForSeconds(0.75f);
					
					ufoActions.StartCoroutine(ufoActions.MoveUfoTo(new Vector3(0,0,1), 9, 9, 5));
					
					yield return new WaitForSeconds(0.5f);
					// Every explosion in this method is spawned with identity rotation. Only its x
					// Euler angle is then set, and y and z stay 0.
					explosionInstance = Instantiate(explosionPrefab,Vector3.zero , Quaternion.identity) as GameObject;
					int xRotation = -90;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = xRotation;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					
					yield return new WaitForSeconds(0.5f);
				
					// The UFO is destroyed 0.5 seconds after the explosion is spawned, and the
					// boss takes its place in the same step.
					Destroy(ufoCinematicsInstance);
					
					SetBossCinematics(new Vector3(0f, 0f, 1.0f), new Vector3(0, 180, 0));
				
					
					yield return new WaitForSeconds(5.0f);
					// A second camera move starts only after the 5-second wait, framing the boss
					// just before the dialogue returns.
					cinematicCamera.GetComponent<CinematicActions>().StartCoroutine(cinematicCamera.GetComponent<CinematicActions>().MoveCamera(new Vector3(0, 0.25f, - 1.5f), new Vector3(358.0f,0,0), 0.5f));
					
					GUIManager.Instance.ShowDialogue();
				}
			}
		}
		
		// Stage 2 and later turn characters with `ApplyStaticRotation2`, where stage 1 uses
		// `ApplyStaticRotation`.
		if (stage == 2) 
		{
			if (currentCinematic == 0) 
			{
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(243,0.1f));
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{
					SetAvionProfesorCinematics(new Vector3(-7.0f, -1f, -9.7f), new Vector3(35.0f,140,0));
					avionProfesorActions.StartCoroutine(avionProfesorActions.MovePlane(new Vector3(-1.16f, -1.9f, -10.50f), new Vector3(0.0f, 150.0f, 0.0f), 1f));
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(-151,0.1f));
				}
				
				if(currentLine == 4 && lastDialogueLine != currentLine)
				{
					duncanActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(55,0.1f));
				}
				
				if(currentLine == 5 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 6 && lastDialogueLine != currentLine)
				{
					// Both `CrossFade` calls run in the same frame. With the default play mode,
					// the second call fades out the first, so Duncan ends up in IdleLight.
					duncanCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(230,0.1f));
				}
			}
			
			if (currentCinematic == 1) 
			{
				if(currentLine == 0 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine )
				{
					GUIManager.Instance.HideDialogue();
					
					SetUfoCinematics(new Vector3(2.6f, 6.0f, -10.0f), new Vector3(45,0,0));
					ufoActions.StartCoroutine(ufoActions.MoveUfoTo(new Vector3(0,0, -3.85f), 9, 9, 5));
					
					yield return new WaitForSeconds(0.5f);
					
					explosionInstance = Instantiate(explosionPrefab,new Vector3(0,0, -3.85f) , Quaternion.identity) as GameObject;
					// The same copy-edit-assign steps as in stage 1 give Euler(275, 0, 0) from the
					// identity rotation.
					int xRotation = 275;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = xRotation;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(106,0.1f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(108,0.1f));
										
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					duncanActions.EnemyBubbleUp(2,0.1f, 1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					
					
					
					yield return new WaitForSeconds(0.5f);
				
					Destroy(ufoCinematicsInstance);
					
					SetBossCinematics(new Vector3(0.5f, 0f, -3.85f), new Vector3(0, 279, 0));
					
					// The camera move runs with 0.75 as its duration argument. The 1-second wait
					// that follows covers it before the dialogue returns.
					cinematicCamera.GetComponent<CinematicActions>().StartCoroutine(cinematicCamera.GetComponent<CinematicActions>().MoveCamera(new Vector3(-6.1f, 0.81f, -3.1f), new Vector3(17.69f, 69.92f,0), 0.75f));
					
					yield return new WaitForSeconds(1f);
					GUIManager.Instance.ShowDialogue();
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{	
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					// This is the only bubble raised on this line, and it is flagged as cinematic
					// straight after.
					duncanActions.EnemyBubbleUp(3,0.1f, 1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
			}
			
			// Katy alternates between the angles 145 and 211. The line after each rotation clears
			// her `rotating` flag.
			if (currentCinematic == 2) 
			{
				if(currentLine == 0 && lastDialogueLine != currentLine)
				{		
					// This cinematic uses 0.2 as the rotation argument, where the earlier stage 2
					// rotations use 0.1.
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(145,0.2f));
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(211,0.2f));
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					// This bubble gets its `cinematic` flag set, as every bubble in this cinematic
					// does.
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
				
				if(currentLine == 4 && lastDialogueLine != currentLine)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(145,0.2f));
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 5 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(3, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
				
				if(currentLine == 6 && lastDialogueLine != currentLine)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(211,0.2f));
				}
				
				if(currentLine == 7 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
			}
		}
		
		// Stage 3 has three cinematics. Cinematic 2 brings in King Moonstar and replaces the boss
		// model with it.
		if (stage == 3) 
		{			
			if (currentCinematic == 0) 
			{
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(130,0.2f));
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(224,0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(246,0.2f));
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 4 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("Talk");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(180,0.2f));
				}
				
				if(currentLine == 5 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(180,0.2f));
				}
			}
			
			if (currentCinematic == 1) 
			{
				if(currentLine == 0 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{
					// The dialogue is hidden for 0.5 + 0.5 + 1 = 2 seconds in total.
					GUIManager.Instance.HideDialogue();
					
					SetUfoCinematics(new Vector3(-2.0f, 3.0f, - 5.8f), new Vector3(30,0,0));
					ufoActions.StartCoroutine(ufoActions.MoveUfoTo(new Vector3(0,0, 0.0f), 9, 9, 5));
					
					yield return new WaitForSeconds(0.5f);
					
					explosionInstance = Instantiate(explosionPrefab,new Vector3(0,0,0) , Quaternion.identity) as GameObject;
					// From identity, the same edit gives Euler(145, 0, 0).
					int xRotation = 145;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = xRotation;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(347,0.3f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(333,0.1f));
					
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					
					yield return new WaitForSeconds(0.5f);
				
					Destroy(ufoCinematicsInstance);
					
					SetBossCinematics(new Vector3(0f, 0f, 0f), new Vector3(0, 155, 0));
					// The camera move runs with 1.2 as its duration argument, and the next wait is
					// only 1 second.
					cinematicCamera.GetComponent<CinematicActions>().StartCoroutine(cinematicCamera.GetComponent<CinematicActions>().MoveCamera(new Vector3(1.12f, 0.37f, -2.4f), new Vector3(-2.0f,-25.3f, 0), 1.2f));
					
					yield return new WaitForSeconds(1f);
					GUIManager.Instance.ShowDialogue();
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 4 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
				}
			}
			
			if (currentCinematic == 2) 
			{
				if(currentLine == 0 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					
					GUIManager.Instance.HideDialogue();
					
					explosionInstance = Instantiate(explosionPrefab,new Vector3(8, -2, -10) , Quaternion.identity) as GameObject;
					int xRotation = 130;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = xRotation;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					
					katyActions.EnemyBubbleUp(2,0.1f,1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					duncanActions.EnemyBubbleUp(2,0.1f,1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					
					duncanActions.StartCoroutine(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position - duncanCinematicsInstance.transform.forward * 0.5f, 0.1f));
					katyActions.StartCoroutine(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position - katyCinematicsInstance.transform.forward * 0.5f, 0.1f));
					
					yield return new WaitForSeconds(0.5f);
				
					Destroy(bossCinematicsInstance);

					SetKingMoonstarCinematics(new Vector3(8, -2, -10), new Vector3(0, 130, 0));
					
					yield return new WaitForSeconds(6.0f);
					katyCinematicsInstance.animation.Play("RunLight");
					duncanCinematicsInstance.animation.Play("RunLight");
					duncanActions.StartCoroutine(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position + duncanCinematicsInstance.transform.forward * 0.5f, 0.3f));
					katyActions.StartCoroutine(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position + katyCinematicsInstance.transform.forward * 0.5f, 0.3f));
					yield return new WaitForSeconds(0.6f);
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					
					katyCinematicsInstance.animation.CrossFade("Talk");
					GUIManager.Instance.ShowDialogue();
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				{
					// No `EnemyBubbleUp` is called for King Moonstar on this line. The `cinematic`
					// flag goes on whichever bubble `kingMoonstarActions.enemyBubbleInstance`
					// already references.
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					
					((EnemyBubble)kingMoonstarActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
				
				if(currentLine == 4 && lastDialogueLine != currentLine)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(355,0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(355,0.3f));
				}
				
				if(currentLine == 5 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(324,0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(305,0.3f));
					
					// The king's clips use lower-case names (walk, tpose), which differ from the
					// characters' Talk and IdleLight. These strings must match the clip names
					// exactly.
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
				}
				
				if(currentLine == 6 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 7 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
				}
				
				if(currentLine == 8 && lastDialogueLine != currentLine)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 9 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
				}
				
				if(currentLine == 10 && lastDialogueLine != currentLine)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(355,0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(355,0.3f));
				}
				
				if(currentLine == 11 && lastDialogueLine != currentLine)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(324,0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(305,0.3f));
				}
				
				if(currentLine == 12 && lastDialogueLine != currentLine)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(324,0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(305,0.3f));
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
				}
				
				if(currentLine == 13 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(355,0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(355,0.3f));
					
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 14 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					
					katyActions.rotating = false;
					duncanActions.rotating = false;
				}
				
				if(currentLine == 15 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 16 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
			}
		}
		// Stage 4 drives King Moonstar through `kingMoonstarActions` with the same rotation and
		// flag pattern used for Katy and Duncan.
		if (stage == 4) 
		{
			if(currentCinematic == 0)
			{
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanCinematicsInstance.animation.CrossFade("Talk");
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(133,0.3f));
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				
				{
					kingMoonstarActions.rotating = false;
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(87,0.2f));
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(64,0.3f));
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				
				{
					GUIManager.Instance.HideDialogue();
					kingMoonstarActions.rotating = false;
					duncanActions.rotating = false;
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					
					
					// Here the UFO is moved with `MovePlane2`, dropping from y = 3.0 to y = 1.2 at
					// x = 0.5, z = 5.
					SetUfoCinematics(new Vector3(0.5f, 3.0f, 5), new Vector3(0, 180,0));
					ufoActions.StartCoroutine(ufoActions.MovePlane2(new Vector3(0.5f, 1.2f, 5), new Vector3(0.0f, 180.0f, 0.0f), 0.5f));
					
					// A `CinematicActions` component is added to the camera. `GetComponent` on the
					// next line then returns a `CinematicActions` from the camera, and the
					// `MoveCamera` coroutine is hosted there.
					cinematicCamera.AddComponent(typeof(CinematicActions));
					cinematicCamera.GetComponent<CinematicActions>().StartCoroutine(cinematicCamera.GetComponent<CinematicActions>().MoveCamera(new Vector3(0.5f, 2.05f, -0.37f), new Vector3(26, 0,0), 1));
					
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(22, 0.2f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(327, 0.2f));
					avionProfesorActions.StartCoroutine(avionProfesorActions.ApplyStaticRotation2(301,0.2f));
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					// The dialogue is hidden for this single 1-second wait. Then the UFO's talk
					// clip starts as the dialogue returns.
					yield return new WaitForSeconds(1);
					
					GUIManager.Instance.ShowDialogue();
					ufoCinematicsInstance.animation.CrossFade("talk");
				}
											
				if(currentLine == 4 && lastDialogueLine != currentLine)
				
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					avionProfesorActions.rotating = false;
					
					ufoCinematicsInstance.animation.CrossFade("tpose");
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 5 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 6 && lastDialogueLine != currentLine)
				{
					ufoCinematicsInstance.animation.CrossFade("talk");
				}
				
				if(currentLine == 7 && lastDialogueLine != currentLine)
				{
					ufoCinematicsInstance.animation.CrossFade("tpose");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 8 && lastDialogueLine != currentLine)
				{
					ufoCinematicsInstance.animation.CrossFade("talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				
				
			}
			
			if(currentCinematic == 1)
			{
				if(currentLine == 0 &&  lastDialogueLine != currentLine)
				{
				}
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					// The king steps half a unit along his forward axis. The last argument is 0.3.
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.MoveCharacterTo(kingMoonstarCinematicsInstance.transform.position + kingMoonstarCinematicsInstance.transform.forward * 0.5f, 0.3f));
					
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(30,0.2f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(340,0.2f));
				}
				if(currentLine == 2 && lastDialogueLine != currentLine)
				
				{
					GUIManager.Instance.HideDialogue();
				
					katyActions.rotating = false;
					duncanActions.rotating = false;
					
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					// Every figure is turned to 360 with the same 0.2 argument.
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(360,0.2f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(360,0.2f));
					avionProfesorActions.StartCoroutine(avionProfesorActions.ApplyStaticRotation2(360, 0.2f));
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(360,0.2f));
					
					SetBossCinematics(new Vector3(0.5f, 0.085f, 10), new Vector3(0, 180, 0));
					// `Vector3.forward` is the world +z axis. The boss placed at z = 10 is
					// therefore sent to z = 7, whichever way the boss faces.
					bossActions.StartCoroutine(bossActions.MoveCharacterTo2(bossCinematicsInstance.transform.position - Vector3.forward * 3, 4));
					// Setting the idle clip's speed to 0.33 plays it at about a third of its
					// normal rate.
					bossCinematicsInstance.animation["idle"].speed = 0.33f;

				
					cinematicCamera.GetComponent<CinematicActions>().StartCoroutine(cinematicCamera.GetComponent<CinematicActions>().MoveCamera(new Vector3(0.5f, 1.4f, 2.3f), new Vector3(0.5f, 0,0), 4));
					
					// `GameObject.Find` looks only at active objects. If no active object is named
					// headDoor1, it returns null and `.transform` throws.
					Transform doorRight = GameObject.Find("headDoor1").transform;
					CinematicActions doorActions = (CinematicActions)GameObject.Find("headDoor1").GetComponent(typeof(CinematicActions));
					doorActions.StartCoroutine(doorActions.MoveCharacterTo(doorRight.position + doorRight.forward * 5, 4));
					
					Transform doorLeft = GameObject.Find("headDoor2").transform;
					doorActions = (CinematicActions)GameObject.Find("headDoor2").GetComponent(typeof(CinematicActions));
					doorActions.StartCoroutine(doorActions.MoveCharacterTo(doorLeft.position + doorLeft.forward * 5, 4));

					
					yield return new WaitForSeconds(4);
					
					GUIManager.Instance.ShowDialogue();
				}
			}
			
			if(currentCinematic == 2)
			{
				if(currentLine == 0 &&  lastDialogueLine != currentLine)
				{
					
				}
				if(currentLine == 1 && lastDialogueLine != currentLine)
				{
				}
				
				if(currentLine == 2 && lastDialogueLine != currentLine)
				
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
				
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(220,0.3f));					
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(120,0.4f));
				}
				
				if(currentLine == 3 && lastDialogueLine != currentLine)
				
				{
					GUIManager.Instance.HideDialogue();
				
					katyActions.rotating = false;
					duncanActions.rotating = false;
					
					Destroy(duncanCinematicsInstance);
					
					SetKingMoonstarCinematics(new Vector3(2.2f, 0f, 3f), new Vector3(0, 245, 0));
					SetCinematicCamera(new Vector3(-0.5f, 1.0f, 2.4f), new Vector3(24.6f, 43.5f, 0.0f), 60.0f);
				
					// A destroyed Unity object compares equal to null. The princess is therefore
					// created only when there is no live instance, and is kept otherwise.
					if(princessCinematicsInstance == null)
						SetPrincessCinematics(new Vector3(0.5f, 0.0f, 5.5f), new Vector3(0,180,0));
					princessActions.ChangeFace(1);
					princessCinematicsInstance.animation.CrossFade("goingOut");
					
					// The dialogue returns after 5 seconds. The king's turn to 315 only starts
					// after that wait.
					yield return new WaitForSeconds(5);
					
					GUIManager.Instance.ShowDialogue();
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(315,0.1f));
				}
				
				if(currentLine == 4 && lastDialogueLine != currentLine)
				{
					// `Destroy` takes effect at the end of the frame. The four models are cleared
					// here, and the `Set...Cinematics` calls below then lay out the group again at
					// new positions.
					Destroy(katyCinematicsInstance);
					Destroy(duncanCinematicsInstance);
					Destroy(avionProfesorCinematicsInstance);
					Destroy(princessCinematicsInstance);
					
					SetCinematicCamera(new Vector3(0.5f, 2.08f, -0.37f), new Vector3(33.0f, 0.0f, 0.0f), 50.0f);
					
					SetAvionProfesorCinematics(new Vector3(-1.0f, 0.0f, 3.8f), new Vector3(0, -247.0f, 0));
					SetKatyCinematics(new Vector3(-1.0f, 0.0f, 2.7f), new Vector3(0, 86.0f, 0));
					SetDuncanCinematics(new Vector3(-0.28f, 0.0f, 4.2f), new Vector3(0, -231.0f, 0));
					SetPrincessCinematics(new Vector3(1.5f, 0.0f, 4f), new Vector3(0, -150.0f, 0));
					// The princess's idle clip is started at once with `Play`, not blended.
					princessCinematicsInstance.animation.Play("idle");
					
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.MoveCharacterTo(kingMoonstarCinematicsInstance.transform.position + kingMoonstarCinematicsInstance.transform.forward * 0.5f, 0.3f));
					kingMoonstarCinematicsInstance.animation.Play("walk");
				}
				
				if(currentLine == 5 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(58,0.3f));
					princessCinematicsInstance.animation["talk"].speed = 0.5f;
					princessCinematicsInstance.animation.Play("talk");
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
				}
				
				if(currentLine == 6 && lastDialogueLine != currentLine)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					princessCinematicsInstance.animation.Play("idle");
					
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(260,0.4f));
				}
				
				if(currentLine == 7 && lastDialogueLine != currentLine)
				{
					kingMoonstarActions.rotating = false;
					
					princessActions.StartCoroutine(princessActions.ApplyStaticRotation2(250,0.4f));
					princessCinematicsInstance.animation.Play("talk");
					
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					
				}
				
				if(currentLine == 8 && lastDialogueLine != currentLine)
				{
					// The princess goes back to idle as Duncan starts talking.
					princessCinematicsInstance.animation.Play("idle");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				
				if(currentLine == 9 && lastDialogueLine != currentLine)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				
				if(currentLine == 10 && lastDialogueLine != currentLine)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				
				
			}
		}
		
		// This is written only after every wait in the chosen branch has passed. Until then,
		// `lastDialogueLine` still holds the previous line.
		lastDialogueLine = currentLine;
		// The coroutine ends one frame after the final update of `lastDialogueLine`.
		yield return null;
	}
}
