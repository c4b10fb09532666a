/*
 * Runs a stage's cinematics and chooses how the stage begins. Start reads GameManager state and
 * picks the intro cinematic, story, boss or survival flow. The cinematic routines place the
 * characters for stages 1 to 4, play music, open the GUI shutter and then hand control to a
 * dialogue and CheckCinematicAction(0). PlayAllCinematics and SetCinematicCamera both work on the
 * shared cinematicCamera, so that camera must exist before either runs. The boss routines build it
 * themselves through CreateCinematicCamera. The field currentCinematic records which sequence is
 * running (0 intro, 1 boss start, 2 boss end).
 */
using UnityEngine;
using System.Collections;
#pragma warning disable 0219,0414

public partial class StageManager : MonoBehaviour
{
	/// <summary>
	/// Sizes four parallel arrays from the count of objects tagged "Waypoints" but fetches each
	/// object by the name "waypoint1" to "waypointN". The tagged count and the names must therefore
	/// match. If a name is missing, GameObject.Find returns null and reading its transform throws.
	/// </summary>
	public void GetWaypoints()
	{
		numberOfWaypoints = GameObject.FindGameObjectsWithTag("Waypoints").Length;
		waypoints = new GameObject[numberOfWaypoints];
		waypointsSpawnRadius = new float[numberOfWaypoints];
		waypointsRadiusToCheck = new float[numberOfWaypoints];
		waypointsAreaToCalculateDistribution = new float[numberOfWaypoints];
		
		for(int i = 0; i < waypoints.Length; i++)
		{
			GameObject a_Waypoint = GameObject.Find("waypoint"+ (i + 1));
			waypoints[i] = a_Waypoint;
			// Spawn radius is half the x scale. The check radius is half of areaToCheck. The
			// distribution area is pi times r squared, where r is half of
			// areaToCalculateDistribution. For example, 4 gives r = 2 and an area of about 12.57.
			waypointsSpawnRadius[i] = a_Waypoint.transform.localScale.x * 0.5f;
			waypointsRadiusToCheck[i] = ((WaypointStats)a_Waypoint.GetComponent(typeof(WaypointStats))).areaToCheck * 0.5f;
			waypointsAreaToCalculateDistribution[i] = Mathf.PI*
				Mathf.Pow(((WaypointStats)a_Waypoint.GetComponent(typeof(WaypointStats))).areaToCalculateDistribution*0.5f, 2f);
		}
	}

	/// <summary>
	/// A continued game that has not seen the cinematic clears the continued flag and replays the
	/// intro. Otherwise ufoHits takes the saved progress, and a progress of 3 goes straight to boss
	/// mode.
	/// </summary>
	public void Start()
	{
		GameManager.Instance.InGame();

		if(GameManager.Instance.continued)
		{
			if(GameManager.Instance.seenCinematic == 0)
			{
				GameManager.Instance.continued = false;
				StartCoroutine(StartIntroCinematic());
			}
			else
			{
				seenCinematic = 1;
				if(GameManager.Instance.currentProgress != 3)
				{
					// StartCoroutine runs the coroutine up to its first yield before returning. In
					// this branch ufoHits is therefore assigned after that first stretch, while in
					// the boss branch it is assigned before.
					StartCoroutine(StartGameModeStory());
					ufoHits = GameManager.Instance.currentProgress;
				}
				else
				{
					ufoHits = GameManager.Instance.currentProgress;
					StartCoroutine(StartBossMode());
				}
			}
		}	 
		else
		{
			// The two mode flags are checked independently, so if both were set, both coroutines
			// would start.
			if(GameManager.Instance.storyMode) StartCoroutine(StartIntroCinematic());
			if(GameManager.Instance.survivalMode) StartCoroutine(StartGameModeSurvival());
		}
	}

	/// <summary>
	/// Every call creates a new GameObject, and each boss cinematic calls this. Tagging it
	/// MainCamera makes it the camera returned by Camera.main. With playAutomatically off, clips
	/// play only when PlayAllCinematics starts them.
	/// </summary>
	public void CreateCinematicCamera()
	{
		cinematicCamera = new GameObject("Cinematic Camera");
		cinematicCamera.AddComponent("Camera");
		cinematicCamera.AddComponent("GUILayer");
		cinematicCamera.AddComponent("Animation");
		cinematicCamera.AddComponent("AudioListener");
		
		cinematicCamera.tag = "MainCamera";
		cinematicCamera.camera.farClipPlane = 500;
		cinematicCamera.animation.playAutomatically = false;	
	}

