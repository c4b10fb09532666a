/*
 * Moves a stage between cinematic and gameplay: it advances from a cinematic into story play, boss
 * play, the next stage or the menu, starts a personal challenge, and recovers after the player
 * dies. Most paths close the shutter, rebuild the scene through ClearToGame or ClearToCinematic,
 * place the player, aircraft and enemy, then wait on the shared characterReady flag before opening
 * the shutter. The gameModeStory and gameModeBoss flags record which play mode is active and
 * choose which branch of Dead runs.
 */
using UnityEngine;
using System.Collections;

public partial class StageManager : MonoBehaviour {
	IEnumerator GotoStoryMode () {
		// While advice is showing, a call only shows the controls and toggles the advice, leaving
		// the cinematic for a later call.
		if (GameManager.Instance.showingAdvice) {
			GUIManager.Instance.ShowControls();
			GameManager.Instance.ToogleAdvice();
		} else {
			// currentCinematic picks the step: 0 starts story play, 1 starts boss play and 2 ends
			// the stage.
			if (currentCinematic == 0) {
				yield return StartCoroutine (CloseShutter ());
				GUIManager.Instance.ShutterPercentage (0.0f);
				ClearToGame ();
				seenCinematic = 1;
				StartCoroutine (StartGameModeStory ());
			}
	
			if (currentCinematic == 1) {
				yield return StartCoroutine (CloseShutter ());
				GUIManager.Instance.ShutterPercentage (0.0f);
				ClearToGame ();
				StartCoroutine (StartBossMode ());
			}
	
			if (currentCinematic == 2) {
				// The loads are started on GameManager, so they are not tied to this
				// StageManager's lifetime. Stages 1 to 3 load the next stage without closing the
				// shutter; only stage 4 saves progress 4 and returns to the menu.
				if (stage == 1)
					GameManager.Instance.StartCoroutine(GameManager.Instance.LoadStage (2));
				if (stage == 2)
					GameManager.Instance.StartCoroutine(GameManager.Instance.LoadStage (3));
	
				if (stage == 3)
					GameManager.Instance.StartCoroutine(GameManager.Instance.LoadStage (4));

				if (stage == 4) {
					yield return StartCoroutine (CloseShutter ());
					GUIManager.Instance.ShutterPercentage (0.0f);
					GameManager.Instance.SaveLastLevelProgress (4);
					GameManager.Instance.StartCoroutine(GameManager.Instance.LoadMenu());
				}
			}
	
			lastDialogueLine = -1;
			yield return null;
		}
	}

	IEnumerator StartPersonalChallenge () {
		GameManager.Instance.timeCompressed = false;

		// The buffer camera is created before the cinematic camera is destroyed, so a camera
		// exists while objects preload. It is destroyed once the gaming layout is enabled.
		BufferCameraInstance = (GameObject) Instantiate (BufferCamera);
		Destroy (cinematicCamera);
		GUIManager.Instance.ShutterPercentage (0.0f);
		yield return StartCoroutine (ObjectPreloader ());

		GUIManager.Instance.EnableGamingLayout (2);
		Destroy (BufferCameraInstance);

		StartCoroutine (SetPlayer (storyStartPositions.player));
		SetAircraft (storyStartPositions.aircraft);
	
		// Polls once per frame until characterReady is true. Clearing the flag at once keeps a
		// later wait from passing immediately.
		while (true) {
			if (characterReady) {
				SetUfo (storyStartPositions.ufo);

				characterReady = false;
				gameModeStory = true;
				gameModeBoss = false;

				StartCoroutine (PlaySound (stageMusic, true));

				yield return StartCoroutine (OpenShutter ());

				break;
			}
			yield return null;
		}
		yield return null;
	}

