/*
 * Runs one stage of the game. It scripts three cutscenes (intro, boss start and boss end) and two
 * playable modes, story and boss, spawning and tearing down scene objects as control passes
 * between them. Start goes straight into StartGameMode. EndDialogue uses currentCinematic to
 * choose whether story mode or boss mode comes next, and CheckCinematicAction turns each dialogue
 * line index into character actions, with lastDialogueLine stopping repeats. During play,
 * AddRocketBar fills a bar that triggers special spawns, and ufoHits picks the per-stage tables
 * that SetHits pushes to the Ufo and Professor singletons. Setup coroutines wait until another
 * component calls CharacterReady.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class Stage2Manager : MonoBehaviour
{
	public GameObject BufferCamera;
	private GameObject BufferCameraInstance;
	/// <summary>
	/// Mode flags read by PlayerDead to choose how to respawn. Both stay false until StartGameMode
	/// or StartBossMode finishes its setup.
	/// </summary>
	public bool gameModeStory;
	public bool gameModeBoss;
	/// <summary>
	/// Stage index into the three per-stage tables. SetHits treats any value of 3 or more as the
	/// last stage.
	/// </summary>
	public int ufoHits;
	/// <summary>
	/// Weapon saved by StartBossCinematic and restored by StartBossMode. The value -1 means nothing
	/// was saved, so nothing is restored.
	/// </summary>
	public int lastWeaponID = -1;
	/// <summary>
	/// Number of special-spawn thresholds for each stage. Awake fills it with 4, 5 and 6, and
	/// SetHits copies the entry for the current stage into specialSpawnInBar.
	/// </summary>
	public int[] specialSpawnInBarNumber = new int[3];
	public int specialSpawnInBar = 3;
	/// <summary>
	/// One flag per rocket-bar threshold, so each threshold spawns a special only once per stage.
	/// Hit reallocates it at the size for the new stage.
	/// </summary>
	public bool[] specialSpawnChecks;
	/// <summary>
	/// Each of these three holds one row per stage, indexed by ufoHits. Rows are UnityScript
	/// Arrays, so SetHits coerces each element back to Array.
	/// </summary>
	public Array enemiesFrecuenciesPerBar;
	public Array itemsFrecuenciesPerBar;
	public Array weaponsFrecuenciesPerBar;
	private GameObject cinematicCamera;
	/// <summary>
	/// Clips that SetCameraAnimations registers on the camera under the names "0", "1" and so on,
	/// in array order.
	/// </summary>
	public AnimationClip[] cinematicIntro = new AnimationClip[2];
	/// <summary>
	/// Selects the cutscene branch: 0 is the intro, 1 the boss start and 2 the boss end.
	/// CheckCinematicAction and EndDialogue both branch on it.
	/// </summary>
	public int currentCinematic;
	/// <summary>
	/// Index of the last line CheckCinematicAction handled, so the same index twice in a row does
	/// nothing. -1 means no line has been handled yet.
	/// </summary>
	public int lastDialogueLine = -1;
	public Dialogue[] dialogueIntro = new Dialogue[9];
	public Dialogue[] dialogueBossStart = new Dialogue[5];
	public Dialogue[] dialogueBossEnd = new Dialogue[1];
	public Dialogue[] advise1 = new Dialogue[1];
	/// <summary>
	/// The four waypoint arrays below are parallel, all of length numberOfWaypoints. Entry i
	/// describes the object named "waypoint" + (i + 1).
	/// </summary>
	public int numberOfWaypoints;
	public GameObject[] waypoints;
	public float[] waypointsSpawnRadius;
	public float[] waypointsRadiusToCheck;
	public float[] waypointsAreaToCalculateDistribution;
	public GameObject katyCinematics;
	private GameObject katyCinematicsInstance;
	private CinematicActions katyActions;
	public GameObject duncanCinematics;
	private GameObject duncanCinematicsInstance;
	private CinematicActions duncanActions;
	public GameObject avionProfesorCinematics;
	private GameObject avionProfesorCinematicsInstance;
	private CinematicActions avionProfesorActions;
	public GameObject ufoCinematics;
	private GameObject ufoCinematicsInstance;
	private CinematicActions ufoActions;
	public GameObject bossCinematics;
	private GameObject bossCinematicsInstance;
	private CinematicActions bossActions;
	public GameObject explosionPrefab;
	private GameObject explosionInstance;
	private GameObject characterInstance;
	/// <summary>
	/// Set by CharacterReady and polled by the setup coroutines. Each of them clears it once it has
	/// passed, so the next wait starts from false.
	/// </summary>
	public bool characterReady;
	/// <summary>
	/// Prefabs that ObjectPreloader creates once and destroys. The names "explosion", "damageText",
	/// "enemyBubble" and "enemyLifeBar" get a one-frame run of their effect first.
	/// </summary>
	public GameObject[] preloadPrefab;
	public GameObject aircraftPrefab;
	private GameObject aircraftInstance;
	public GameObject ufoPrefab;
	private GameObject ufoInstance;
	public GameObject bossPrefab;
	private GameObject bossInstance;
	/// <summary>
	/// Bar capacity for each stage (150, 200 and 250, set in Awake). SetHits copies the current
	/// stage's value into rocketBarMaxPoints.
	/// </summary>
	public int[] rocketBarMaxPointsNumber = new int[3];
	public int rocketBarMaxPoints = 100;
	/// <summary>
	/// Points gathered toward the bar. Only the displayed fraction is clamped, so the points can
	/// exceed rocketBarMaxPoints.
	/// </summary>
	public float rocketBarPoints;
	public float deadWaitTime = 3;
	/// <summary>
	/// Fills every dialogue entry with its text and speaker, builds the per-stage frequency tables
	/// and limits, and gathers the waypoints. This runs before Start, so SetHits and SetAircraft
	/// have their data by the time StartGameMode calls them.
	/// </summary>
	public virtual void Awake ()
	{
		dialogueIntro[0].text = "Hola Katy!";
		dialogueIntro[0].character = Dialogue.Character.Duncan;
		dialogueIntro[1].text = "Duncan!, que estas haciendo aqui tan temprano?";
		dialogueIntro[1].character = Dialogue.Character.Katy;
		dialogueIntro[2].text = "He venido a ver a tu padre, el profesor chiflado.. me rio mucho con sus investigaciones paranoicas sobre extraterrestres..!";
		dialogueIntro[2].character = Dialogue.Character.Duncan;
		dialogueIntro[3].text = "No son paranoicas!, mi padre esta a punto de hacer un gran descubrimiento.. seguro! No esta para nada chiflado...";
		dialogueIntro[3].character = Dialogue.Character.Katy;
		dialogueIntro[4].text = "AHHHHHHGG!!!";
		dialogueIntro[4].character = Dialogue.Character.Professor;
		dialogueIntro[5].text = "Chicos!! Cuidado! Se aproxima un escuadron alienigena...";
		dialogueIntro[5].character = Dialogue.Character.Professor;
		dialogueIntro[6].text = "Menos mal que no era paranoide.. y que no estaba chiflado.";
		dialogueIntro[6].character = Dialogue.Character.Duncan;
		dialogueIntro[7].text = "...";
		dialogueIntro[7].character = Dialogue.Character.Katy;
		dialogueIntro[8].text = "Al contrario de lo que pensaba, no parecen ser muy pacificos ya que vienen armados hasta los dientes!!. Escuchadme, mantenedlos entretenidos mientras yo ideo un plan!.. os estare ayudando desde el avion!";
		dialogueIntro[8].character = Dialogue.Character.Professor;
		dialogueBossStart[0].text = "Bien hecho! va echando humo por todas partes.";
		dialogueBossStart[0].character = Dialogue.Character.Duncan;
		dialogueBossStart[1].text = "Si, creo que con eso es suficiente y se ira de aqui.";
		dialogueBossStart[1].character = Dialogue.Character.Katy;
		dialogueBossStart[2].text = "Seguro que huye y no vuelve mas.";
		dialogueBossStart[2].character = Dialogue.Character.Duncan;
		dialogueBossStart[3].text = "Quitaos de ahi!!! Se va a estrellar!!";
		dialogueBossStart[3].character = Dialogue.Character.Professor;
		dialogueBossStart[4].text = "El OVNI tenia un robot dentro! Cuidado chicos parece cabreado.";
		dialogueBossStart[4].character = Dialogue.Character.Professor;
		dialogueBossEnd[0].text = "Lo has derribado nos has salvado!";
		dialogueBossEnd[0].character = Dialogue.Character.Duncan;
		dialogueBossEnd[1].text = "Si, hemos vencido al robot!";
		dialogueBossEnd[1].character = Dialogue.Character.Katy;
		advise1[0].text = "Dirigete hacia el helipuerto del observatorio alli te he dejado un arma especial.";
		advise1[0].character = Dialogue.Character.Professor;
		// Sized from specialSpawnInBar as it stands at this point: the field default or the
		// inspector value, not yet the per-stage count.
		specialSpawnChecks = new bool[specialSpawnInBar];
		// Enemy rows have ten entries each. The rows sum to 100, 99.97 and 99.98 in turn, and only
		// indices 0, 1, 2 and 7 are nonzero.
		Array enemiesFrecuencies0= new Array(new int[]{77, 0, 0, 0, 0, 0, 0, 23, 0, 0}) ;
		Array enemiesFrecuencies1= new Array(new float[]{42.85f, 21.42f, 14.28f, 0, 0, 0, 0, 21.42f, 0, 0}) ;
		Array enemiesFrecuencies2= new Array(new float[]{16.66f, 33.33f, 22.22f, 0, 0, 0, 0, 27.77f, 0, 0}) ;
		enemiesFrecuenciesPerBar =new Array (new Array[]{enemiesFrecuencies0, enemiesFrecuencies1, enemiesFrecuencies2}) ;
		// Item rows have sixteen entries. The largest weight, 10, moves from index 0 to index 1 to
		// index 2 across the stages, while indices 8 to 15 stay at 1.
		Array itemsFrecuencies0= new Array(new int[]{10, 9, 8, 7, 6, 5, 4, 3, 1, 1, 1, 1, 1, 1, 1, 1}) ;
		Array itemsFrecuencies1= new Array(new int[]{9, 10, 9, 8, 7, 6, 5, 4, 1, 1, 1, 1, 1, 1, 1, 1}) ;
		Array itemsFrecuencies2= new Array(new int[]{8, 9, 10, 9, 8, 7, 6, 5, 1, 1, 1, 1, 1, 1, 1, 1}) ;
		itemsFrecuenciesPerBar =new Array (new Array[]{itemsFrecuencies0, itemsFrecuencies1, itemsFrecuencies2}) ;
		// Weapon rows have eighteen entries and do not sum to a fixed total. Indices 14 to 17 are
		// 100 in every stage, and only indices 1, 2, 3 and 5 change between stages.
		Array weaponsFrecuencies0= new Array(new int[]{0, 80, 50, 10, 0, 10, 0, 0, 0, 0, 80, 0, 0, 0, 100, 100, 100, 100}) ;
		Array weaponsFrecuencies1= new Array(new int[]{0, 70, 65, 15, 0, 15, 0, 0, 0, 0, 80, 0, 0, 0, 100, 100, 100, 100}) ;
		Array weaponsFrecuencies2= new Array(new int[]{0, 55, 70, 25, 0, 25, 0, 0, 0, 0, 80, 0, 0, 0, 100, 100, 100, 100}) ;
		weaponsFrecuenciesPerBar =new Array (new Array[]{weaponsFrecuencies0, weaponsFrecuencies1, weaponsFrecuencies2}) ;
		specialSpawnInBarNumber[0] = 4;
		specialSpawnInBarNumber[1] = 5;
		specialSpawnInBarNumber[2] = 6;
		rocketBarMaxPointsNumber[0] = 150;
		rocketBarMaxPointsNumber[1] = 200;
		rocketBarMaxPointsNumber[2] = 250;
		// Called here so the waypoint arrays exist before any aircraft or ufo is spawned.
		GetWaypoints ();
	}

	/// <summary>
	/// Counts the objects tagged "Waypoints", then looks each one up by name from "waypoint1" to
	/// "waypointN". The names must therefore run from 1 up with no gaps, and their number must
	/// match the tagged count. If a name is missing, Find returns null and reading its transform
	/// throws.
	/// </summary>
	public virtual void GetWaypoints ()
	{
		numberOfWaypoints = GameObject.FindGameObjectsWithTag ("Waypoints").Length;
		waypoints = new GameObject[numberOfWaypoints];
		waypointsSpawnRadius = new float[numberOfWaypoints];
		waypointsRadiusToCheck = new float[numberOfWaypoints];
		waypointsAreaToCalculateDistribution = new float[numberOfWaypoints];
		for (int index= 0; index < waypoints.Length ; index ++) 
		{
			GameObject waypoint = GameObject.Find("waypoint" + (index + 1));
			waypoints[index] = waypoint;
			// The spawn radius is half the x scale, treating the scale as a diameter. For example,
			// a scale of 4 gives a radius of 2.
			waypointsSpawnRadius[index] = waypoint.transform.localScale.x * 0.5f;
			waypointsRadiusToCheck[index] = ((WaypointStats)waypoint.GetComponent(typeof(WaypointStats))).areaToCheck * 0.5f;
			// Area of a circle whose diameter is areaToCalculateDistribution: π·(d/2)². For
			// example, d = 2 gives π·1² ≈ 3.14.
			waypointsAreaToCalculateDistribution[index] = Mathf.PI * Mathf.Pow(((WaypointStats)waypoint.GetComponent(typeof(WaypointStats))).areaToCalculateDistribution * 0.5f, 2);
		}
	}

	public virtual void Start ()
	{
		// Puts GameManager into its in-game state, then starts story mode directly rather than a
		// cutscene.
		GameManager.Instance.InGame ();
		StartCoroutine(StartGameMode());
	}

	/// <summary>
	/// Builds a camera object from components added by name. The "MainCamera" tag lets code that
	/// looks for the main camera find it. Automatic playback is off, so its clips run only when
	/// played explicitly. Each call creates a new object and overwrites the cinematicCamera
	/// reference.
	/// </summary>
	public virtual void CreateCinematicCamera ()
	{
		cinematicCamera = new GameObject("Cinematic Camera");
		cinematicCamera.AddComponent("Camera");
		cinematicCamera.AddComponent("GUILayer");
		cinematicCamera.AddComponent("Animation");
		cinematicCamera.tag = "MainCamera";
		cinematicCamera.camera.farClipPlane = 500;
		cinematicCamera.camera.renderingPath = RenderingPath.VertexLit;
		cinematicCamera.animation.playAutomatically = false;
	}

	/// <summary>
	/// Places the cinematic camera and sets its field of view. It then adds a CinematicActions
	/// component, which CheckCinematicAction later fetches to run MoveCamera.
	/// </summary>
	public virtual void SetCinematicCamera (Vector3 position, Vector3 rotation, float fov)
	{
		cinematicCamera.transform.position = position;
		// The rotation is set one Euler axis at a time: x, then y, then z. Each step reads the
		// angles back from the transform, so it starts from what Unity stored after the step
		// before. The Set*Cinematics methods and SetBoss repeat this pattern.
		Quaternion quaternion = cinematicCamera.transform.rotation;
		Vector3 euler = quaternion.eulerAngles;
		euler.x = rotation.x;
		quaternion.eulerAngles = euler;
		cinematicCamera.transform.rotation = quaternion;
		quaternion = cinematicCamera.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.y = rotation.y;
		quaternion.eulerAngles = euler;
		cinematicCamera.transform.rotation = quaternion;
		quaternion = cinematicCamera.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.z = rotation.z;
		quaternion.eulerAngles = euler;
		cinematicCamera.transform.rotation = quaternion;
		cinematicCamera.camera.fieldOfView = fov;
		cinematicCamera.AddComponent(typeof(CinematicActions));
	}

	/// <summary>
	/// Builds a new camera and registers the clips under their index as names, which
	/// PlayAllCinematics later plays in order. Playing "0" for a single frame and then stopping
	/// leaves the camera at the first pose of clip 0 before the shutter opens.
	/// </summary>
	public virtual IEnumerator SetCameraAnimations (AnimationClip[] animations)
	{
		CreateCinematicCamera ();
		for (int index = 0; index < animations.Length; index++) 
		{
			cinematicCamera.animation.AddClip(animations[index], index.ToString());
		}
		cinematicCamera.animation.Play ("0");
		yield return null;
		cinematicCamera.animation.Stop ();
	}

	/// <summary>
	/// Wraps the GUIManager coroutine so that callers here can yield until the shutter animation is
	/// finished.
	/// </summary>
	public virtual IEnumerator OpenShutter ()
	{
		yield return GUIManager.Instance.StartCoroutine(GUIManager.Instance.OpenShutter());
	}

	public virtual IEnumerator CloseShutter ()
	{
		yield return GUIManager.Instance.StartCoroutine(GUIManager.Instance.CloseShutter());
	}

	/// <summary>
	/// Plays the camera clips "0", "1" and so on one after another, checking each frame whether the
	/// current clip has reached 0.99 of its length. After the last clip it starts the given
	/// dialogue and runs the line-0 actions. With two clips, "0" plays, then "1", then the dialogue
	/// opens. With no clips the loop never runs and no dialogue starts.
	/// </summary>
	public virtual IEnumerator PlayAllCinematics (Dialogue[] endDialogue)
	{
		int assignedCinematics = cinematicCamera.animation.GetClipCount ();
		for (int index = 0; index < assignedCinematics; index++) 
		{
			cinematicCamera.animation.Play(index.ToString());
			while (cinematicCamera.animation[index.ToString()].normalizedTime < 0.99f) 
			{
				yield return null;
			}
			if (index == assignedCinematics - 1) 
			{
				GUIManager.Instance.ActivateDialogue(endDialogue);
				StartCoroutine(CheckCinematicAction(0));
			}
		}
	}

	/// <summary>
	/// Puts Katy and Duncan in place, poses the camera on the first intro frame and opens the
	/// shutter. It then starts the clips without waiting for them. currentCinematic is set to 0
	/// before the dialogue begins, because PlayAllCinematics yields on its first frame, long before
	/// its last clip ends.
	/// </summary>
	public virtual IEnumerator StartIntroCinematic ()
	{
		GameManager.Instance.timeCompressed = false;
		GUIManager.Instance.ShutterPercentage(0);
		SetKatyCinematics(new Vector3(-2.28f, 0, -0.87f), new Vector3(0, 135, 0));
		SetDuncanCinematics(new Vector3(-1.6f, 0, -1.4f), new Vector3(0, 315, 0));
		katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
		duncanCinematicsInstance.animation["IdleLight"].speed = 1;
		duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
		duncanCinematicsInstance.animation.Play("Talk");
		yield return null;
		yield return StartCoroutine(SetCameraAnimations(cinematicIntro));
		yield return null;
		yield return StartCoroutine(OpenShutter());
		StartCoroutine(PlayAllCinematics(dialogueIntro));
		currentCinematic = 0;
	}

	/// <summary>
	/// Saves the current weapon, closes the shutter and clears the gameplay objects. It then builds
	/// a fixed camera and places the two characters. Once the shutter is open and half a second has
	/// passed, it sets currentCinematic to 1, opens the boss-start dialogue and runs the line-0
	/// actions.
	/// </summary>
	public virtual IEnumerator StartBossCinematic ()
	{
		if (Weapon.Instance != null) 
		{
			lastWeaponID = Weapon.Instance.activeWeaponID;
			// When the active weapon ID is 14, the weapon recorded before it is saved instead.
			if (lastWeaponID == 14) 
			{
				lastWeaponID = Weapon.Instance.lastActiveWeaponID;
			}
		}
		GameManager.Instance.timeCompressed = false;
		yield return StartCoroutine(CloseShutter());
		GUIManager.Instance.ShutterPercentage(0);
		// Not awaited. If the ufo view is on, ClearToCinematic waits a frame first, so its
		// destroys can land after the new camera exists. It destroys the "Main Camera" object by
		// name, and the new camera is named "Cinematic Camera", so it is left alone.
		StartCoroutine(ClearToCinematic());
		CreateCinematicCamera();
		SetCinematicCamera(new Vector3(-0.5f, 1, -2.5f), new Vector3(25, 0, 0), 65);
		GUIManager.Instance.EnableCinematicLayout();
		SetKatyCinematics(new Vector3(-0.5f, 0, 0), new Vector3(0, 110, 0));
		SetDuncanCinematics(new Vector3(0.55f, 0, -0.3f), new Vector3(0, 290, 0));
		yield return StartCoroutine(OpenShutter());
		yield return new WaitForSeconds (0.5f);
		currentCinematic = 1;
		GUIManager.Instance.ActivateDialogue(dialogueBossStart);
		StartCoroutine(CheckCinematicAction(0));
	}

	/// <summary>
	/// Follows the same steps as the boss-start cutscene, but it first waits 2 seconds, places the
	/// plane as well, and sets currentCinematic to 2. Neither CheckCinematicAction nor EndDialogue
	/// has a branch for 2. Its lines therefore only update lastDialogueLine, and its end only
	/// resets that value.
	/// </summary>
	public virtual IEnumerator StartBossEndCinematic ()
	{
		GameManager.Instance.timeCompressed = false;
		yield return new WaitForSeconds (2);
		yield return StartCoroutine(CloseShutter());
		GUIManager.Instance.ShutterPercentage(0);
		StartCoroutine(ClearToCinematic());
		CreateCinematicCamera();
		SetCinematicCamera(new Vector3(-4, 1.6f, -4.8f), new Vector3(23, 27, 0), 70);
		GUIManager.Instance.EnableCinematicLayout();
		SetAvionProfesorCinematics(new Vector3(-4, 0, -1), new Vector3(0, 160, 0));
		SetKatyCinematics(new Vector3(-2, 0, -1.9f), new Vector3(0, 140, 0));
		SetDuncanCinematics(new Vector3(-1.2f, 0, -2.55f), new Vector3(0, -50, 0));
		yield return StartCoroutine(OpenShutter());
		yield return new WaitForSeconds (0.5f);
		currentCinematic = 2;
		GUIManager.Instance.ActivateDialogue(dialogueBossEnd);
		StartCoroutine(CheckCinematicAction(0));
	}

	/// <summary>
	/// Does nothing once the player is dead. Otherwise it hides the controls, shows the advice and
	/// flips GameManager's advice flag, which EndDialogue checks first.
	/// </summary>
	public virtual void StartAdvice (Dialogue[] advice)
	{
		if (MIRODEX_Animator.Instance.State != CharacterState.Dead) 
		{
			GUIManager.Instance.HideControls();
			GUIManager.Instance.ActivateDialogue(advice);
			GameManager.Instance.ToogleAdvice();
		}
	}

	public virtual IEnumerator CheckCinematicAction (int line)
	{
		if (currentCinematic == 0) 
		{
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
				SetAvionProfesorCinematics(new Vector3(-5.5f, 2.5f, 0.5f), new Vector3(35, 120, 0));
				avionProfesorActions.StartCoroutine(avionProfesorActions.MovePlane(new Vector3(-4, 0.05f, -0.9f), new Vector3(0, 120, 0), 0.25f));
				katyCinematicsInstance.animation.CrossFade("IdleLight");
				katyActions.EnemyBubbleUp(2, 0.1f, 1);
				duncanActions.EnemyBubbleUp(2, 0.1f, 1);
				katyActions.StartCoroutine(katyActions.ApplyStaticRotation(128, 0.1f));
				duncanActions.StartCoroutine(duncanActions.ApplyStaticRotation(-31, 0.1f));
			}
			if (line == 5 && lastDialogueLine != line) 
			{
				katyActions.rotating = false;
			}
			if (line == 6 && lastDialogueLine != line) 
			{
				duncanCinematicsInstance.animation.CrossFade("Talk");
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
			if (line == 4 && lastDialogueLine != line) 
			{
				katyActions.rotating = false;
				duncanActions.rotating = false;
				// The dialogue stays hidden through the timed steps below (0.75 + 0.5 + 0.5 + 5
				// seconds) and is shown again at the end.
				GUIManager.Instance.HideDialogue();
				SetUfoCinematics(new Vector3(6, 3, 1.3f), new Vector3(0, 0, 30));
				yield return null;
				katyCinematicsInstance.animation.CrossFade("RunLight", 0.15f);
				// Each character runs to a point 2 units (Katy) or 3 units (Duncan) ahead of where
				// it faces, with 0.5 passed to MoveCharacterTo, while the camera moves with 0.5
				// passed to MoveCamera.
				katyActions.StartCoroutine(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position + katyCinematicsInstance.transform.forward * 2, 0.5f));
				duncanCinematicsInstance.animation.CrossFade("RunLight", 0.15f);
				duncanActions.StartCoroutine(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position + duncanCinematicsInstance.transform.forward * 3, 0.5f));
				((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0, 0.3f, -2.2f), new Vector3(350, 0, 0), 0.5f));
				yield return new WaitForSeconds (0.75f);
				ufoActions.StartCoroutine(ufoActions.MoveUfoTo(new Vector3(0, 0, 1), 9, 9, 5));
				yield return new WaitForSeconds (0.5f);
				// The explosion spawns at the world origin and is pitched to -90 degrees on x.
				explosionInstance = (GameObject)Instantiate(explosionPrefab, Vector3.zero, Quaternion.identity);
				Quaternion quaternion =explosionInstance.transform.rotation;
Vector3 eulerAngles=quaternion.eulerAngles;
 eulerAngles.x=-90;
quaternion.eulerAngles=eulerAngles;
 explosionInstance.transform.rotation=quaternion;
				yield return new WaitForSeconds (0.5f);
				// The ufo cutscene model is removed half a second after the explosion, and the
				// boss model takes its place at (0, 0, 1), turned 180 degrees.
				Destroy(ufoCinematicsInstance);
				SetBossCinematics(new Vector3(0, 0, 1), new Vector3(0, 180, 0));
				yield return new WaitForSeconds (5);
				((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0, 0.25f, -1.5f), new Vector3(358, 0, 0), 0.5f));
				GUIManager.Instance.ShowDialogue();
			}
		}
		lastDialogueLine = line;
	}

	/// <summary>
	/// Runs when a dialogue ends. An open advice comes first: controls are restored and the advice
	/// flag is flipped back, and the method returns before lastDialogueLine is reset. Otherwise the
	/// end of the intro leads to story mode and the end of the boss start leads to boss mode. Both
	/// paths first close the shutter and remove objects tagged "Cinematic".
	/// </summary>
	public virtual IEnumerator EndDialogue ()
	{
		if (GameManager.Instance.showingAdvice) 
		{
			GUIManager.Instance.ShowControls();
			GameManager.Instance.ToogleAdvice();
			yield break;
		}
		if (currentCinematic == 0) 
		{
			yield return StartCoroutine(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			ClearToGame();
			StartCoroutine(StartGameMode());
		}
		if (currentCinematic == 1) 
		{
			yield return StartCoroutine(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			ClearToGame();
			StartCoroutine(StartBossMode());
		}
		// The reset lets the next dialogue's first line pass the repeat check even when its index
		// equals the last one handled.
		lastDialogueLine = -1;
	}

	public virtual IEnumerator StartGameMode ()
	{
		BufferCameraInstance = (GameObject)Instantiate(BufferCamera);
		Destroy(cinematicCamera);
		GUIManager.Instance.ShutterPercentage(0);
		yield return StartCoroutine(ObjectPreloader());
		GUIManager.Instance.EnableGamingLayout(0);
		Destroy(BufferCameraInstance);
		SetPlayer(new Vector3(0, 1, -3));
		SetAircraft(new Vector3(-4, 1.75f, -1));
		while (!characterReady) 
		{
			yield return null;
		}
		SetUfo(new Vector3(0, 1.5f, -13));
		// Runs after SetUfo, so ufoInstance is set and SetHits also passes the enemy frequencies
		// for the current stage to the Ufo.
		SetHits();
		characterReady = false;
		gameModeStory = true;
		gameModeBoss = false;
		yield return StartCoroutine(OpenShutter());
	}

	/// <summary>
	/// Works like StartGameMode, but uses gaming layout 1 and spawns the boss instead of a ufo.
	/// SetHits runs before the wait; ClearToCinematic has removed the ufo by then, so only the
	/// Professor tables and the bar limits update. After the wait it restores the weapon saved by
	/// StartBossCinematic and passes -1 to SetActiveSecondaryWeapon.
	/// </summary>
	public virtual IEnumerator StartBossMode ()
	{
		BufferCameraInstance = (GameObject)Instantiate(BufferCamera);
		Destroy(cinematicCamera);
		GUIManager.Instance.ShutterPercentage(0);
		yield return StartCoroutine(ObjectPreloader());
		GUIManager.Instance.EnableGamingLayout(1);
		Destroy(BufferCameraInstance);
		SetPlayer(new Vector3(0, 1, -4));
		SetAircraft(new Vector3(-4, 1.75f, -1));
		SetBoss(new Vector3(0, 0, 0), new Vector3(0, 180, 0));
		SetHits();
		while (!characterReady) 
		{
			yield return null;
		}
		if (lastWeaponID != -1) 
		{
			Weapon.Instance.SetActiveWeapon(lastWeaponID);
		}
		Weapon.Instance.SetActiveSecondaryWeapon(-1);
		characterReady = false;
		gameModeStory = false;
		gameModeBoss = true;
		yield return StartCoroutine(OpenShutter());
	}

	/// <summary>
	/// Sets the flag that the setup loops poll. The loops clear it once they pass.
	/// </summary>
	public virtual void CharacterReady ()
	{
		characterReady = true;
	}

	/// <summary>
	/// Creates each preload prefab once and destroys it again. Each of the four named prefabs also
	/// runs its effect for a single frame, so each of them costs one frame. Names are compared on
	/// the prefab asset, which has no "(Clone)" suffix.
	/// </summary>
	public virtual IEnumerator ObjectPreloader ()
	{
		GameObject instance;
		instance = null;
		for (int index = 0; index < preloadPrefab.Length; index++) 
		{
			instance = (GameObject)Instantiate(preloadPrefab[index]);
			if (preloadPrefab[index].name=="explosion") 
			{
				((Explosion)instance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion)instance.GetComponent(typeof(Explosion))).Explode(60, 60));
				yield return null;
				Destroy(instance);
			}
			if (preloadPrefab[index].name=="damageText") 
			{
				((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).target = instance.transform;
				((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).StartCoroutine(((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).Up(10, 0.1f, 0.1f));
				yield return null;
				Destroy(instance);
			}
			if (preloadPrefab[index].name=="enemyBubble") 
			{
				((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).target = instance.transform;
				((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).StartCoroutine(((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).Up(1, 1, 1));
				yield return null;
				Destroy(instance);
			}
			if (preloadPrefab[index].name=="enemyLifeBar") 
			{
				((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).target = instance.transform;
				((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine(((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).Up(1, 1, 1));
				yield return null;
				Destroy(instance);
			}
			Destroy(instance);
		}
	}

	/// <summary>
	/// Creates the plane model, places it and sets its rotation axis by axis, then stores its
	/// CinematicActions for later calls. A second call replaces the stored references without
	/// destroying the earlier instance. The four Set*Cinematics methods below follow the same
	/// pattern.
	/// </summary>
	public virtual void SetAvionProfesorCinematics (Vector3 position, Vector3 rotation)
	{
		avionProfesorCinematicsInstance = (GameObject)Instantiate(avionProfesorCinematics);
		avionProfesorCinematicsInstance.gameObject.name="avionProfesorCinematics";
		avionProfesorCinematicsInstance.transform.position = position;
		Quaternion quaternion = avionProfesorCinematicsInstance.transform.rotation;
		Vector3 euler = quaternion.eulerAngles;
		euler.x = rotation.x;
		quaternion.eulerAngles = euler;
		avionProfesorCinematicsInstance.transform.rotation = quaternion;
		quaternion = avionProfesorCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.y = rotation.y;
		quaternion.eulerAngles = euler;
		avionProfesorCinematicsInstance.transform.rotation = quaternion;
		quaternion = avionProfesorCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.z = rotation.z;
		quaternion.eulerAngles = euler;
		avionProfesorCinematicsInstance.transform.rotation = quaternion;
		avionProfesorActions = (CinematicActions)avionProfesorCinematicsInstance.GetComponent(typeof(CinematicActions));
	}

	/// <summary>
	/// Creates Katy's model and keeps the model and its CinematicActions, which
	/// CheckCinematicAction uses.
	/// </summary>
	public virtual void SetKatyCinematics (Vector3 position, Vector3 rotation)
	{
		katyCinematicsInstance = (GameObject)Instantiate(katyCinematics);
		katyCinematicsInstance.gameObject.name="katyCinematics";
		katyCinematicsInstance.transform.position = position;
		Quaternion quaternion = katyCinematicsInstance.transform.rotation;
		Vector3 euler = quaternion.eulerAngles;
		euler.x = rotation.x;
		quaternion.eulerAngles = euler;
		katyCinematicsInstance.transform.rotation = quaternion;
		quaternion = katyCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.y = rotation.y;
		quaternion.eulerAngles = euler;
		katyCinematicsInstance.transform.rotation = quaternion;
		quaternion = katyCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.z = rotation.z;
		quaternion.eulerAngles = euler;
		katyCinematicsInstance.transform.rotation = quaternion;
		katyActions = (CinematicActions)katyCinematicsInstance.GetComponent(typeof(CinematicActions));
	}

	/// <summary>
	/// Creates Duncan's model and keeps the model and its CinematicActions, which
	/// CheckCinematicAction uses.
	/// </summary>
	public virtual void SetDuncanCinematics (Vector3 position, Vector3 rotation)
	{
		duncanCinematicsInstance = (GameObject)Instantiate(duncanCinematics);
		duncanCinematicsInstance.gameObject.name="duncanCinematics";
		duncanCinematicsInstance.transform.position = position;
		Quaternion quaternion = duncanCinematicsInstance.transform.rotation;
		Vector3 euler = quaternion.eulerAngles;
		euler.x = rotation.x;
		quaternion.eulerAngles = euler;
		duncanCinematicsInstance.transform.rotation = quaternion;
		quaternion = duncanCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.y = rotation.y;
		quaternion.eulerAngles = euler;
		duncanCinematicsInstance.transform.rotation = quaternion;
		quaternion = duncanCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.z = rotation.z;
		quaternion.eulerAngles = euler;
		duncanCinematicsInstance.transform.rotation = quaternion;
		duncanActions = (CinematicActions)duncanCinematicsInstance.GetComponent(typeof(CinematicActions));
	}

	/// <summary>
	/// Creates the ufo model for the boss-start crash. CheckCinematicAction destroys it when the
	/// boss model appears.
	/// </summary>
	public virtual void SetUfoCinematics (Vector3 position, Vector3 rotation)
	{
		ufoCinematicsInstance = (GameObject)Instantiate(ufoCinematics);
		ufoCinematicsInstance.gameObject.name="ufoCinematics";
		ufoCinematicsInstance.transform.position = position;
		Quaternion quaternion = ufoCinematicsInstance.transform.rotation;
		Vector3 euler = quaternion.eulerAngles;
		euler.x = rotation.x;
		quaternion.eulerAngles = euler;
		ufoCinematicsInstance.transform.rotation = quaternion;
		quaternion = ufoCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.y = rotation.y;
		quaternion.eulerAngles = euler;
		ufoCinematicsInstance.transform.rotation = quaternion;
		quaternion = ufoCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.z = rotation.z;
		quaternion.eulerAngles = euler;
		ufoCinematicsInstance.transform.rotation = quaternion;
		ufoActions = (CinematicActions)ufoCinematicsInstance.GetComponent(typeof(CinematicActions));
	}

	/// <summary>
	/// Creates the boss model with a CinematicActions reference kept in bossActions.
	/// </summary>
	public virtual void SetBossCinematics (Vector3 position, Vector3 rotation)
	{
		bossCinematicsInstance = (GameObject)Instantiate(bossCinematics);
		bossCinematicsInstance.gameObject.name="bossCinematics";
		bossCinematicsInstance.transform.position = position;
		Quaternion quaternion = bossCinematicsInstance.transform.rotation;
		Vector3 euler = quaternion.eulerAngles;
		euler.x = rotation.x;
		quaternion.eulerAngles = euler;
		bossCinematicsInstance.transform.rotation = quaternion;
		quaternion = bossCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.y = rotation.y;
		quaternion.eulerAngles = euler;
		bossCinematicsInstance.transform.rotation = quaternion;
		quaternion = bossCinematicsInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.z = rotation.z;
		quaternion.eulerAngles = euler;
		bossCinematicsInstance.transform.rotation = quaternion;
		bossActions = (CinematicActions)bossCinematicsInstance.GetComponent(typeof(CinematicActions));
	}

	/// <summary>
	/// Spawns the selected player with no rotation and points MIRODEX_Camera at it and at its
	/// "targetLookAt" child.
	/// </summary>
	public virtual void SetPlayer (Vector3 position)
	{
		characterInstance = (GameObject)Instantiate(GameManager.Instance.selectedPlayer, position, Quaternion.identity);
		MIRODEX_Camera.Instance.character = characterInstance.transform;
		MIRODEX_Camera.Instance.TargetLookAt = characterInstance.transform.FindChild("targetLookAt");
	}

	/// <summary>
	/// Spawns the aircraft and gives its Professor component the waypoint data, without
	/// waypointsRadiusToCheck. It then names the object "Aircraft" and starts StartAircraft.
	/// </summary>
	public virtual void SetAircraft (Vector3 position)
	{
		aircraftInstance = (GameObject)Instantiate(aircraftPrefab, position, Quaternion.identity);
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).numberOfWaypoints = numberOfWaypoints;
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypoints = waypoints;
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypointsSpawnRadius = waypointsSpawnRadius;
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypointsAreaToCalculateDistribution = waypointsAreaToCalculateDistribution;
		aircraftInstance.gameObject.name="Aircraft";
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).StartCoroutine(((Professor)aircraftInstance.GetComponent(typeof(Professor))).StartAircraft());
	}

	/// <summary>
	/// Spawns the ufo, gives its Ufo component all four waypoint values, names it "ufo", starts
	/// StartUfo and sets it as the camera's ufo target.
	/// </summary>
	public virtual void SetUfo (Vector3 position)
	{
		ufoInstance = (GameObject)Instantiate(ufoPrefab, position, Quaternion.identity);
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).numberOfWaypoints = numberOfWaypoints;
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypoints = waypoints;
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsSpawnRadius = waypointsSpawnRadius;
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsRadiusToCheck = waypointsRadiusToCheck;
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsAreaToCalculateDistribution = waypointsAreaToCalculateDistribution;
		ufoInstance.gameObject.name="ufo";
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).StartCoroutine(((Ufo)ufoInstance.GetComponent(typeof(Ufo))).StartUfo());
		MIRODEX_Camera.Instance.ufo = ufoInstance.transform;
	}

	/// <summary>
	/// Spawns the gameplay boss at the given position and sets its rotation axis by axis, as in
	/// SetCinematicCamera.
	/// </summary>
	public virtual void SetBoss (Vector3 position, Vector3 rotation)
	{
		bossInstance = (GameObject)Instantiate(bossPrefab, position, Quaternion.identity);
		Quaternion quaternion = bossInstance.transform.rotation;
		Vector3 euler = quaternion.eulerAngles;
		euler.x = rotation.x;
		quaternion.eulerAngles = euler;
		bossInstance.transform.rotation = quaternion;
		quaternion = bossInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.y = rotation.y;
		quaternion.eulerAngles = euler;
		bossInstance.transform.rotation = quaternion;
		quaternion = bossInstance.transform.rotation;
		euler = quaternion.eulerAngles;
		euler.z = rotation.z;
		quaternion.eulerAngles = euler;
		bossInstance.transform.rotation = quaternion;
		bossInstance.gameObject.name="boss";
	}

	/// <summary>
	/// Adds points, clamps points/max to 0–1, and shows the result as 0–100. With a max of 150,
	/// adding 75 to an empty bar gives 0.5, or 50. When specialSpawnInBar is 4, the 0.25 and 0.5
	/// thresholds are then met, so two specials spawn the first time and the flags stop repeats.
	/// </summary>
	public virtual void AddRocketBar (int value)
	{
		float percentage = 0;
		rocketBarPoints += value;
		percentage = Mathf.Clamp (UnityBuiltins.parseFloat(rocketBarPoints) / UnityBuiltins.parseFloat(rocketBarMaxPoints), 0, 1);
		GUIManager.Instance.rocketBar.setPercentage(percentage * 100);
		for (int index = 0; index < specialSpawnInBar; index++) 
		{
			// Spawn thresholds are the equal fractions index+1 over specialSpawnInBar. With
			// specialSpawnInBar 4 they are 0.25, 0.5, 0.75 and 1.0, each reached inclusively.
			if (percentage >= (UnityBuiltins.parseFloat(index + 1) / UnityBuiltins.parseFloat(specialSpawnInBar))) 
			{
				if (specialSpawnChecks[index] != true)
				{
					Ufo.Instance.StartCoroutine(Ufo.Instance.SpawnSpecial());
					specialSpawnChecks[index] = true;
				}
			}
		}
		// Clamp returns exactly 1 once points reach the max, so the equality holds. While the bar
		// stays full, every call shows the advice and spawns a launcher unless an object named
		// "ufoRocketLauncher(Clone)" is already in the scene.
		if (percentage == 1 && GameObject.Find("ufoRocketLauncher(Clone)") == null) 
		{
			StartAdvice(advise1);
			Professor.Instance.SpawnUfoRocketLauncher();
		}
	}

	/// <summary>
	/// Empties the bar display. The spawn flags stay as they are; Hit is what clears them.
	/// </summary>
	public virtual void ResetRocketBar ()
	{
		float percentage = 0;
		rocketBarPoints = 0;
		percentage = Mathf.Clamp (UnityBuiltins.parseFloat(rocketBarPoints) / UnityBuiltins.parseFloat(rocketBarMaxPoints),0,1);
		GUIManager.Instance.rocketBar.setPercentage(percentage * 100);
	}

	/// <summary>
	/// Moves to the next stage. SetHits may change specialSpawnInBar, so the flags are reallocated
	/// after it, at the new count. For example, going from stage 0 to stage 1 gives 5 flags instead
	/// of 4.
	/// </summary>
	public virtual void Hit ()
	{
		ufoHits++;
		SetHits();
		specialSpawnChecks = new bool[specialSpawnInBar];
		for (int index = 0; index < specialSpawnInBar; index++) 
		{
			specialSpawnChecks[index] = false;
		}
	}

	/// <summary>
	/// For ufoHits 0 to 2, it picks that stage's rows and limits. ufoHits 1 gives a max of 200 and
	/// 5 thresholds. From 3 on, the Professor keeps getting the row for stage 2, while the bar
	/// limits and the Ufo's table stay unchanged.
	/// </summary>
	public virtual void SetHits ()
	{
		if (ufoInstance != null && ufoHits < 3) 
		{
			// Only when a gameplay ufo exists. Elements of the UnityScript Array are untyped, so
			// Coerce turns each row back into an Array.
			Ufo.Instance.SetNewEnemiesFrecuencies((Array)RuntimeServices.Coerce(enemiesFrecuenciesPerBar[ufoHits], typeof(Array)));
		}
		if (ufoHits < 3) 
		{
			Professor.Instance.SetNewFrecuencies((Array)RuntimeServices.Coerce(itemsFrecuenciesPerBar[ufoHits], typeof(Array)), (Array)RuntimeServices.Coerce(weaponsFrecuenciesPerBar[ufoHits], typeof(Array)));
			rocketBarMaxPoints = rocketBarMaxPointsNumber[ufoHits];
			specialSpawnInBar = specialSpawnInBarNumber[ufoHits];
		}
		else 
		{
			Professor.Instance.SetNewFrecuencies((Array)RuntimeServices.Coerce(itemsFrecuenciesPerBar[2], typeof(Array)),((Array)RuntimeServices.Coerce(weaponsFrecuenciesPerBar[2], typeof(Array))));
		}
	}

	/// <summary>
	/// Turns the ufo camera view off first and waits a frame so the camera drops it before the ufo
	/// goes. The aircraft, ufo and player are then removed with DestroyImmediate, so they are gone
	/// in this frame. The "Main Camera" object is removed with a deferred Destroy.
	/// </summary>
	public virtual IEnumerator ClearToCinematic ()
	{
		GameObject[] enemies = null;
		enemies = GameObject.FindGameObjectsWithTag("Enemy");
		if (MIRODEX_Camera.Instance.ufoView) 
		{
			MIRODEX_Camera.Instance.ufoView = false;
			yield return null;
		}
		DestroyImmediate(aircraftInstance);
		if (ufoInstance != null) 
		{
			DestroyImmediate(ufoInstance);
		}
		DestroyImmediate(characterInstance);
		Destroy(GameObject.Find("Main Camera"));
		DestroyAllObjectsWithTag("Enemy");
		DestroyAllObjectsWithTag("Item");
		DestroyAllObjectsWithTag("Weapon");
		DestroyAllObjectsWithTag("WeaponStrange");
		DestroyAllObjectsWithTag("Boss");
	}

	/// <summary>
	/// Removes every object tagged "Cinematic" when a cutscene hands over to gameplay.
	/// </summary>
	public virtual void ClearToGame ()
	{
		DestroyAllObjectsWithTag("Cinematic");
	}

	/// <summary>
	/// Respawns the player in whichever mode is active. In story mode, it reads ufoHits from the
	/// live ufo before clearing, and afterwards restores that hit count on the new ufo and pulls
	/// the rocket bar back to a checkpoint. In boss mode, it rebuilds the scene with the boss and
	/// applies the stage limits. In both modes, it tells the enemies, waits deadWaitTime seconds
	/// behind the shutter and waits for CharacterReady before opening the shutter.
	/// </summary>
	public virtual IEnumerator PlayerDead ()
	{
		GameObject[] enemies = null;
		int index = default(int);
		GameManager.Instance.timeCompressed = false;
		if (gameModeStory) 
		{
			ufoHits = Ufo.Instance.hits;
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			// The PlayerDead message is sent in the loop's iterator clause, so each enemy is
			// logged before it is notified.
			for (index = 0; index < enemies.Length; enemies[index].SendMessage("PlayerDead", 0, SendMessageOptions.DontRequireReceiver), index++) 
			{
				Debug.Log(enemies[index].name);
			}
			yield return new WaitForSeconds (deadWaitTime);
			yield return StartCoroutine(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			// Awaited here, unlike in the cutscene starts, so the old objects are gone before the
			// respawns.
			yield return StartCoroutine(ClearToCinematic());
			SetPlayer(new Vector3(0, 1, -3));
			Weapon.Instance.ClearSecondaryWeapon();
			GUIManager.Instance.lifeBar.setPercentage(100);
			SetAircraft(new Vector3(-4, 1.75f, -1));
			SetUfo(new Vector3(0, 1.5f, -13));
			Ufo.Instance.SetHits(ufoHits);
			SetHits();
			// Runs after SetHits so that the checkpoint uses this stage's rocketBarMaxPoints.
			CalculateRocketBarCheckPoint();
			while (!characterReady) 
			{
				yield return null;
			}
			characterReady = false;
			yield return StartCoroutine(OpenShutter());
		}
		if (gameModeBoss) 
		{
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			for (index = 0; index < enemies.Length; index++) 
			{
				enemies[index].SendMessage("PlayerDead", 0);
			}
			yield return new WaitForSeconds (deadWaitTime);
			yield return StartCoroutine(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			yield return StartCoroutine(ClearToCinematic());
			GUIManager.Instance.EnableGamingLayout(1);
			Destroy(BufferCameraInstance);
			SetPlayer(new Vector3(0, 1, -3));
			SetAircraft(new Vector3(-4, 1.75f, -1));
			SetHits();
			SetBoss(new Vector3(0, 0, 0), new Vector3(0, 180, 0));
			while (!characterReady) 
			{
				yield return null;
			}
			characterReady = false;
			gameModeStory = false;
			gameModeBoss = true;
			yield return StartCoroutine(OpenShutter());
		}
	}

	/// <summary>
	/// Takes one snapshot of the tagged objects and removes them at once. A search for the same tag
	/// later in the frame therefore finds none of them.
	/// </summary>
	public virtual void DestroyAllObjectsWithTag (string tag)
	{
		GameObject[] objects = null;
		objects = GameObject.FindGameObjectsWithTag(tag);
		for (int index = 0; index < objects.Length; index++) 
		{
			DestroyImmediate(objects[index]);
		}
	}

	/// <summary>
	/// Rounds the bar down to a checkpoint: below 0.333 it becomes 0, from 0.333 up to 0.666 it
	/// becomes 0.333·max, and from 0.666 on it becomes 0.666·max. With a max of 200 and 150 points,
	/// 0.75 becomes 133.2. All three tests use the fraction taken at the start, so only one branch
	/// runs. AddRocketBar(0) then redraws the bar and checks the thresholds again.
	/// </summary>
	public virtual void CalculateRocketBarCheckPoint ()
	{
		float percentage = Mathf.Clamp (UnityBuiltins.parseFloat(rocketBarPoints) / UnityBuiltins.parseFloat(rocketBarMaxPoints), 0, 1);
		if (!(percentage < 0) && !(percentage >= 0.333f)) 
		{
			rocketBarPoints = 0;
			AddRocketBar(0);
		}
		if (!(percentage < 0.333f) && !(percentage >= 0.666f)) 
		{
			rocketBarPoints = 0.333f * rocketBarMaxPoints;
			AddRocketBar(0);
		}
		if (!(percentage < 0.666f) && !(percentage > 1)) 
		{
			rocketBarPoints = 0.666f * rocketBarMaxPoints;
			AddRocketBar(0);
		}
	}

	public virtual void Main () {}

}