	/// <summary>
	/// Rotation is applied one axis at a time. Each step reads the current rotation back as Euler
	/// angles, so the other two axes come from the rotation left by the previous step.
	/// </summary>
	public void SetCinematicCamera(Vector3 position, Vector3 rotation, float fov)
	{

		cinematicCamera.transform.position = position;

		float tempRotation = rotation.x;
		Quaternion tempQuaternion = cinematicCamera.transform.rotation;
		Vector3 tempEuler = tempQuaternion.eulerAngles;
		tempEuler.x = tempRotation;
		tempQuaternion.eulerAngles = tempEuler;
		cinematicCamera.transform.rotation = tempQuaternion;

		tempRotation = rotation.y;
		tempQuaternion = cinematicCamera.transform.rotation;
		tempEuler = tempQuaternion.eulerAngles;
		tempEuler.y = tempRotation;
		tempQuaternion.eulerAngles = tempEuler;
		cinematicCamera.transform.rotation = tempQuaternion;

		tempRotation = rotation.z;
		tempQuaternion = cinematicCamera.transform.rotation;
		tempEuler = tempQuaternion.eulerAngles;
		tempEuler.z = tempRotation;
		tempQuaternion.eulerAngles = tempEuler;
		cinematicCamera.transform.rotation = tempQuaternion;

		cinematicCamera.camera.fieldOfView = fov;
		
		// A CinematicActions component is added on every call, so calling this twice on one camera
		// leaves two of them.
		cinematicCamera.AddComponent(typeof(CinematicActions));
	}

	public IEnumerator OpenShutter()
	{
		// Yields on the coroutine started on GUIManager, so the caller resumes only after the
		// shutter animation finishes.
		yield return GUIManager.Instance.StartCoroutine(GUIManager.Instance.OpenShutter());
	}

	public IEnumerator CloseShutter()
	{
		yield return GUIManager.Instance.StartCoroutine(GUIManager.Instance.CloseShutter());
	}

	public IEnumerator PlayAllCinematics(Dialogue[] endDialogue)
	{
		// Clips are expected to be named by index: "0", "1" and so on up to the clip count minus
		// one. With no clips the loop never runs and the end dialogue is never shown.
		int assignedCinematics = cinematicCamera.animation.GetClipCount();

		for(int i = 0; i < assignedCinematics; i++)
		{
			cinematicCamera.animation.Play(i.ToString());

			while(cinematicCamera.animation[i.ToString()].normalizedTime < 0.99f) yield return null;
			// For example, with 3 clips, "0", "1" and "2" play in turn, each polled every frame
			// until its normalizedTime reaches 0.99. Only after "2" reaches it do the dialogue and
			// the action check start.
			if(i == assignedCinematics-1)
			{
				GUIManager.Instance.ActivateDialogue(endDialogue);
				StartCoroutine(CheckCinematicAction(0));
			}
		}
	}

	public IEnumerator StartIntroCinematic()
	{
		GameManager.Instance.timeCompressed = false;
		GUIManager.Instance.ShutterPercentage(0);

		// Each stage block places its own set of characters, and a stage outside 1 to 4 places
		// none. The different idle speeds, plus starting one idle at normalizedTime 0.5, keep the
		// two characters' idles out of step.
		if(stage == 1)
		{
			SetKatyCinematics(new Vector3(-2.28f,0f,-0.87f), new Vector3(0,135f,0));
			SetDuncanCinematics(new Vector3(-1.6f,0f,-1.4f), new Vector3(0,315f,0));

			katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
			duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
			duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
			duncanCinematicsInstance.animation.Play("Talk");
		}

		if(stage == 2)
		{
			SetKatyCinematics(new Vector3(0.89f,-2.0f,-10.3f), new Vector3(0,-20f,0));
			SetDuncanCinematics(new Vector3(-0.1668714f,-2.0f,-10.92284f), new Vector3(0,10.54f,0));

			duncanCinematicsInstance.animation["IdleLight"].speed = 0.9f;
			katyCinematicsInstance.animation["IdleLight"].speed = 1f;
			katyCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
		}

		if(stage == 3)
		{	
			SetKatyCinematics(new Vector3(-1.06f,0f,-1.15f), new Vector3(0f,180f,0f));
			SetDuncanCinematics(new Vector3(-0.15f,0,-1.46f), new Vector3(0,228f,0));
			SetAvionProfesorCinematics(new Vector3(-2.5f,0.05f,-1.50f), new Vector3(0,151f,0));

			katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
			duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
			duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
			katyCinematicsInstance.animation.Play("Talk");
		}

		if(stage == 4)
		{
			SetKatyCinematics(new Vector3(1.9f,0f,3f), new Vector3(0f,-120f,0f));
			SetDuncanCinematics(new Vector3(-1.0f,0f,3.3f), new Vector3(0f,110f,0f));
            SetAvionProfesorCinematics(new Vector3(1.6f, 0f, 4.1f), new Vector3(0, -115f, 0));
			SetKingMoonstarCinematics(new Vector3(-0.6f,0f,4f), new Vector3(0,64f,0));
            SetPrincessCinematics(new Vector3(0.5f, 0f, 5.5f), new Vector3(0, 180, 0));
			
			princessActions.ChangeFace(0);

			katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
			duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
			duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
			kingMoonstarCinematicsInstance.animation.CrossFade("walk");

		}

		yield return null;
		// Waits one frame before and one after assigning the camera clips, and only then starts
		// the music and opens the shutter.
		yield return StartCoroutine(SetCameraAnimations(cinematicIntro));
		yield return null;

		StartCoroutine(PlaySound(cinematicMusic[0],true));

		yield return StartCoroutine(OpenShutter());

		// Not awaited, so currentCinematic is set to 0 while the camera clips are still playing.
		StartCoroutine(PlayAllCinematics(dialogueIntro));
		
		currentCinematic = 0;
	}