	IEnumerator Dead () {
		GameManager.Instance.timeCompressed = false;

		// In story play, the ufo's hit count is kept in ufoHits before the scene is cleared.
		if (GameManager.Instance.storyMode && gameModeStory) {
			ufoHits = Ufo.Instance.hits;

			GameObject[] enemiesToClear;
			enemiesToClear = GameObject.FindGameObjectsWithTag ("Enemy");
			for (var i = 0; i < enemiesToClear.Length; i++)
				enemiesToClear [i].SendMessage ("PlayerDead", 0, SendMessageOptions.DontRequireReceiver);
		
			yield return new WaitForSeconds (deadWaitTime);

			yield return StartCoroutine (CloseShutter ());

			GUIManager.Instance.ShutterPercentage (0.0f);
			yield return StartCoroutine (ClearToCinematic ());


			StartCoroutine (SetPlayer (storyStartPositions.player));
			Weapon.Instance.ClearSecondaryWeapon ();
			GUIManager.Instance.lifeBar.setPercentage (100);
			SetAircraft (storyStartPositions.aircraft);
			SetUfo (storyStartPositions.ufo);

			SetHits ();

			CalculateRocketBarCheckPoint ();

			while (true) {
				if (characterReady) {
					characterReady = false;

					yield return StartCoroutine (OpenShutter ());

					break;
				}
				yield return null;
			}
			

		}
		if (GameManager.Instance.storyMode && gameModeBoss) {
						
			GameObject[] enemiesToClear;
			enemiesToClear = GameObject.FindGameObjectsWithTag ("Enemy");
			for (var i = 0; i < enemiesToClear.Length; i++)
				enemiesToClear [i].SendMessage ("PlayerDead", 0);
			yield return new WaitForSeconds (deadWaitTime);

			yield return StartCoroutine (CloseShutter ());

			GUIManager.Instance.ShutterPercentage (0.0f);
			// On stage 4 the hands from the previous boss attempt are found by clone name and
			// destroyed before new ones are instantiated, so copies do not accumulate.
			if (stage == 4 && gameModeBoss) {
				Destroy(GameObject.Find ("handr(Clone)"));
				Destroy(GameObject.Find ("handl(Clone)"));
			}
			yield return StartCoroutine (ClearToCinematic ());

			GUIManager.Instance.EnableGamingLayout (1);
			
			Destroy (BufferCameraInstance);

			StartCoroutine (SetPlayer (bossStartPositions.player));
			if (stage == 4) {
				SetPrincessCinematics (new Vector3 (0.5f, 0, 5.5f), new Vector3 (0, 180, 0));
				GameObject handr = (GameObject) Instantiate (addToBossMode [0], new Vector3 (-7.4f, 0.9f, 6.9f), Quaternion.identity);
				handr.transform.rotation *= Quaternion.Euler (0, 180, 0);
				GameObject handl = (GameObject) Instantiate (addToBossMode [1], new Vector3 (8.6f, 0.9f, 6.9f), Quaternion.identity);
				handl.transform.rotation *= Quaternion.Euler (0, 180, 0);
				// Scaling x by -1 mirrors the left hand; a local scale of (1,1,1) becomes
				// (-1,1,1).
				handl.transform.localScale = Vector3.Scale (handl.transform.localScale, new Vector3 (-1, 1, 1));
			}
			SetAircraft (bossStartPositions.aircraft);

			SetHits ();
			SetBoss (bossStartPositions.ufo, new Vector3 (0, 180, 0));

			while (true) {
				if (characterReady) {
					characterReady = false;
					gameModeStory = false;
					gameModeBoss = true;

					yield return StartCoroutine (OpenShutter ());

					break;
				}
				yield return null;
			}
			
		}
		// Survival mode has no respawn. The rocket bar points are truncated to an int and stored
		// at index stage-1, so stage 2 writes survivalCurrentPoints[1]. Menu state 3 is then
		// loaded.
		if (GameManager.Instance.survivalMode) {
			GameObject[] enemiesToClear;
			enemiesToClear = GameObject.FindGameObjectsWithTag ("Enemy");
			for (var i = 0; i < enemiesToClear.Length; i++)
				enemiesToClear [i].SendMessage ("PlayerDead", 0, SendMessageOptions.DontRequireReceiver);

			yield return new WaitForSeconds (deadWaitTime);

			yield return StartCoroutine (CloseShutter ());

			GUIManager.Instance.ShutterPercentage (0.0f);
			GameManager.Instance.survivalCurrentPoints[stage-1] = (int) rocketBarPoints;

			GameManager.Instance.StartCoroutine(GameManager.Instance.LoadMenuState (3));
			
		}
		yield return null;
	}
		
}
