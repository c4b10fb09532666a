using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Stage1Manager:MonoBehaviour{
	
	public GameObject BufferCamera;//Camara por defecto
	GameObject BufferCameraInstance;//Instancia de la camara por defecto
	
	public bool gameModeStory;//Modo de juego Story
	public bool gameModeBoss;//Modo de juego Boss
	
	public int ufoHits; //Valor que muestra la cantidad de hits que ha recibido el ufo
	public int lastWeaponID =-1; //Valor del ultimo arma equipada por el jugador
	
	public int[] specialSpawnInBarNumber = new int[3]; //Numero de enemigos especiales que apareceran en la barra cohete
	public int specialSpawnInBar = 3;//Numero de enemigos especiales que apareceran en la barra cohete
	public bool[] specialSpawnChecks; //Booleano para controlar que solo aparezca el enemigo especial una vez en cada parte de la barra cohete
	
	public Array enemiesFrecuenciesPerBar; //Array con las frecuencias de aparicion de enemigos para cada una de las 3 barras de la barra cohete
	
	public Array itemsFrecuenciesPerBar; //Array con las frecuencias de aparicion de items para cada una de las 3 barras de la barra cohete
	
	public Array weaponsFrecuenciesPerBar; //Array con las frecuencias de apartación de armas para cada una de las 3 barras de la barra cohete
	
	GameObject cinematicCamera; //Objeto camara para las cinematicas
	public AnimationClip[] cinematicIntro = new AnimationClip[2]; //Array de animaciones de camara para la cinematica de intro
	public int currentCinematic; //Cinematica actual
	
	public int lastDialogueLine =-1;  //Ultima linea de dialogo recibida
	public Dialogue[] dialogueIntro = new Dialogue[9]; //Array de dialogos de la intro
	public Dialogue[] dialogueBossStart = new Dialogue[5]; //Array de dialogos de la intro del boss
	public Dialogue[] dialogueBossEnd = new Dialogue[1]; //Array de dialogos del unal de la cienmatica final
	public Dialogue[] advise1 = new Dialogue[2]; //Dialogo de consejo
	
	public int numberOfWaypoints;//Numero de waypoints en el nivel
	public GameObject[] waypoints; //GameObjects de waypoints
	public float[] waypointsSpawnRadius; //Radio especificado para spawnear objetos alrededor del waypoint
	public float[] waypointsRadiusToCheck; //Radio de chequeo del waypoint
	public float[] waypointsAreaToCalculateDistribution; //Area de para calcular distribucion de objetos
	
	public StoryStartPositions storyStartPositions;//Posiciones de inicio de Story Mode
	
	public GameObject katyCinematics; //GameObject3D de Katy para cinematica
	GameObject katyCinematicsInstance; //Instancia de Katy para cinematica
	CinematicActions katyActions; //Manejador de acciones para cinematica
	
	public GameObject duncanCinematics;//GameObject3D de Duncan para cinematica
	GameObject duncanCinematicsInstance;//Instancia de Duncan para cinematica
	CinematicActions duncanActions; //Manejador de acciones para cinematica
	
	public GameObject avionProfesorCinematics;//GameObject3D de avionProfesor para cinematica
	GameObject avionProfesorCinematicsInstance;//Instancia de avionProfesor para cinematica
	CinematicActions avionProfesorActions;//Manejador de acciones para cinematica
	
	public GameObject ufoCinematics; //GameObject3D de Ufo para cinematica
	GameObject ufoCinematicsInstance; //Instancia de Ufo para cinematica
	CinematicActions ufoActions; //Manejador de acciones para cinematica
	
	public GameObject bossCinematics; //GameObject3D de Boss para cinematica
	GameObject bossCinematicsInstance; //Instancia de Boss para cinematica
	CinematicActions bossActions; //Manejador de acciones para cinematica
	
	public GameObject explosionPrefab; //Prefab GameObject explosion para cinematica
	GameObject explosionInstance; //Instancia explosion para cinematica
	
	GameObject characterInstance; //Instancia del personaje seleccionado a jugar
	public bool characterReady = false; //Booleano autoexplicativo
	
	
	//Gameplay instances
	public GameObject[] preloadPrefab; //Array de prefabs a precargar
	public GameObject aircraftPrefab; //Prefab del avion
	GameObject aircraftInstance; //Instancia del avion
	public GameObject ufoPrefab; //Prefab del ufo
	GameObject ufoInstance; //Instancia del ufo
	public GameObject bossPrefab; //Prefab del Boss
	GameObject bossInstance; //Instancia del boss
	
	public int[] rocketBarMaxPointsNumber = new int[3]; //Array con valores de puntos de barra cohete
	public int rocketBarMaxPoints=100; //Puntos necesarios para llenar la barra cohete
	public float rocketBarPoints; //Puntos que posee la barra cohete
	
	public float deadWaitTime = 3.0f; //Tiempo a esperar cuando el personaje muere
	
	
	
	public virtual void Awake(){
		dialogueIntro[0].text 						= "Hola Katy!";
		dialogueIntro[0].character 				= Dialogue.Character.Duncan;
		dialogueIntro[1].text 						= "Duncan!, que estas haciendo aqui tan temprano?";
		dialogueIntro[1].character 				= Dialogue.Character.Katy;		
		dialogueIntro[2].text 						= "He venido a ver a tu padre, el profesor chiflado.. me rio mucho con sus investigaciones paranoicas sobre extraterrestres..!";
		dialogueIntro[2].character 				= Dialogue.Character.Duncan;												
		dialogueIntro[3].text 						= "No son paranoicas!, mi padre esta a punto de hacer un gran descubrimiento.. seguro! No esta para nada chiflado...";
		dialogueIntro[3].character 				= Dialogue.Character.Katy;		
		dialogueIntro[4].text 						= "AHHHHHHGG!!!";
		dialogueIntro[4].character 				= Dialogue.Character.Professor;		
		dialogueIntro[5].text 						= "Chicos!! Cuidado! Se aproxima un escuadron alienigena...";
		dialogueIntro[5].character 				= Dialogue.Character.Professor;
		dialogueIntro[6].text 						= "Menos mal que no era paranoide.. y que no estaba chiflado.";
		dialogueIntro[6].character 				= Dialogue.Character.Duncan;		
		dialogueIntro[7].text 						= "...";
		dialogueIntro[7].character 				= Dialogue.Character.Katy;		
		dialogueIntro[8].text 						= "Al contrario de lo que pensaba, no parecen ser muy pacificos ya que vienen armados hasta los dientes!!. Escuchadme, mantenedlos entretenidos mientras yo ideo un plan!.. os estare ayudando desde el avion!";
		dialogueIntro[8].character 				= Dialogue.Character.Professor;
		
		dialogueBossStart[0].text 						= "Bien hecho! va echando humo por todas partes.";
		dialogueBossStart[0].character 				= Dialogue.Character.Duncan;
		dialogueBossStart[1].text 						= "Si, creo que con eso es suficiente y se ira de aqui.";
		dialogueBossStart[1].character 				= Dialogue.Character.Katy;
		dialogueBossStart[2].text 						= "Seguro que huye y no vuelve mas.";
		dialogueBossStart[2].character 				= Dialogue.Character.Duncan;
		dialogueBossStart[3].text 						= "Quitaos de ahi!!! Se va a estrellar!!";
		dialogueBossStart[3].character 				= Dialogue.Character.Professor;
		dialogueBossStart[4].text 						= "El OVNI tenia un robot dentro! Cuidado chicos parece cabreado.";
		dialogueBossStart[4].character 				= Dialogue.Character.Professor;
		
		dialogueBossEnd[0].text 						= "Lo has derribado nos has salvado!";
		dialogueBossEnd[0].character 				= Dialogue.Character.Duncan;
		dialogueBossEnd[1].text 						= "Si, hemos vencido al robot!";
		dialogueBossEnd[1].character 				= Dialogue.Character.Katy;
		
		advise1[0].text = "En el helipuerto del observatorio te he dejado un arma para atacar al OVNI.";
		advise1[0].character = Dialogue.Character.Professor;
		
		
		//Inicializar el array			
		specialSpawnChecks = new bool[specialSpawnInBar];
		
		// One row per rocket-bar stage, selected by ufoHits 0..2. Each row sums to about 100, so
		// the entries read as percentages per enemy type.
		enemiesFrecuenciesPerBar = new Array() {
			new Array() {	80,0,0,0,0,0,0,20,0,0 }, //Barra de cohete 0 - 33.33%
			new Array() {	42.85f,21.42f,14.28f,0.0f,0.0f,0.0f,0.0f,21.42f,0.0f,0.0f }, //Barra de cohete 1 - 66.66%
			new Array() {	16.66f,22.22f,33.33f,0.0f,0.0f,0.0f,0.0f,27.77f,0.0f,0.0f } //Barra de cohete 2 - 100%
		};
		itemsFrecuenciesPerBar = new Array() {
			new Array() {	16.39f , 14.75f , 13.11f , 11.48f , 9.84f , 8.2f , 6.56f , 4.92f , 1.64f , 3.28f , 1.64f , 1.64f , 1.64f , 1.64f , 1.64f , 1.64f }, //Barra de cohete 0 - 33.33%
			
			new Array() {	13.33f , 15.0f , 13.33f , 11.67f , 10.0f , 8.33f , 6.67f , 5.0f , 1.67f , 3.33f , 2.5f , 1.67f , 1.67f , 1.67f , 2.5f , 1.67f }, //Barra de cohete 1 - 66.66%
			
			new Array() {	10.39f , 12.12f , 13.85f , 12.12f  , 10.39f , 8.66f , 6.93f , 5.19f , 2.6f , 3.46f , 3.46f , 2.6f , 2.16f , 1.73f , 2.6f , 1.73f } //Barra de cohete 2 - 100%
		};
		weaponsFrecuenciesPerBar = new Array() {
			new Array() {	0.0f , 16.36f , 10.91f , 1.82f , 0.0f , 1.82f , 0.0f , 0.0f , 0.0f , 0.0f , 14.55f , 0.0f , 0.0f , 0.0f , 18.18f , 13.64f , 13.64f , 9.09f }, //Barra de cohete 0 - 33.33%
			new Array() {	0.0f , 10.91f , 12.73f , 4.55f , 0.0f , 2.73f , 0.0f , 0.0f , 0.0f , 0.0f , 14.55f , 0.0f , 0.0f , 0.0f , 18.18f , 13.64f , 13.64f , 9.09f }, //Barra de cohete 1 - 66.66%
			new Array() {	0.0f , 6.45f , 12.9f , 8.6f , 1.08f , 6.45f , 4.3f , 0.0f , 0.0f , 0.0f , 17.2f , 0.0f , 0.0f , 0.0f , 16.13f , 10.75f , 10.75f , 5.38f } //Barra de cohete 2 - 100%
		};
		
		// Special-spawn counts per stage, indexed by ufoHits, like the bar sizes below.
		specialSpawnInBarNumber[0] = 4;
		specialSpawnInBarNumber[1] = 5;
		specialSpawnInBarNumber[2] = 6;
		
		rocketBarMaxPointsNumber[0] = 150;
		rocketBarMaxPointsNumber[1] = 200;
		rocketBarMaxPointsNumber[2] = 250;
		
		GetWaypoints();
		
	}
	
	//Almacena todos los waypoints en los arrays a utilizar
	public virtual void GetWaypoints(){
		// Waypoints must be named waypoint1..waypointN, with N equal to the number of objects
		// tagged Waypoints. If a name is missing, Find returns null and the next line throws.
		numberOfWaypoints = GameObject.FindGameObjectsWithTag("Waypoints").Length;
		waypoints = new GameObject[numberOfWaypoints];
		waypointsSpawnRadius = new float[numberOfWaypoints];
		waypointsRadiusToCheck = new float[numberOfWaypoints];
		waypointsAreaToCalculateDistribution = new float[numberOfWaypoints];
		
		for(int i=0;i<waypoints.Length;i++){
			GameObject w = GameObject.Find("waypoint"+(i+1));
			waypoints[i] = w;
			// The x scale is treated as a diameter, so half of it is the radius.
			waypointsSpawnRadius[i] = w.transform.localScale.x*0.5f;
			waypointsRadiusToCheck[i] = ((WaypointStats)w.GetComponent(typeof(WaypointStats))).areaToCheck*0.5f;
			// Circle area from the diameter stored in WaypointStats. Example: a diameter of 4
			// gives PI*2^2, about 12.57.
			waypointsAreaToCalculateDistribution[i] = Mathf.PI*Mathf.Pow(((WaypointStats)w.GetComponent(typeof(WaypointStats))).areaToCalculateDistribution*0.5f,2.0f);
		}
	}
	
	
	
	public virtual void Start(){
		GameManager.Instance.InGame();
		
		
			
		StartCoroutine_Auto(StarGameModeStory());
		
		
		
	}
	
	
	
	//Crea una camara para las cinematicas y les asigna valores predefinidos
	public virtual void CreateCinematicCamera(){
		
		// Tagged MainCamera and given an Animation component, so camera clips can be added to it
		// and it becomes the main camera.
		cinematicCamera = new GameObject("Cinematic Camera");
		cinematicCamera.AddComponent("Camera");
		cinematicCamera.AddComponent("GUILayer");
		cinematicCamera.AddComponent("Animation");
		
		cinematicCamera.tag = "MainCamera";
		cinematicCamera.camera.farClipPlane = 500;
		cinematicCamera.camera.renderingPath = RenderingPath.VertexLit;
		cinematicCamera.animation.playAutomatically = false;
		
	} 
	
	//Establece posición y rotación de la camara de cinematica
	public virtual void SetCinematicCamera(Vector3 position, Vector3 rotation,float fov){
		cinematicCamera.transform.position = position;
		SetRotationAxis(cinematicCamera.transform, 0, rotation.x);
		SetRotationAxis(cinematicCamera.transform, 1, rotation.y);
		SetRotationAxis(cinematicCamera.transform, 2, rotation.z);
		cinematicCamera.camera.fieldOfView = fov;
		// Adds the CinematicActions component that the boss cinematic later uses to move the
		// camera.
		cinematicCamera.AddComponent(typeof(CinematicActions));
	}
	
	//Establece un eje de la rotacion en angulos de euler
	void SetRotationAxis(Transform target, int axis, float value){
		// Writes a single Euler component and keeps the other two. Callers set x, then y, then z.
		Quaternion rot = target.rotation;
		Vector3 euler = rot.eulerAngles;
		euler[axis] = value;
		rot.eulerAngles = euler;
		target.rotation = rot;
	}
	
	//Agrega todas las animaciones pasadas como parámetro a la camara de cinematica
	public virtual IEnumerator SetCameraAnimations(AnimationClip[] animations){

		CreateCinematicCamera();
		
		for(int i=0;i<animations.Length;i++){
			// Clips are named by their index as a string. PlayAllCinematics plays them as "0", "1"
			// and so on, in that order.
			cinematicCamera.animation.AddClip(animations[i],i.ToString());
		}
		// Plays clip 0 for a single frame, so the camera starts in the first pose of that clip
		// before the shutter opens.
		cinematicCamera.animation.Play("0");
		yield return null;
		cinematicCamera.animation.Stop();
	}
	
	public virtual IEnumerator OpenShutter(){
		yield return GUIManager.Instance.StartCoroutine_Auto(GUIManager.Instance.OpenShutter());
	}
	
	public virtual IEnumerator CloseShutter(){
		yield return GUIManager.Instance.StartCoroutine_Auto(GUIManager.Instance.CloseShutter());
	}
	
	//Reproduce todas las animaciones agregadas a la camara de cinematica
	public virtual IEnumerator PlayAllCinematics(Dialogue[] endDialogue){
		
		int assignedCinematics = cinematicCamera.animation.GetClipCount();
		
		for(int i=0;i<assignedCinematics;i++){
			cinematicCamera.animation.Play(i.ToString());
			
			// Waits until 99 % of the clip has played, rather than the full length, to move on to
			// the next clip.
			while(cinematicCamera.animation[i.ToString()].normalizedTime < 0.99f){
				yield return null;
			
			}
			
			//El ultimo dialogo es distinto, hay que mostrarlo despues de acabar la cinematica				
			if(i == assignedCinematics-1){
				GUIManager.Instance.ActivateDialogue(endDialogue);
				StartCoroutine_Auto(CheckCinematicAction(0));
			}
			
			
		}
		
		
	}
	
	//Cinematica de intro
	public virtual IEnumerator StartIntroCinematic(){
		GameManager.Instance.timeCompressed = false;
		GUIManager.Instance.ShutterPercentage(0);
		
		SetKatyCinematics(new Vector3(-2.28f,0,-0.87f),new Vector3(0,135,0));
		SetDuncanCinematics(new Vector3(-1.6f,0,-1.4f),new Vector3(0,315,0));
		
		katyCinematicsInstance.animation["IdleLight"].speed = 0.9f;
		duncanCinematicsInstance.animation["IdleLight"].speed = 1;
		duncanCinematicsInstance.animation["IdleLight"].normalizedTime = 0.5f;
		duncanCinematicsInstance.animation.Play("Talk");
		yield return null;
		yield return StartCoroutine_Auto(SetCameraAnimations(cinematicIntro));
		yield return null;
		yield return StartCoroutine_Auto(OpenShutter());
		
		StartCoroutine_Auto(PlayAllCinematics(dialogueIntro));
		
		currentCinematic=0;
	}
	
	//Cinematica de aparicion del boss
	public virtual IEnumerator StartBossCinematic(){
	
		if( Weapon.Instance!=null ){
			lastWeaponID = Weapon.Instance.activeWeaponID;
	
	
			// Weapon 14 is swapped for the previously active weapon, because grenades cannot
			// defeat the boss. This ID is restored in StartBossMode.
			if(lastWeaponID == 14) //SI estubiera equipada la granada, ponemos el ultimo arma equipada como el lastweapon, el boss no se puede eliminar con granadas
				   lastWeaponID = Weapon.Instance.lastActiveWeaponID;
		}
		
		GameManager.Instance.timeCompressed = false;
		
		// The shutter closes before the scene is cleared, so the cleanup is not seen.
		yield return StartCoroutine_Auto(CloseShutter());
		GUIManager.Instance.ShutterPercentage(0);
		StartCoroutine_Auto(ClearToCinematic());
		CreateCinematicCamera();
		SetCinematicCamera(new Vector3(-0.5f,1.0f,-2.5f),new Vector3(25,0,0),65);
		
		GUIManager.Instance.EnableCinematicLayout();
		SetKatyCinematics(new Vector3(-0.5f,0,0),new Vector3(0,110,0));
		SetDuncanCinematics(new Vector3(0.55f,0,-0.3f),new Vector3(0,290,0));
		
		yield return StartCoroutine_Auto(OpenShutter());
		yield return new WaitForSeconds(0.5f);
		currentCinematic = 1;
		GUIManager.Instance.ActivateDialogue(dialogueBossStart);
		StartCoroutine_Auto(CheckCinematicAction(0));
	}
	
	//Cinematica de aparicion final
	public virtual IEnumerator StartBossEndCinematic(){
		GameManager.Instance.timeCompressed = false;
		yield return new WaitForSeconds(2);
		yield return StartCoroutine_Auto(CloseShutter());
		GUIManager.Instance.ShutterPercentage(0);
		StartCoroutine_Auto(ClearToCinematic());
		CreateCinematicCamera();
		
		SetCinematicCamera(new Vector3(-4.0f,1.6f,-4.8f),new Vector3(23,27,0),70);
		SetAvionProfesorCinematics(new Vector3(-4,0,-1),new Vector3(0,160,0));
		SetKatyCinematics(new Vector3(-2.0f,0,-1.9f),new Vector3(0,140,0));
		SetDuncanCinematics(new Vector3(-1.2f,0,-2.55f),new Vector3(0,-50,0));
		
		GUIManager.Instance.EnableCinematicLayout();
		yield return StartCoroutine_Auto(OpenShutter());
		yield return new WaitForSeconds(0.5f);
		currentCinematic = 2;
		GUIManager.Instance.ActivateDialogue(dialogueBossEnd);
		StartCoroutine_Auto(CheckCinematicAction(0));
	}
	
	//Adivertencia
	public virtual void StartAdvice(Dialogue[] advice){
		// No advice is shown while the character is dead.
		if( MIRODEX_Animator.Instance.State != CharacterState.Dead){ //Si personaje esta muerto no muestra
			GUIManager.Instance.HideControls();
			GUIManager.Instance.ActivateDialogue(advice);
			GameManager.Instance.ToogleAdvice();
		}
	}
	
	
	
	//Comprobador de acciones especiales (pasar de dialogo, sonidos ambiente, etc)
	public virtual IEnumerator CheckCinematicAction(int line){
		
		
		//CINEMATICASSSSSSSSSSSSSS
		if(currentCinematic == 0){
			// The check against lastDialogueLine stops a line's actions from running twice when
			// the same line is reported again.
			if(line == 1 && lastDialogueLine != line){
				katyCinematicsInstance.animation.CrossFade("Talk");
				katyActions.EnemyBubbleUp(1,0.1f,1);
				duncanCinematicsInstance.animation.CrossFade("IdleLight");
			}
			
				
			if(line == 2 && lastDialogueLine != line){
				duncanCinematicsInstance.animation.CrossFade("Talk");
				katyCinematicsInstance.animation.CrossFade("IdleLight");
			}
			if(line == 3 && lastDialogueLine != line){
				katyCinematicsInstance.animation.CrossFade("Talk");
				duncanCinematicsInstance.animation.CrossFade("IdleLight");
			}
				
			if(line == 4 && lastDialogueLine != line){
				SetAvionProfesorCinematics(new Vector3(-5.5f,2.5f,0.5f),new Vector3(35,120,0));
				avionProfesorActions.StartCoroutine_Auto(avionProfesorActions.MovePlane(new Vector3(-4,0.05f,-0.9f),new Vector3(0,120,0),0.25f));
				katyCinematicsInstance.animation.CrossFade("IdleLight");
				katyActions.EnemyBubbleUp(2,0.1f,1);
				duncanActions.EnemyBubbleUp(2,0.1f,1);
				katyActions.StartCoroutine_Auto(katyActions.ApplyStaticRotation(128,0.1f));
				duncanActions.StartCoroutine_Auto(duncanActions.ApplyStaticRotation(-31,0.1f));
			}
				
				
			if(line == 5 && lastDialogueLine != line)
				katyActions.rotating = false;
	
			if(line == 6 && lastDialogueLine != line){
				duncanCinematicsInstance.animation.CrossFade("Talk");
				katyActions.StartCoroutine_Auto(katyActions.ApplyStaticRotation(-128,0.1f));
			}
	
			if(line == 7 && lastDialogueLine != line){
				duncanCinematicsInstance.animation.CrossFade("IdleLight");
				katyActions.EnemyBubbleUp(3,0.1f,0.5f);
			}
	
			if(line == 8 && lastDialogueLine != line)
				katyActions.StartCoroutine_Auto(katyActions.ApplyStaticRotation(128,0.1f));
			
		}//fin de if(currentCinematic == 0)
		else if(currentCinematic == 1){
			
			if(line == 0 && lastDialogueLine != line){
				duncanCinematicsInstance.animation.CrossFade("Talk");
				katyCinematicsInstance.animation.CrossFade("IdleLight");
			}
			
			if(line == 1 && lastDialogueLine != line){
				katyCinematicsInstance.animation.CrossFade("Talk");
				duncanCinematicsInstance.animation.CrossFade("IdleLight");
			}
			
			if(line == 2 && lastDialogueLine != line){
				duncanCinematicsInstance.animation.CrossFade("Talk");
				katyCinematicsInstance.animation.CrossFade("IdleLight");
			}
			
			if(line == 3 && lastDialogueLine != line){
				duncanCinematicsInstance.animation.CrossFade("IdleLight");
				katyActions.EnemyBubbleUp(2,0.1f,1);
				duncanActions.EnemyBubbleUp(2,0.1f,1);
				katyActions.StartCoroutine_Auto(katyActions.ApplyStaticRotation(128,0.1f));
				duncanActions.StartCoroutine_Auto(duncanActions.ApplyStaticRotation(-52,0.1f));
			}
			
			// This line suspends the coroutine for about 7.25 seconds. lastDialogueLine is only
			// updated once the whole sequence has finished.
			if(line == 4 && lastDialogueLine != line){
				
				//BOSS INITIAL CINEMATIC;
				katyActions.rotating = false;
				duncanActions.rotating = false;
				GUIManager.Instance.HideDialogue();
				
				SetUfoCinematics(new Vector3(6,3,1.3f),new Vector3(0,0,30));
				// One frame passes so the new ufo position applies before the characters and the
				// camera react to it.
				yield return null; //Espero 1 frame para que se actualice la posicion del ufo -_-
				
				katyCinematicsInstance.animation.CrossFade("RunLight",0.15f);
				katyActions.StartCoroutine_Auto(katyActions.MoveCharacterTo(katyCinematicsInstance.transform.position+katyCinematicsInstance.transform.forward*2,0.5f));
				duncanCinematicsInstance.animation.CrossFade("RunLight",0.15f);
				duncanActions.StartCoroutine_Auto(duncanActions.MoveCharacterTo(duncanCinematicsInstance.transform.position+duncanCinematicsInstance.transform.forward*3,0.5f));
				
				((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).StartCoroutine_Auto(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0,0.3f,-2.2f),new Vector3(350,0,0),0.5f));
				
				yield return new WaitForSeconds(0.75f);
				ufoActions.StartCoroutine_Auto(ufoActions.MoveUfoTo(new Vector3(0,0,1),9,9,5.0f));
				yield return new WaitForSeconds(0.5f);
				
				explosionInstance = (GameObject)Instantiate(explosionPrefab,Vector3.zero,Quaternion.identity);
				SetRotationAxis(explosionInstance.transform, 0, -90);
				yield return new WaitForSeconds(0.5f);
				// The cinematic ufo is swapped for the boss model during the explosion.
				Destroy(ufoCinematicsInstance);
				SetBossCinematics(new Vector3(0,0,1),new Vector3(0,180,0));

				yield return new WaitForSeconds(5);
				( (CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions)) ).StartCoroutine_Auto(((CinematicActions)cinematicCamera.GetComponent(typeof(CinematicActions))).MoveCamera(new Vector3(0,0.25f,-1.5f),new Vector3(358,0,0),0.5f));
			
				GUIManager.Instance.ShowDialogue();
			}
			
		}//fin de if(currentCinematic == 1)
			
		
		// Remembered so that the next call can skip a repeated line. EndDialogue resets it to -1.
		lastDialogueLine = line;
	}
	
	
	
	//Terminar un dialogo, y limpiar GUIs etc
	public virtual IEnumerator EndDialogue(){
		//Si nos habian dado alguna advertencia y se acaba el dialogo
		if(GameManager.Instance.showingAdvice){
			GUIManager.Instance.ShowControls();
			GameManager.Instance.ToogleAdvice();
			yield break;
		}
		
		
		// currentCinematic selects the follow-up: 0 is the intro, which leads to story play; 1 is
		// the boss intro, which leads to the boss fight; 2 is the ending, which loads stage 2.
		if(currentCinematic == 0){
			yield return StartCoroutine_Auto(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			ClearToGame();
			GameManager.Instance.seenCinematic=1;
			StartCoroutine_Auto(StarGameModeStory());
		}
		
		if(currentCinematic == 1){
			yield return StartCoroutine_Auto(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			ClearToGame();
			 StartCoroutine_Auto(StartBossMode());
		}
		
		if(currentCinematic == 2){
			GameManager.Instance.StartCoroutine_Auto(GameManager.Instance.LoadStage(2));
		}
		lastDialogueLine = -1;
	}
	
	
	
	//Empieza el nivel en el modo Story
	public virtual IEnumerator StarGameModeStory(){
		
		//Ponemos por defecto una camara para que el jugador no vea el juego desde las nubes xD
		BufferCameraInstance = (GameObject)Instantiate(BufferCamera);
		
		Destroy(cinematicCamera);
		
		GUIManager.Instance.ShutterPercentage(0);
		
		
		yield return StartCoroutine_Auto(ObjectPreloader());
		
		GUIManager.Instance.EnableGamingLayout(0);
		
		//Destruimos la camara "por defecto" porque ya nos han puesto la real
		Destroy(BufferCameraInstance);
		
		SetPlayer(new Vector3 (0,1,0));
		SetAircraft(new Vector3(-4,1.75f,-1.0f));
		
		
		//Esperamos a que el player este en la posicion correcta y señal de preparado
		//para que el generador de ufo no estorbe
		while(!characterReady){ 
			yield return null;
		}
		
		// The ufo spawns only after the player has signalled ready, so the ufo spawner does not
		// interfere with the player's placement.
		SetUfo(new Vector3(0,1.5f,-13));
		SetHits();
		characterReady = false;
		
		
		gameModeStory = true;
		gameModeBoss = false;
		yield return StartCoroutine_Auto(OpenShutter());
		
	}
	
	//Empieza el nivel en el modo Boss
	public virtual IEnumerator StartBossMode(){
		
		BufferCameraInstance = (GameObject)Instantiate(BufferCamera);
		Destroy(cinematicCamera);
		GUIManager.Instance.ShutterPercentage(0);
		
		yield return StartCoroutine_Auto(ObjectPreloader());
		
		GUIManager.Instance.EnableGamingLayout(1);
		
		//Destruimos la camara "por defecto" porque ya nos han puesto la real
		Destroy(BufferCameraInstance);
		
		SetPlayer(new Vector3 (0,1,-4));
		SetAircraft(new Vector3(-4,1.75f,-1.0f));
		SetBoss(new Vector3(0,0.0f,0),new Vector3(0,180,0));
		SetHits();
		
		//Esperamos a que el player este en la posicion correcta y señal de preparado
		//para que el generador de ufo no estorbe
		while(!characterReady){ 
			yield   return null;
		}
		
		// -1 means no weapon was recorded when the boss cinematic started.
		if(lastWeaponID != -1)
			Weapon.Instance.SetActiveWeapon(lastWeaponID);

		// -1 clears the secondary weapon slot.
		Weapon.Instance.SetActiveSecondaryWeapon(-1);
		
		
		characterReady = false;
		
		
		gameModeStory = false;
		gameModeBoss = true;
		yield return StartCoroutine_Auto(OpenShutter());
		
	}
	
	public virtual void CharacterReady(){
		characterReady = true;
	}
	
	
	/// <summary>
	/// Instantiates each prefab once and runs its effect for a frame, then destroys it, so the
	/// first real use is already loaded.
	/// </summary>
	public virtual IEnumerator ObjectPreloader(){
		
		
		GameObject instance = null;
		for(int i=0;i<preloadPrefab.Length;i++){
			instance = (GameObject)Instantiate(preloadPrefab[i]);
			if(preloadPrefab[i].name == "explosion"){
				((Explosion)instance.GetComponent(typeof(Explosion))).StartCoroutine_Auto(((Explosion)instance.GetComponent(typeof(Explosion))).Explode(60,60));
				yield return null;
				Destroy(instance);
			}
			if(preloadPrefab[i].name == "damageText"){
				((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).target = instance.transform;
				((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).StartCoroutine_Auto(((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).Up(10.0f,0.1f,0.1f));
				yield return null;
				Destroy(instance);
			}
			if(preloadPrefab[i].name == "enemyBubble"){
				((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).target = instance.transform;
				((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).StartCoroutine_Auto(((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).Up(1,1,1));
				yield return null;
				Destroy(instance);
			}
			if(preloadPrefab[i].name == "enemyLifeBar"){
				((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).target = instance.transform;
				((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine_Auto(((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).Up(1,1,1));
				yield return null;
				Destroy(instance);
			}
			
			// Destroys each instance, covering prefabs that none of the named branches handled.
			Destroy(instance);
		}
	}
	
	
	
	//Genera los prefabs de las cinematicas y los habilita
	public virtual void SetAvionProfesorCinematics(Vector3 position,Vector3 rotation){
		
		avionProfesorCinematicsInstance = (GameObject)Instantiate(avionProfesorCinematics);
		avionProfesorCinematicsInstance.gameObject.name = "avionProfesorCinematics";
		avionProfesorCinematicsInstance.transform.position  = position;
		SetRotationAxis(avionProfesorCinematicsInstance.transform, 0, rotation.x);
		SetRotationAxis(avionProfesorCinematicsInstance.transform, 1, rotation.y);
		SetRotationAxis(avionProfesorCinematicsInstance.transform, 2, rotation.z);
		avionProfesorActions = (CinematicActions)avionProfesorCinematicsInstance.GetComponent(typeof(CinematicActions));
	}
	
	public virtual void SetKatyCinematics(Vector3 position,Vector3 rotation){
		katyCinematicsInstance = (GameObject)Instantiate(katyCinematics);
		katyCinematicsInstance.gameObject.name = "katyCinematics";
		katyCinematicsInstance.transform.position  = position;
		SetRotationAxis(katyCinematicsInstance.transform, 0, rotation.x);
		SetRotationAxis(katyCinematicsInstance.transform, 1, rotation.y);
		SetRotationAxis(katyCinematicsInstance.transform, 2, rotation.z);
		
		
		katyActions = (CinematicActions)katyCinematicsInstance.GetComponent(typeof(CinematicActions));
		
	}
	
	public virtual void SetDuncanCinematics(Vector3 position,Vector3 rotation){
		duncanCinematicsInstance = (GameObject)Instantiate(duncanCinematics);
		duncanCinematicsInstance.gameObject.name = "duncanCinematics";
		duncanCinematicsInstance.transform.position  = position;
		SetRotationAxis(duncanCinematicsInstance.transform, 0, rotation.x);
		SetRotationAxis(duncanCinematicsInstance.transform, 1, rotation.y);
		SetRotationAxis(duncanCinematicsInstance.transform, 2, rotation.z);
		
		
		duncanActions = (CinematicActions)duncanCinematicsInstance.GetComponent(typeof(CinematicActions));
		
	}
	
	public virtual void SetUfoCinematics(Vector3 position,Vector3 rotation){
		ufoCinematicsInstance = (GameObject)Instantiate(ufoCinematics);
		ufoCinematicsInstance.gameObject.name = "ufoCinematics";
		ufoCinematicsInstance.transform.position  = position;
		SetRotationAxis(ufoCinematicsInstance.transform, 0, rotation.x);
		SetRotationAxis(ufoCinematicsInstance.transform, 1, rotation.y);
		SetRotationAxis(ufoCinematicsInstance.transform, 2, rotation.z);
		
		
		ufoActions = (CinematicActions)ufoCinematicsInstance.GetComponent(typeof(CinematicActions));
		
	}
	
	public virtual void SetBossCinematics(Vector3 position,Vector3 rotation){
		bossCinematicsInstance = (GameObject)Instantiate(bossCinematics);
		bossCinematicsInstance.gameObject.name = "bossCinematics";
		bossCinematicsInstance.transform.position  = position;
		SetRotationAxis(bossCinematicsInstance.transform, 0, rotation.x);
		SetRotationAxis(bossCinematicsInstance.transform, 1, rotation.y);
		SetRotationAxis(bossCinematicsInstance.transform, 2, rotation.z);
		
		
		bossActions = (CinematicActions)bossCinematicsInstance.GetComponent(typeof(CinematicActions));
		
	}
	
	//GAMEPLAY
	
	
	//Generar el personaje
	public virtual void SetPlayer(Vector3 position){
		characterInstance = (GameObject) Instantiate(GameManager.Instance.selectedPlayer,position,Quaternion.identity);

		// The gameplay camera follows the new player. The player prefab must have a child named
		// targetLookAt.
		MIRODEX_Camera.Instance.character = characterInstance.transform;
		MIRODEX_Camera.Instance.TargetLookAt = characterInstance.transform.FindChild("targetLookAt");
	}
	
	public virtual void SetAircraft(Vector3 position){
		aircraftInstance = (GameObject)Instantiate(aircraftPrefab,position,Quaternion.identity);
		
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).numberOfWaypoints 						= numberOfWaypoints;
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypoints 									= waypoints;
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypointsSpawnRadius 				= waypointsSpawnRadius;
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypointsAreaToCalculateDistribution = waypointsAreaToCalculateDistribution;
		
		aircraftInstance.gameObject.name = "Aircraft";
		((Professor)aircraftInstance.GetComponent(typeof(Professor))).StartCoroutine_Auto(((Professor)aircraftInstance.GetComponent(typeof(Professor))).StartAircraft());
	}
	
	public virtual void SetUfo(Vector3 position){
		ufoInstance = (GameObject)Instantiate(ufoPrefab,position,Quaternion.identity);
		
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).numberOfWaypoints 							= numberOfWaypoints;
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypoints 									= waypoints;	
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsSpawnRadius 					= waypointsSpawnRadius;
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsRadiusToCheck 				= waypointsRadiusToCheck;
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsAreaToCalculateDistribution	= waypointsAreaToCalculateDistribution;
		
		ufoInstance.gameObject.name = "ufo";
		((Ufo)ufoInstance.GetComponent(typeof(Ufo))).StartCoroutine_Auto(((Ufo)ufoInstance.GetComponent(typeof(Ufo))).StartUfo());
		
		// The camera also tracks the ufo, for ufoView.
		MIRODEX_Camera.Instance.ufo = ufoInstance.transform;
		
	}
	
	public virtual void SetBoss(Vector3 position,Vector3 rotation){
		bossInstance = (GameObject)Instantiate(bossPrefab,position,Quaternion.identity);
		SetRotationAxis(bossInstance.transform, 0, rotation.x);
		SetRotationAxis(bossInstance.transform, 1, rotation.y);
		SetRotationAxis(bossInstance.transform, 2, rotation.z);	
		bossInstance.gameObject.name = "boss";
	}
	
	
	public virtual void AddRocketBar(int value){
		float rasio;
		rocketBarPoints += value;
		
		// Fraction of the bar filled, clamped to 0..1 so overshooting points still read as full.
		// Example: 120 points of a 150-point bar gives 1, not 0.8.
		rasio = Mathf.Clamp01((float)rocketBarPoints/(float)rocketBarMaxPoints);
		GUIManager.Instance.rocketBar.setPercentage(rasio*100);
		
		// Each special slot i fires once, when the fraction reaches (i+1)/specialSpawnInBar. With 4
		// slots the thresholds are 0.25, 0.5, 0.75 and 1, so a full bar fires the last slot.
		for(var i=0;i<specialSpawnInBar;i++){
			// specialSpawnChecks must be at least specialSpawnInBar long. Hit reallocates it after
			// SetHits has changed that count.
			if(rasio >= (float)(i+1)/(float)specialSpawnInBar && !specialSpawnChecks[i]){
				Ufo.Instance.StartCoroutine_Auto(Ufo.Instance.SpawnSpecial());
				specialSpawnChecks[i] = true;
			}
		}
		
		// This only fires on a full bar. The name lookup stops a second launcher from spawning
		// while the first clone still exists in the scene.
		if( rasio == 1 && !GameObject.Find("ufoRocketLauncher(Clone)") ){
			StartAdvice(advise1);
			Professor.Instance.SpawnUfoRocketLauncher();
		}
	}
	
	/// <summary>
	/// With the points at zero the ratio is always 0, so the bar shows empty.
	/// </summary>
	public virtual void ResetRocketBar(){
		rocketBarPoints = 0;
		float rasio;
		rasio = Mathf.Clamp01((float)rocketBarPoints/(float)rocketBarMaxPoints);
		GUIManager.Instance.rocketBar.setPercentage(rasio*100);
	}
	
	
	public virtual void Hit(){
		ufoHits++;		
		SetHits();
		
		
		// This runs after SetHits, so the new array uses the slot count of the next bar. That lets
		// every special spawn fire again for the new bar.
		specialSpawnChecks = new bool[specialSpawnInBar];
		for(var i=0;i<specialSpawnInBar;i++){
			specialSpawnChecks[i] = false;
		}
	}
	
	public virtual void SetHits(){
		// ufoHits indexes the three per-bar rows. Past 2 the enemy frequencies are left as they
		// were.
		if(ufoInstance != null && ufoHits < 3 ) 
			Ufo.Instance.SetNewEnemiesFrecuencies((Array)enemiesFrecuenciesPerBar[ufoHits]);
		
		// From 3 hits on, the item and weapon tables stay on the last row. The bar maximum, the
		// special count and the logo also keep their last values.
		if(ufoHits < 3){
			Professor.Instance.SetNewFrecuencies((Array)itemsFrecuenciesPerBar[ufoHits],(Array)weaponsFrecuenciesPerBar[ufoHits]);
			
			
			// The bar size grows with each hit: 150, 200, then 250 points.
			rocketBarMaxPoints = rocketBarMaxPointsNumber[ufoHits];
			
			specialSpawnInBar = specialSpawnInBarNumber[ufoHits];
			
			GUIManager.Instance.UpdateRocketBarLogo(ufoHits);
		}else{
			Professor.Instance.SetNewFrecuencies((Array)itemsFrecuenciesPerBar[2],(Array)weaponsFrecuenciesPerBar[2]);
		}
	}
	
	//Para la cinematica, nos hace una limpieza de todos los objetos en escena
	public virtual IEnumerator ClearToCinematic(){

		GameObject[] enemies = null; //Array con todos los gameobjects de enemigos en escena
		enemies = GameObject.FindGameObjectsWithTag("Enemy");	

		//Si la camara se encuentra en posicion de ufo ponemos la camara en posición normal
		//esto se hace porque el Action de ufo esta desactivado y dejavamos la camara estática
		if(MIRODEX_Camera.Instance.ufoView){
			MIRODEX_Camera.Instance.ufoView = false;
			yield return null;
		}
		
		// DestroyImmediate removes the objects in this frame, so later tag searches and
		// GameObject.Find calls no longer return them.
		DestroyImmediate(aircraftInstance);
		if(ufoInstance != null)
			DestroyImmediate(ufoInstance);
		DestroyImmediate(characterInstance);
		Destroy(GameObject.Find("Main Camera"));
		
		DestroyAllObjectsWithTag("Enemy");
		DestroyAllObjectsWithTag("Item");
		DestroyAllObjectsWithTag("Weapon");
		DestroyAllObjectsWithTag("WeaponStrange");
		DestroyAllObjectsWithTag("Boss");
	}
	
	public virtual void ClearToGame(){
		DestroyAllObjectsWithTag("Cinematic");
	}
	
	
	
	
	//Se ejecuta cuando el jugador muere
	public virtual IEnumerator PlayerDead(){
		
		GameObject[] enemies = null;
		GameManager.Instance.timeCompressed = false;
		if(gameModeStory){
			
			// The hit count is read from the live ufo before ClearToCinematic destroys it. SetUfo
			// and Ufo.SetHits then hand it to the new one.
			ufoHits = Ufo.Instance.hits; //Guardamos la cantidad de hits
			
			
			
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			for(var i=0;i<enemies.Length;i++){
					Debug.Log(enemies[i].name);
					// Story mode tolerates enemies without a PlayerDead handler. The boss branch
					// below sends the message without that option.
					enemies[i].SendMessage("PlayerDead",0,SendMessageOptions.DontRequireReceiver);
			}
					
					
			yield return new WaitForSeconds(deadWaitTime); //Esperamos
			
			yield return StartCoroutine_Auto(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			yield return StartCoroutine_Auto(ClearToCinematic());
			
			SetPlayer(new Vector3 (0,1,0));
			Weapon.Instance.ClearSecondaryWeapon();
			GUIManager.Instance.lifeBar.setPercentage(100);
			
			SetAircraft(new Vector3(-4,1.75f,-1.0f));
			SetUfo(new Vector3(0,1.5f,-13));
			Ufo.Instance.SetHits(ufoHits);
			SetHits();
			// Runs after SetHits, because SetHits may change rocketBarMaxPoints, which this
			// calculation divides by.
			CalculateRocketBarCheckPoint();
			
			// CharacterReady is called from outside once the spawned player is in place. The flag
			// is cleared again right after, so the next spawn has to signal anew.
			while(!characterReady){
				yield return null;
			}
			characterReady = false;
			yield return StartCoroutine_Auto(OpenShutter());
		}
		
		
		if(gameModeBoss){
				
											
				
			enemies = GameObject.FindGameObjectsWithTag("Enemy");
			for(var i=0;i<enemies.Length;i++){
				enemies[i].SendMessage("PlayerDead",0);
			}
					
						
			yield return new WaitForSeconds(deadWaitTime);
			
			yield return StartCoroutine_Auto(CloseShutter());
			GUIManager.Instance.ShutterPercentage(0);
			yield return StartCoroutine_Auto(ClearToCinematic());
			
			// The boss respawn re-enables the gaming layout and removes BufferCameraInstance
			// before spawning the player.
			GUIManager.Instance.EnableGamingLayout(1);
			Destroy(BufferCameraInstance);
			
			SetPlayer(new Vector3 (0,1,-4));
			SetAircraft(new Vector3(-4,1.75f,-1.0f));
			// ufoHits is unchanged here, so the same frequencies and bar settings are applied
			// again.
			SetHits();
			SetBoss(new Vector3(0,0.0f,0),new Vector3(0,180,0));
			
			while(!characterReady){ //Hasta que el personaje no nos indique que esta listo
				yield return null; 
			}
			
			characterReady = false;
			gameModeStory = false;
			gameModeBoss = true;
			yield return StartCoroutine_Auto(OpenShutter());
			
		}//fin if(gameModeBoss)
	}
	
	//Destruir todos los objetos con tag seleccionado
	public virtual void DestroyAllObjectsWithTag(String tag){
		GameObject[] elements = null; //Array con todos los gameobjects con el tag en escena
		
		elements = GameObject.FindGameObjectsWithTag(tag);
		for(var i=0;i<elements.Length;i++){ //Por cada elemento
			DestroyImmediate(elements[i]); //Lo destruimos
		}
		
	}
	
	//Calcula en que barra hay que situarse
	public virtual void CalculateRocketBarCheckPoint(){
		// Snaps the bar back to the start of its current third after a death. Example: 150 of 200
		// points gives 0.75, so the bar restarts at 0.666*200 = 133.2.
		var rocketBarPercentage = Mathf.Clamp01((float)rocketBarPoints/(float)rocketBarMaxPoints);
		
		
		if( rocketBarPercentage >= 0.0f && rocketBarPercentage < 0.333f){
			rocketBarPoints = 0;
			// Adding zero only refreshes the GUI and rechecks the special-spawn thresholds against
			// the snapped value.
			AddRocketBar(0);	
		}
		
		if( rocketBarPercentage >= 0.333f && rocketBarPercentage < 0.666f){
			// Start of the second third: 0.333 of the current maximum.
			rocketBarPoints = 0.333f*rocketBarMaxPoints;
			AddRocketBar(0);
		}
		
		if( rocketBarPercentage >= 0.666f && rocketBarPercentage <= 1.0f){
			rocketBarPoints = 0.666f*rocketBarMaxPoints;
			AddRocketBar(0);
		}
	}
		

	public virtual void Main(){}
	
}