	public IEnumerator StartBossCinematic()
	{
		if(Weapon.Instance != null)
		{
			// ID 14 is replaced by the weapon that was active before it, so lastWeaponID never
			// records 14 from this path.
			lastWeaponID = Weapon.Instance.activeWeaponID;
			if(lastWeaponID == 14) lastWeaponID = Weapon.Instance.lastActiveWeaponID;
		}
		GameManager.Instance.timeCompressed = false;
		
		// The shutter is fully closed before the scene is cleared and the camera rebuilt.
		// ClearToCinematic is started without waiting for it.
		yield return StartCoroutine(CloseShutter());

		GUIManager.Instance.ShutterPercentage(0);
		StartCoroutine(ClearToCinematic());
		CreateCinematicCamera();
			
		if(stage == 1)
		{
			// Unlike the intro, no camera clips are played here. The camera stays at this fixed
			// pose while the dialogue runs.
			SetCinematicCamera(new Vector3(-0.5f,1f,-2.5f), new Vector3(25f,0f,0f), 65f);
			
			GUIManager.Instance.EnableCinematicLayout();
			SetKatyCinematics(new Vector3(-0.5f,0f,0f), new Vector3(0f,110f,0f));
			SetDuncanCinematics(new Vector3(0.55f,0f,-0.30f), new Vector3(0,290f,0));
		}

		if(stage == 2)
		{
			SetCinematicCamera(new Vector3(-6.38f,0.427f,-2.42f), new Vector3(3.5f,70.28f,0f), 80);
			
			GUIManager.Instance.EnableCinematicLayout();
			SetKatyCinematics(new Vector3(-5.10f,0f,-1.22f), new Vector3(0f,203f,0f));
			SetDuncanCinematics(new Vector3(-4.825f,0f,-2.27f), new Vector3(0,280f,0));
		}

		if(stage == 3)
		{	
			SetCinematicCamera(new Vector3(4f,-0.45f,-9.28f), new Vector3(8f,-36f,0f), 70);
			
			GUIManager.Instance.EnableCinematicLayout();
			SetKatyCinematics(new Vector3(3.55f,-1f,-6.90f), new Vector3(0f,180f,0f));
			SetDuncanCinematics(new Vector3(2.65f,-1f,-7.40f), new Vector3(0,144f,0));
			SetAvionProfesorCinematics(new Vector3(1.9f,-1f,-8.1f), new Vector3(0,102f,0));
		}

		if(stage == 4)
		{
			GUIManager.Instance.EnableCinematicLayout();
			SetCinematicCamera(new Vector3(0.5f, 2.05f, -0.37f), new Vector3(26, 0, 0), 60);

			SetKatyCinematics(new Vector3(1.9f,0f,3f), new Vector3(0f,-120f,0f));
			SetDuncanCinematics(new Vector3(-1.0f,0f,3.3f), new Vector3(0f,110f,0));
			SetAvionProfesorCinematics(new Vector3(1.6f,0f,4.1f), new Vector3(0f,-115f,0f));
			SetKingMoonstarCinematics(new Vector3(-0.6f,0f,4f), new Vector3(0,64f,0));
			SetPrincessCinematics(new Vector3(0.5f,0f,5.5f), new Vector3(0,180,0));
			
			katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
			duncanCinematicsInstance.animation["IdleLight"].speed = 1f;
			duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
		}


		// Music index 1 is used for the boss start, 0 for the intro and 2 for the boss end.
		StartCoroutine(PlaySound(cinematicMusic[1],true));
		
		yield return StartCoroutine(OpenShutter());

		yield return new WaitForSeconds(0.5f);

		currentCinematic = 1;
		
		// The dialogue starts half a second after the shutter opens, after currentCinematic is set
		// to 1.
		GUIManager.Instance.ActivateDialogue(dialogueBossStart);
		
		StartCoroutine(CheckCinematicAction(0));
	}

