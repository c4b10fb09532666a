/*
 * Stages the acting for each cutscene. For each dialogue line number passed in,
 * CheckCinematicAction finds the block for the current stage and currentCinematic, then starts
 * animation crossfades, speech bubbles, turns and moves on the cutscene actors. Each block is
 * guarded by lastDialogueLine, which is written once the coroutine finishes, so passing the same
 * line again starts nothing new. Most blocks act at once. A few hide the dialogue box, run a timed
 * sequence of UFO flights, explosions and actor swaps, and then show the dialogue again. The actor
 * instances, their action components and the camera are StageManager fields shared by every call.
 */
using UnityEngine;
using System.Collections;

public partial class StageManager : MonoBehaviour
{
	public virtual IEnumerator CheckCinematicAction(int line)
	{
		// Stage blocks are plain ifs tested in order. Within one cinematic the line tests exclude
		// each other, because line is a parameter that never changes inside the method.
		if (stage == 1)
		{
			if (currentCinematic == 0)
			{
				// Pairing each line test with the lastDialogueLine check means a line passed twice
				// in a row acts once.
				if (line == 1 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					katyActions.EnemyBubbleUp(1, 0.1f, 1);
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 2 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 3 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 4 && lastDialogueLine != line)
				{
					// The plane is placed at (-5.5, 2.5, 0.5) and MovePlane is given (-4, 0.05,
					// -0.9) as its target, with 0.25 as the duration argument. Both characters get
					// a bubble and a turn in the same step.
					SetAvionProfesorCinematics(new Vector3(-5.5f, 2.5f, 0.5f), new Vector3(35, 120, 0));
					avionProfesorActions.StartCoroutine(avionProfesorActions.MovePlane(new Vector3(-4f, 0.05f, -0.9f), new Vector3(0, 120, 0), 0.25f));
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					// Both turns run as coroutines on the actors' own components, so they continue
					// alongside the dialogue while later lines are shown.
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(128, 0.1f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation(-31, 0.1f));
				}
				if (line == 5 && lastDialogueLine != line)
				{
					// Clears Katy's rotating flag, which pairs with the turn started in the line
					// == 4 block. No new motion starts here.
					katyActions.rotating = false;
				}
				if (line == 6 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					// Katy gets a turn of the same size with the opposite sign, and the line == 8
					// block gives her 128 again.
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(-128, 0.1f));
				}
				if (line == 7 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(3, 0.1f, 0.5f);
				}
				if (line == 8 && lastDialogueLine != line)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(128, 0.1f));
				}
			}
			if (currentCinematic == 1)
			{
				if (line == 0 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 1 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 2 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 3 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation(128, 0.1f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation(-52, 0.1f));
				}
				// Scripted sequence. The dialogue box is hidden first, and the waits below add up
				// to one frame plus 6.75 (0.75 + 0.5 + 0.5 + 5) before it is shown again.
				if (line == 4 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					GUIManager.Instance.HideDialogue();
					SetUfoCinematics(new Vector3(6, 3, 1.3f), new Vector3(0, 0, 30));
					// Waits one frame after hiding the dialogue and placing the UFO, before the
					// runs begin.
					yield return null;
					katyCinematicsInstance.animation.CrossFade("RunLight", 0.15f);
					// The run target is read from the actor's position and facing at this moment.
					// For example, Katy at (1, 0, 0) facing +Z gets (1, 0, 2). Duncan goes 3 units
					// instead of 2, and both use 0.5 as the duration argument.
					katyActions.StartCoroutine(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position + (katyCinematicsInstance.transform.forward * 2), 0.5f));
					duncanCinematicsInstance.animation.CrossFade("RunLight", 0.15f);
					duncanActions.StartCoroutine(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position + (duncanCinematicsInstance.transform.forward * 3), 0.5f));
					((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0, 0.3f, -2.2f), new Vector3(350, 0, 0), 0.5f));
					// The runs and the camera move are coroutines started without waiting on them,
					// so this wait only delays the UFO flight.
					yield return new WaitForSeconds(0.75f);
					// The UFO is sent toward (0, 0, 1), the same point where the boss is placed
					// later in this sequence.
					ufoActions.StartCoroutine(ufoActions.MoveUfoTo(new Vector3(0, 0, 1), 9, 9, 5));
					yield return new WaitForSeconds(0.5f);
					// The explosion is spawned at the world origin, 0.5 after the UFO starts.
					explosionInstance = (GameObject)Instantiate(explosionPrefab, Vector3.zero, Quaternion.identity);
					// Only the X Euler angle is replaced. The rotation is a struct copy, so the
					// edited value has to be assigned back to the transform to take effect, and Y
					// and Z keep their current values. Unity normalises the angle, so a stored -90
					// reads back as 270.
					int rotationX = -90;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = rotationX;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					yield return new WaitForSeconds(0.5f);
					// The UFO object is removed, and in the same step the boss is placed at (0, 0,
					// 1) with 180 on Y.
					Destroy(ufoCinematicsInstance);
					SetBossCinematics(new Vector3(0, 0, 1), new Vector3(0, 180, 0));
					// A five-second hold, after which the camera closes in and the dialogue
					// returns.
					yield return new WaitForSeconds(5);
					((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0, 0.25f, -1.5f), new Vector3(358, 0, 0), 0.5f));
					GUIManager.Instance.ShowDialogue();
				}
			}
		}

		// Every turn in stage 2 uses ApplyStaticRotation2 instead of ApplyStaticRotation.
		if (stage == 2)
		{
			if (currentCinematic == 0)
			{
				if (line == 1 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(243, 0.1f));
				}
				if (line == 2 && lastDialogueLine != line)
				{
					// Katy's flag is cleared in the block after the one that started her turn;
					// Duncan follows the same pattern in the line == 3 and line == 4 blocks.
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 3 && lastDialogueLine != line)
				{
					// The plane is placed at (-7, -1, -9.7) and MovePlane is given (-1.16, -1.9,
					// -10.5) as its target, with 1 as the duration argument.
					SetAvionProfesorCinematics(new Vector3(-7f, -1f, -9.7f), new Vector3(35, 140, 0));
					avionProfesorActions.StartCoroutine(avionProfesorActions.MovePlane(new Vector3(-1.16f, -1.9f, -10.5f), new Vector3(0, 150, 0), 1));
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(-151, 0.1f));
				}
				if (line == 4 && lastDialogueLine != line)
				{
					duncanActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(55, 0.1f));
				}
				if (line == 5 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 6 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(230, 0.1f));
				}
			}

			// In this cinematic, each raised bubble has its EnemyBubble flagged as cinematic right
			// after it is raised.
			if (currentCinematic == 1)
			{

				if (line == 0 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 1 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				// Scripted sequence, 2 of waiting in total (0.5 + 0.5 + 1). The UFO flies from
				// (2.6, 6, -10) to (0, 0, -3.85) and explodes there, then the boss takes its place
				// while the camera swings round.
				if (line == 2 && lastDialogueLine != line)
				{
					GUIManager.Instance.HideDialogue();
					SetUfoCinematics(new Vector3(2.6f, 6, -10), new Vector3(45, 0, 0));
					ufoActions.StartCoroutine(ufoActions.MoveUfoTo(new Vector3(0, 0, -3.85f), 9, 9, 5));
					yield return new WaitForSeconds(0.5f);
					// The explosion is placed at the UFO's target point, 0.5 after the flight
					// begins.
					explosionInstance = (GameObject)Instantiate(explosionPrefab, new Vector3(0, 0, -3.85f), Quaternion.identity);
					// Uses the same copy-edit-assign of the Euler angles as stage 1, here with X =
					// 275.
					int rotationX = 275;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = rotationX;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(106, 0.1f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(108, 0.1f));
					// The cinematic flag is set on whatever enemyBubbleInstance refers to right
					// after EnemyBubbleUp, so that field must point to a live object by then. A
					// null reference here throws and ends the coroutine before the dialogue is
					// shown again.
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					yield return new WaitForSeconds(0.5f);
					Destroy(ufoCinematicsInstance);
					// The boss stands at (0.5, 0, -3.85), half a unit along X from the blast
					// point, facing 279 on Y.
					SetBossCinematics(new Vector3(0.5f, 0, -3.85f), new Vector3(0, 279, 0));
					((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(-6.1f, 0.81f, -3.1f), new Vector3(17.69f, 69.92f, 0), 0.75f));
					yield return new WaitForSeconds(1);
					GUIManager.Instance.ShowDialogue();
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 3 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.EnemyBubbleUp(3, 0.1f, 1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
			}

			// Katy alternates between turns of 145 and 211. Her rotating flag is cleared in the
			// block after each turn starts, and in the line == 1 block just before the next turn
			// starts.
			if (currentCinematic == 2)
			{
				if (line == 0 && lastDialogueLine != line)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(145, 0.2f));
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 1 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(211, 0.2f));
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 2 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 3 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
				if (line == 4 && lastDialogueLine != line)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(145, 0.2f));
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 5 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.EnemyBubbleUp(3, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
				if (line == 6 && lastDialogueLine != line)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(211, 0.2f));
				}
				if (line == 7 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
			}
		}

		// Stage 3 follows the same Talk/IdleLight speaker pattern, with ApplyStaticRotation2 turns
		// given 0.2 as their second argument.
		if (stage == 3)
		{
			if (currentCinematic == 0)
			{
				if (line == 1 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(130, 0.2f));
				}
				if (line == 2 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(224, 0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(246, 0.2f));
					duncanCinematicsInstance.animation.CrossFade("IdleLight");

				}
				if (line == 3 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 4 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("Talk");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(180, 0.2f));
				}
				if (line == 5 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(180, 0.2f));
				}
			}

			if (currentCinematic == 1)
			{
				if (line == 0 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 1 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 2 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				// Scripted sequence, 2 of waiting in total (0.5 + 0.5 + 1). The UFO flies from
				// (-2, 3, -5.8) to the origin and explodes there, and the boss replaces it at the
				// origin facing 155 on Y.
				if (line == 3 && lastDialogueLine != line)
				{
					GUIManager.Instance.HideDialogue();
					SetUfoCinematics(new Vector3(-2, 3, -5.8f), new Vector3(30, 0, 0));
					ufoActions.StartCoroutine(ufoActions.MoveUfoTo(new Vector3(0, 0, 0), 9, 9, 5));
					yield return new WaitForSeconds(0.5f);
					explosionInstance = (GameObject)Instantiate(explosionPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					// X is set to 145 using the same copy-and-assign pattern.
					int rotationX = 145;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = rotationX;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					// Duncan's turn gets 0.3 and Katy's gets 0.1. Only Katy gets a bubble, and it
					// is flagged as cinematic.
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(347, 0.3f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(333, 0.1f));
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					yield return new WaitForSeconds(0.5f);
					Destroy(ufoCinematicsInstance);
					SetBossCinematics(new Vector3(0, 0, 0), new Vector3(0, 155, 0));
					((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(1.12f, 0.37f, -2.4f), new Vector3(-2, -25.3f, 0), 1.2f));
					yield return new WaitForSeconds(1);
					GUIManager.Instance.ShowDialogue();
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				// Clears both rotating flags for the turns started during the sequence.
				if (line == 4 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
				}
			}

			if (currentCinematic == 2)
			{
				if (line == 0 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				// The longest hidden sequence, 7.1 of waiting (0.5 + 6 + 0.6). Both characters
				// step back from an explosion at (8, -2, -10), the boss is removed, King Moonstar
				// appears at the blast point, and after the hold both characters step forward
				// again.
				if (line == 1 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					GUIManager.Instance.HideDialogue();
					explosionInstance = (GameObject)Instantiate(explosionPrefab, new Vector3(8, -2, -10), Quaternion.identity);
					int rotationX = 130;
					Quaternion rotation = explosionInstance.transform.rotation;
					Vector3 angles = rotation.eulerAngles;
					angles.x = rotationX;
					rotation.eulerAngles = angles;
					explosionInstance.transform.rotation = rotation;
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)katyActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					// The back-steps subtract the facing vector, so an actor at (0, 0, 0) facing
					// +Z aims for (0, 0, -0.5). The later forward steps add it back, which returns
					// them near their start if their facing has not changed.
					duncanActions.StartCoroutine(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position - (duncanCinematicsInstance.transform.forward * 0.5f), 0.1f));
					katyActions.StartCoroutine(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position - (katyCinematicsInstance.transform.forward * 0.5f), 0.1f));
					yield return new WaitForSeconds(0.5f);
					Destroy(bossCinematicsInstance);
					SetKingMoonstarCinematics(new Vector3(8, -2, -10), new Vector3(0, 130, 0));
					yield return new WaitForSeconds(6);
					// Play switches straight to RunLight, where CrossFade would blend into it.
					katyCinematicsInstance.animation.Play("RunLight");
					duncanCinematicsInstance.animation.Play("RunLight");
					duncanActions.StartCoroutine(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position + (duncanCinematicsInstance.transform.forward * 0.5f), 0.3f));
					katyActions.StartCoroutine(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position + (katyCinematicsInstance.transform.forward * 0.5f), 0.3f));
					yield return new WaitForSeconds(0.6f);
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("Talk");
					GUIManager.Instance.ShowDialogue();
				}
				if (line == 2 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 3 && lastDialogueLine != line)
				{
					// King Moonstar's bubble is flagged without raising a new one here, so
					// kingMoonstarActions.enemyBubbleInstance must already be set, or the call
					// throws.
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					((EnemyBubble)kingMoonstarActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
				}
				// From here King Moonstar alternates between walk and tpose, while Katy and Duncan
				// turn between 355 and 324 for Katy or 305 for Duncan.
				if (line == 4 && lastDialogueLine != line)
				{
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(355, 0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(355, 0.3f));
				}
				if (line == 5 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(324, 0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(305, 0.3f));
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
				}
				// Clears the flags set by the turns started in the line == 5 block.
				if (line == 6 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 7 && lastDialogueLine != line)

				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
				}
				if (line == 8 && lastDialogueLine != line)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					((EnemyBubble)duncanActions.enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).cinematic = true;
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 9 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
				}
				if (line == 10 && lastDialogueLine != line)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(355, 0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(355, 0.3f));
				}
				if (line == 11 && lastDialogueLine != line)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(324, 0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(305, 0.3f));
				}
				// The 324 and 305 turns are started again right after the flags are cleared,
				// repeating the targets of the line == 11 block.
				if (line == 12 && lastDialogueLine != line)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(324, 0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(305, 0.3f));
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
				}
				if (line == 13 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(355, 0.2f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(355, 0.3f));
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 14 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
					katyActions.rotating = false;
					duncanActions.rotating = false;
				}
				if (line == 15 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 16 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
			}
		}

		// In stage 4, King Moonstar, the UFO and the plane also receive turns through their own
		// actions components.
		if (stage == 4)
		{
			if (currentCinematic == 0)
			{
				if (line == 1 && lastDialogueLine != line)
				{
					// King Moonstar turns through his own actions component. The next block clears
					// his rotating flag before giving him a new turn of 64.
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanCinematicsInstance.animation.CrossFade("Talk");
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(133, 0.3f));
				}
				if (line == 2 && lastDialogueLine != line)
				{
					kingMoonstarActions.rotating = false;
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(87, 0.2f));
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(64, 0.3f));
				}
				// The UFO is placed at (0.5, 3, 5) and MovePlane2 is given (0.5, 1.2, 5) as its
				// target. The dialogue returns after a wait of 1.
				if (line == 3 && lastDialogueLine != line)
				{
					GUIManager.Instance.HideDialogue();
					kingMoonstarActions.rotating = false;
					duncanActions.rotating = false;
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
					SetUfoCinematics(new Vector3(0.5f, 3, 5), new Vector3(0, 180, 0));
					ufoActions.StartCoroutine(ufoActions.MovePlane2(new Vector3(0.5f, 1.2f, 5), new Vector3(0, 180, 0), 0.5f));
					// A CinematicActions component is added to the camera before it is fetched and
					// driven. Earlier stages fetch it without adding one, so they depend on it
					// being present already.
					cinematicCamera.AddComponent(typeof(CinematicActions));
					((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0.5f, 2.05f, -0.37f), new Vector3(26, 0, 0), 1));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(22, 0.2f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(327, 0.2f));
					// The plane also gets a turn, and its rotating flag is cleared in the next
					// block along with the others.
					avionProfesorActions.StartCoroutine(avionProfesorActions.ApplyStaticRotation2(301, 0.2f));
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					yield return new WaitForSeconds(1);
					GUIManager.Instance.ShowDialogue();
					// From here the UFO's talk and tpose clips mark the lines it speaks,
					// alternating with Katy's and Duncan's Talk.
					ufoCinematicsInstance.animation.CrossFade("talk");
				}
				if (line == 4 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					avionProfesorActions.rotating = false;
					ufoCinematicsInstance.animation.CrossFade("tpose");
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 5 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 6 && lastDialogueLine != line)
				{
					ufoCinematicsInstance.animation.CrossFade("talk");
				}
				if (line == 7 && lastDialogueLine != line)
				{
					ufoCinematicsInstance.animation.CrossFade("tpose");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 8 && lastDialogueLine != line)
				{
					ufoCinematicsInstance.animation.CrossFade("talk");
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
			}

			if (currentCinematic == 1)
			{
				if (line == 0 && lastDialogueLine != line)
				{

				}
				if (line == 1 && lastDialogueLine != line)
				{
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					// King Moonstar steps 0.5 along his own facing, with 0.3 as the duration
					// argument.
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.MoveCharacterTo(kingMoonstarCinematicsInstance.transform.position + (kingMoonstarCinematicsInstance.transform.forward * 0.5f), 0.3f));
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(30, 0.2f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(340, 0.2f));
				}
				// A four-second reveal. All four actors get a turn of 360, the boss is placed at
				// (0.5, 0.085, 10) and moved 3 toward world -Z, aiming for (0.5, 0.085, 7), and
				// the camera and both door objects use 4 as their duration, the same as the wait.
				if (line == 2 && lastDialogueLine != line)
				{
					GUIManager.Instance.HideDialogue();
					katyActions.rotating = false;
					duncanActions.rotating = false;
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					duncanActions.EnemyBubbleUp(2, 0.1f, 1);
					katyActions.EnemyBubbleUp(2, 0.1f, 1);
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(360, 0.2f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(360, 0.2f));
					avionProfesorActions.StartCoroutine(avionProfesorActions.ApplyStaticRotation2(360, 0.2f));
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(360, 0.2f));
					SetBossCinematics(new Vector3(0.5f, 0.085f, 10), new Vector3(0, 180, 0));
					bossActions.StartCoroutine(bossActions.MoveCharacterTo2(bossCinematicsInstance.transform.position - (Vector3.forward * 3), 4));
					// Slows the boss's idle clip to 0.33 of normal speed.
					bossCinematicsInstance.animation["idle"].speed = 0.33f;
					((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0.5f, 1.4f, 2.3f), new Vector3(0.5f, 0, 0), 4));
					// The doors are looked up by name. If either is missing, Find returns null,
					// reading its transform throws, and the sequence ends before the dialogue
					// returns.
					GameObject extra = GameObject.Find("headDoor1");
					Transform extraTransform = extra.transform;
					CinematicActions extraActions = (CinematicActions)extra.GetComponent(typeof(CinematicActions));
					// Each door moves 5 along its own forward axis, whereas the boss uses the
					// world forward axis.
					extraActions.StartCoroutine(extraActions.MoveCharacterTo(extraTransform.position + (extraTransform.forward * 5), 4));
					extra = GameObject.Find("headDoor2");
					extraTransform = extra.transform;
					extraActions = (CinematicActions)extra.GetComponent(typeof(CinematicActions));
					extraActions.StartCoroutine(extraActions.MoveCharacterTo(extraTransform.position + (extraTransform.forward * 5), 4));
					yield return new WaitForSeconds(4);
					GUIManager.Instance.ShowDialogue();
				}
			}

			if (currentCinematic == 2)
			{
				if (line == 0 && lastDialogueLine != line)

				{

				}
				if (line == 1 && lastDialogueLine != line)
				{

				}
				if (line == 2 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("Talk");
					duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation2(220, 0.3f));
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(120, 0.4f));
				}
				// Duncan is removed and King Moonstar is placed again. A princess is created only
				// when princessCinematicsInstance compares equal to null, which for Unity objects
				// also covers a destroyed one. There is a wait of 5 before the dialogue returns.
				if (line == 3 && lastDialogueLine != line)
				{
					GUIManager.Instance.HideDialogue();
					katyActions.rotating = false;
					duncanActions.rotating = false;
					Destroy(duncanCinematicsInstance);
					SetKingMoonstarCinematics(new Vector3(2.2f, 0, 3), new Vector3(0, 245, 0));
					SetCinematicCamera(new Vector3(-0.5f, 1, 2.4f), new Vector3(24.6f, 43.5f, 0), 60);
					if (princessCinematicsInstance == null)
						SetPrincessCinematics(new Vector3(0.5f, 0, 5.5f), new Vector3(0, 180, 0));
					// ChangeFace and the goingOut clip act on whichever princess instance the
					// field now holds, whether it is new or reused.
					princessActions.ChangeFace(1);
					princessCinematicsInstance.animation.CrossFade("goingOut");
					yield return new WaitForSeconds(5);
					GUIManager.Instance.ShowDialogue();
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(315, 0.1f));
				}
				// Resets the scene. Four actors are destroyed and placed again at new spots, and
				// the camera is set anew. Later blocks animate them through the same fields, so
				// those blocks depend on these calls refreshing the fields.
				if (line == 4 && lastDialogueLine != line)
				{
					Destroy(katyCinematicsInstance);
					Destroy(duncanCinematicsInstance);
					Destroy(avionProfesorCinematicsInstance);
					Destroy(princessCinematicsInstance);
					SetCinematicCamera(new Vector3(0.5f, 2.08f, -0.37f), new Vector3(33, 0, 0), 50);
					SetAvionProfesorCinematics(new Vector3(-1, 0, 3.8f), new Vector3(0, -247, 0));
					SetKatyCinematics(new Vector3(-1, 0, 2.7f), new Vector3(0, 86, 0));
					SetDuncanCinematics(new Vector3(-0.28f, 0, 4.2f), new Vector3(0, -231, 0));
					SetPrincessCinematics(new Vector3(1.5f, 0, 4), new Vector3(0, -150, 0));
					princessCinematicsInstance.animation.Play("idle");
					// King Moonstar steps 0.5 forward while his walk clip plays.
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.MoveCharacterTo(kingMoonstarCinematicsInstance.transform.position + (kingMoonstarCinematicsInstance.transform.forward * 0.5f), 0.3f));
					kingMoonstarCinematicsInstance.animation.Play("walk");
				}
				if (line == 5 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					katyActions.StartCoroutine(katyActions.ApplyStaticRotation2(58, 0.3f));
					// The talk clip's speed is set to 0.5 before Play, so it starts at half speed.
					princessCinematicsInstance.animation["talk"].speed = 0.5f;
					princessCinematicsInstance.animation.Play("talk");
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
				}
				if (line == 6 && lastDialogueLine != line)
				{
					katyActions.rotating = false;
					duncanActions.rotating = false;
					kingMoonstarCinematicsInstance.animation.CrossFade("walk");
					princessCinematicsInstance.animation.Play("idle");
					// King Moonstar's turn to 260 is cleared in the next block, just before the
					// princess turns to 250.
					kingMoonstarActions.StartCoroutine(kingMoonstarActions.ApplyStaticRotation2(260, 0.4f));

				}
				if (line == 7 && lastDialogueLine != line)
				{
					kingMoonstarActions.rotating = false;
					princessActions.StartCoroutine(princessActions.ApplyStaticRotation2(250, 0.4f));
					princessCinematicsInstance.animation.Play("talk");
					kingMoonstarCinematicsInstance.animation.CrossFade("tpose");
				}
				if (line == 8 && lastDialogueLine != line)
				{
					princessCinematicsInstance.animation.Play("idle");
					duncanCinematicsInstance.animation.CrossFade("Talk");
				}
				if (line == 9 && lastDialogueLine != line)
				{
					duncanCinematicsInstance.animation.CrossFade("IdleLight");
				}
				if (line == 10 && lastDialogueLine != line)
				{
					katyCinematicsInstance.animation.CrossFade("Talk");
				}
			}
		}
		// Recorded after the chosen branch has finished, including any waits. The next call
		// compares its line against this value.
		lastDialogueLine = line;
	}
}