	public IEnumerator StartBossEndCinematic()
	{
		GameManager.Instance.timeCompressed = false;
		
		// Waits two seconds before the shutter starts to close.
		yield return new WaitForSeconds(2f);
		yield return StartCoroutine(CloseShutter());

		GUIManager.Instance.ShutterPercentage(0);
		StartCoroutine(ClearToCinematic());
		CreateCinematicCamera();
			
		if(stage == 1)
		{
			SetCinematicCamera(new Vector3(-4f, 1.6f, -4.8f), new Vector3(23f, 27f, 0), 70);

			GUIManager.Instance.EnableCinematicLayout();
			SetAvionProfesorCinematics(new Vector3(-4f, 0f, -1f), new Vector3(0f, 160f, 0f));
			SetKatyCinematics(new Vector3(-2f, 0f, -1.9f), new Vector3(0f, 140f, 0f));
			SetDuncanCinematics(new Vector3(-1.20f, 0f, -2.55f), new Vector3(0f, -50f, 0f));
		}

		if(stage == 2)
		{
			SetCinematicCamera(new Vector3(-2.3f, 1f, -5.4f), new Vector3(18f, -7.6f, 0f), 60);

			GUIManager.Instance.EnableCinematicLayout();
			SetAvionProfesorCinematics(new Vector3(-4.1f, 0.05f, -2.8f), new Vector3(0f, 132f, 0f));
			SetKatyCinematics(new Vector3(-2.68f, 0f, -2.2f), new Vector3(0f, 180f, 0f));
			SetDuncanCinematics(new Vector3(-1.60f, 0f, -2.8f), new Vector3(0f, -133f, 0f));
		}

		if(stage == 3)
		{	
			SetCinematicCamera(new Vector3(8.2f, -0.73f, -14.5f), new Vector3(18.45f, 23.13f, 0f), 65);

			GUIManager.Instance.EnableCinematicLayout();
			SetAvionProfesorCinematics(new Vector3(10.6f, -2f, -10f), new Vector3(0f, 240f, 0f));
			SetKatyCinematics(new Vector3(10.5f, -2f, -12.3f), new Vector3(0f, -35.82f, 0f));
			SetDuncanCinematics(new Vector3(10.6f, -2f, -11.5f), new Vector3(0f, 306f, 0f));
			// Only stage 3 places the boss model, and it is posed with its "onGround" clip.
			SetBossCinematics(new Vector3(8f, -2f, -10f), new Vector3(0f, 130f, 0f));

			bossCinematicsInstance.animation.Play("onGround");	
		}

		if(stage == 4)
		{
			SetCinematicCamera(new Vector3(-1.17f,0.58f,1.15f), new Vector3(16f,0,0), 60);
			GUIManager.Instance.EnableCinematicLayout();

			SetAvionProfesorCinematics(new Vector3(-1.17f,0f,3.8f), new Vector3(0f,180f,0f));
			SetKatyCinematics(new Vector3(-2.17f,0f,3.2f), new Vector3(0f,155f,0));
			SetDuncanCinematics(new Vector3(-0.20f,0f,3.2f), new Vector3(0f,200f,0f));

			// Removes the spawned objects named "handr(Clone)" and "handl(Clone)" from the stage-4
			// scene before the dialogue.
			Destroy(GameObject.Find("handr(Clone)"));
			Destroy(GameObject.Find("handl(Clone)"));
		}

		StartCoroutine(PlaySound(cinematicMusic[2],true));
		
		yield return StartCoroutine(OpenShutter());

		yield return new WaitForSeconds(0.5f);

		currentCinematic = 2;
		
		GUIManager.Instance.ActivateDialogue(dialogueBossEnd);
		
		StartCoroutine(CheckCinematicAction(0));
	}

	public void StartAdvice(Dialogue[] advice)
	{
		// Advice is skipped while the character is dead. ToogleAdvice is called once per shown
		// advice, so each call flips the advice state rather than setting it.
		if(MIRODEX_Animator.Instance.State != CharacterState.Dead)
		{
			GUIManager.Instance.HideControls();
			GUIManager.Instance.ActivateDialogue(advice);
			GameManager.Instance.ToogleAdvice();
		}
	}
}
