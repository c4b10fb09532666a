// Scenes 1 to 4, the stages, as the game's stage code requires them (../shared/SCENES.md, "Scenes 1 to 4"): the
// ground, waypoints and heliport, the scenery, the StageManager with its prefabs and cinematic actors, the GUIManager
// with its HUD, dialogue box, shutter and pause screen, and the debug overlays.
using UnityEngine;

public static class StageScene
{
	/// <summary>Where the professor's plane lands in each stage's cinematics.</summary>
	private static readonly Vector3[] heliports = { new Vector3(-4f, 0f, -0.9f), new Vector3(-4.1f, 0f, -2.8f), new Vector3(-2.5f, 0f, -1.5f), new Vector3(-1.17f, 0f, 3.8f) };

	/// <summary>Where each stage's boss stands when its fight starts: where the ufo fell in the cinematic.</summary>
	private static readonly Vector3[] bosses = { new Vector3(0f, 0f, 1f), new Vector3(0.5f, 0f, -3.85f), Vector3.zero, new Vector3(0.5f, 0.085f, 7f) };

	public static void Build(int stage)
	{
		GameObject ground = Art.Object("ground", null, new Vector3(0f, -0.5f, 0f));
		ground.tag = "Scenario";
		ground.layer = LayerMask.NameToLayer("Scenario");
		ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 40f);
		Vector3[] waypoints = { new Vector3(-6f, 0f, 6f), new Vector3(6f, 0f, 6f), new Vector3(6f, 0f, -6f), new Vector3(-6f, 0f, -6f) };
		for (int i = 0; i < waypoints.Length; i++)
		{
			GameObject waypoint = Art.Object("waypoint" + (i + 1), null, waypoints[i]);
			waypoint.tag = "Waypoints";
			waypoint.transform.localScale = new Vector3(4f, 1f, 4f);
			WaypointStats stats = waypoint.AddComponent<WaypointStats>();
			stats.areaToCheck = 8f;
			stats.areaToCalculateDistribution = 8f;
		}
		Art.Object("heliport", null, heliports[stage - 1]);
		StageManager manager = Manager(stage);
		Scenery(stage, manager);
		JoystickC1 joystick = Gui(manager.gameObject);
		GUIText fps = Art.GuiText("FPS", null, true);
		fps.pixelOffset = new Vector2(4f, 470f);
		fps.gameObject.AddComponent<FPS>();
		GUIText textDebug = Art.GuiText("TextDebug", null, true);
		textDebug.pixelOffset = new Vector2(4f, 450f);
		textDebug.gameObject.AddComponent<TextDebug>().joystick = joystick;
		GUIText debugger = Art.GuiText("Debugger", null, true);
		debugger.pixelOffset = new Vector2(4f, 430f);
		debugger.gameObject.AddComponent<Debugger>();
	}

	/// <summary>The StageManager: its stage, music, camera clips, start positions, prefabs and cinematic actors. The
	/// dialogues, odds tables and rocket bar targets are the stage's own (StageManager.Awake).</summary>
	private static StageManager Manager(int stage)
	{
		GameObject go = Art.Object("StageManager", null);
		go.AddComponent<AudioSource>();
		StageManager manager = go.AddComponent<StageManager>();
		manager.stage = stage;
		AudioClipPlus[] music = Art.Sounds("stage" + stage + "Music", 5);
		manager.stageMusic = music[0];
		manager.bossMusic = music[1];
		manager.cinematicMusic = new AudioClipPlus[] { music[2], music[3], music[4] };
		// The camera's intro moves, played as "0", "1", ... and waited on until 99% done, so they hold their end.
		manager.cinematicIntro = new AnimationClip[] {
			new AnimationClip("stage" + stage + "Intro0", 2f, WrapMode.ClampForever),
			new AnimationClip("stage" + stage + "Intro1", 1.5f, WrapMode.ClampForever) };
		manager.BufferCamera = Engine.Prefab("BufferCamera");
		manager.BufferCamera.AddComponent<Camera>();
		manager.BufferCamera.AddComponent<GUILayer>();

		Vector3 plane = heliports[stage - 1] + Vector3.up * 2f;
		manager.storyStartPositions = new StoryStartPositions { player = new Vector3(0f, 0f, -2f), aircraft = plane, ufo = new Vector3(0f, 5f, 8f) };
		manager.bossStartPositions = new StoryStartPositions { player = new Vector3(0f, 0f, -3f), aircraft = plane, ufo = bosses[stage - 1] };
		manager.deleteToBossMode = new GameObject[0];
		manager.addToBossMode = stage == 4 ? EnemyPrefabs.Hands() : new GameObject[0];

		// Only the explosion is preloaded: the damage numbers, life bars and bubbles face the main camera, and there is
		// none while the preloader runs between the cinematic camera and the player's.
		manager.explosionPrefab = ItemPrefabs.Explosion();
		manager.preloadPrefab = new GameObject[] { manager.explosionPrefab };
		manager.aircraftPrefab = EnemyPrefabs.Aircraft(stage);
		manager.ufoPrefab = EnemyPrefabs.Ufo(stage);
		manager.bossPrefab = EnemyPrefabs.Boss(stage);
		manager.bossImage = Art.Texture("boss" + stage + "Logo");

		GameObject bubble = EnemyPrefabs.Preload()[2];
		manager.katyCinematics = Actor("katyCinematics", bubble, "IdleLight", "Talk", "RunLight");
		manager.duncanCinematics = Actor("duncanCinematics", bubble, "IdleLight", "Talk", "RunLight");
		manager.avionProfesorCinematics = Actor("avionProfesorCinematics", bubble);
		manager.ufoCinematics = Actor("ufoCinematics", bubble, "tpose", "talk");
		manager.kingMoonstarCinematics = Actor("kingMoonstarCinematics", bubble, "tpose", "walk");
		// The king's bubble stands ready in his prefab: stage 3's ending sets it to cinematic mode without raising it.
		CinematicActions king = manager.kingMoonstarCinematics.GetComponent<CinematicActions>();
		king.enemyBubbleInstance = Art.Model("enemyBubble", king.transform, Vector3.zero, 1);
		king.enemyBubbleInstance.AddComponent<EnemyBubble>().target = king.transform;
		manager.princessCinematics = Actor("princessCinematics", bubble, "idle", "talk", "goingOut");
		manager.bossCinematics = Actor("bossCinematics", bubble, "idle", "onGround");
		return manager;
	}

	/// <summary>A cinematic actor: tagged Cinematic (cleared at play), with its clips and a face sheet for its eyes.</summary>
	private static GameObject Actor(string name, GameObject bubble, params string[] clips)
	{
		GameObject actor = Art.PrefabModel(name);
		actor.tag = "Cinematic";
		CinematicActions actions = actor.AddComponent<CinematicActions>();
		actions.eyesMaterial = Art.Material(name + "Eyes");
		actions.faces = 4f;
		actions.enemyBubblePrefab = bubble;
		Art.Clips(actor, clips);
		return actor;
	}

	/// <summary>The stage's moving props, and stage 4's lab doors and the cannons a type-4 boss fires from.</summary>
	private static void Scenery(int stage, StageManager manager)
	{
		if (stage == 1)
		{
			GameObject mill = Art.Object("molino", null, new Vector3(-10f, 0f, 10f));
			Art.Object("millRotor", mill.transform, new Vector3(0f, 4f, 0f));
			mill.AddComponent<Molino>();
			GameObject vane = Art.Object("veleta", null, new Vector3(-6f, 3f, -4f));
			Art.Object("brazosVeleta", vane.transform);
			Art.Object("galloVeleta", vane.transform);
			vane.AddComponent<Veleta>();
		}
		if (stage == 2)
		{
			GameObject teleport = Art.Object("teleport", null, new Vector3(14f, 0.5f, 14f));
			teleport.AddComponent<BoxCollider>().isTrigger = true;
			teleport.AddComponent<Teleport>();
		}
		if (stage == 3) Art.Model("sea", null, new Vector3(0f, -0.1f, 16f), 1).AddComponent<WaterAnimator>();
		if (stage == 4)
		{
			Art.Object("searchlight", null, new Vector3(0f, 4f, 12f)).AddComponent<RotatePingPong>();
			for (int i = 1; i <= 2; i++)
				Art.Object("headDoor" + i, null, new Vector3(i == 1 ? -1f : 2f, 0f, 10f)).AddComponent<CinematicActions>();
		}
		BossIA boss = manager.bossPrefab.GetComponent<BossIA>();
		if (boss != null && boss.enemyType == 4)
			for (int i = 1; i <= 2; i++)
			{
				GameObject cannon = Art.Object("cannon" + i, null, new Vector3(i == 1 ? -5f : 5f, 2f, 10f));
				Art.Object("projectilePosition", cannon.transform, new Vector3(0f, 0f, -1f));
			}
	}

	/// <summary>The GUIManager and its layout on the 800 x 480 screen: the bars and the pause and help buttons along the
	/// top, the joystick bottom left, the A and B buttons bottom right, the dialogue box along the bottom, the pause
	/// screen in the middle. Controls start hidden; the game's layout code shows and sizes them.</summary>
	private static JoystickC1 Gui(GameObject stageManager)
	{
		GameObject go = Art.Object("GUIManager", null);
		Transform t = go.transform;
		GUIManager gui = go.AddComponent<GUIManager>();
		gui.stageManager = stageManager;
		gui.fontLowRes = Font("fontLowRes", 6f, 3f);
		gui.fontMedRes = Font("fontMedRes", 9f, 4f);
		gui.fontHighRes = Font("fontHighRes", 12f, 5f);
		gui.fontCounterLowRes = Font("fontCounterLowRes", 10f, 4f);
		gui.fontCounterMedRes = Font("fontCounterMedRes", 14f, 6f);
		gui.fontCounterHighRes = Font("fontCounterHighRes", 18f, 8f);
		gui.shutter = new ShutterEffect {
			upper = Art.TextureGUI("shutterUpper", t, false, 1.1f, 0f, false, 0f, 0f),
			bottom = Art.TextureGUI("shutterBottom", t, false, 1.1f, 0f, false, 0f, 0f) };
		gui.shutter.upper.texture.color = gui.shutter.bottom.texture.color = Color.black;

		gui.areaTop = Art.TextureGUI("areaTop", t, false, 0.98f, 0.15f, TextureGUI.Point.TopLeft, 0.01f, -0.005f);
		gui.areaBars = Art.TextureGUI("areaBars", t, false, 0.35f, 0.3f, TextureGUI.Point.TopLeft, 0.01f, -0.02f);
		gui.areaLifeBar = Art.TextureGUI("areaLifeBar", t, false, 0.9f, 0.4f, false, gui.areaBars, TextureGUI.Point.TopLeft, 0f, -0.05f);
		gui.areaChargeBar = Art.TextureGUI("areaChargeBar", t, false, 0.9f, 0.4f, false, gui.areaBars, TextureGUI.Point.BottomLeft, 0f, 0.05f);
		gui.areaRocketBar = Art.TextureGUI("areaRocketBar", t, false, 0.45f, 1f, false, gui.areaTop, TextureGUI.Point.TopRight, 0f, 0f);
		gui.lifeBar = Bar("lifeBar", gui.areaLifeBar, BarGUI.Direction.Left);
		gui.chargeBar = Bar("chargeBar", gui.areaChargeBar, BarGUI.Direction.Left);
		gui.rocketBar = Bar("rocketBar", gui.areaRocketBar, BarGUI.Direction.Right);
		gui.bossLifeBar = Bar("bossLifeBar", gui.areaRocketBar, BarGUI.Direction.Right);
		gui.rocketBarTextures = new Texture[] { Art.Texture("rocketBar1"), Art.Texture("rocketBar2"), Art.Texture("rocketBar3") };
		gui.marker1 = Marker("marker1", gui.rocketBar, 0.333f);
		gui.marker2 = Marker("marker2", gui.rocketBar, 0.666f);
		gui.pauseButton = Art.TextureGUI("pauseButton", t, false, 0.08f, 1f, false, gui.areaTop, TextureGUI.Point.TopCenter, 0f, 0f);
		gui.pauseButton.texture.gameObject.AddComponent<ButtonMenu>();
		gui.helpButton = Art.TextureGUI("helpButton", t, false, 0.08f, 1f, false, gui.areaTop, TextureGUI.Point.TopCenter, -0.1f, 0f);
		// The game shows the help button but never lays it out: it keeps the rectangle it is built with.
		gui.areaTop.setTexture();
		gui.helpButton.setTexture();
		gui.pointsCounter = Counter(Art.TextureGUI("pointsCounter", t, false, 0.2f, 0.12f, TextureGUI.Point.TopCenter, 0f, -0.17f), t);

		gui.joystickBackgound = Art.TextureGUI("joystickBackground", t, false, 0.2f, 0f, TextureGUI.Point.BottomLeft, 0.02f, 0.03f);
		gui.joystickBackgound.symmetricalSizePercentage = true;
		Transform pad = gui.joystickBackgound.texture.transform;
		gui.joystick = Art.TextureGUI("JoystickC1", pad, false, 0.5f, 0f, true, gui.joystickBackgound, TextureGUI.Point.Center, 0f, 0f);
		JoystickC1 joystick = gui.joystick.texture.gameObject.AddComponent<JoystickC1>();
		gui.buttonBackground = Art.TextureGUI("buttonBackground", t, false, 0.28f, 0f, TextureGUI.Point.BottomRight, -0.02f, 0.03f);
		gui.buttonBackground.symmetricalSizePercentage = true;
		Transform buttons = gui.buttonBackground.texture.transform;
		gui.buttonA = Art.TextureGUI("buttonA", buttons, false, 0.5f, 0f, true, gui.buttonBackground, TextureGUI.Point.BottomLeft, 0f, 0f);
		gui.buttonA.texture.gameObject.AddComponent<ButtonA>();
		gui.buttonB = Art.TextureGUI("buttonB", buttons, false, 0.5f, 0f, true, gui.buttonBackground, TextureGUI.Point.TopRight, 0f, 0f);
		gui.buttonB.texture.gameObject.AddComponent<ButtonB>();
		gui.secondaryCounter = Counter(Art.TextureGUI("secondaryCounter", buttons, false, 0.4f, 0f, true, gui.buttonB, TextureGUI.Point.TopRight, 0f, 0f), buttons);

		gui.blackBackgroundPause = Art.TextureGUI("blackBackgroundPause", t, false, 1f, 1f, TextureGUI.Point.BottomLeft, 0f, 0f);
		gui.blackBackgroundPause.texture.color = new Color(0f, 0f, 0f, 0.25f);
		gui.pauseLogo = Art.TextureGUI("pauseLogo", t, false, 0.5f, 0.25f, TextureGUI.Point.TopCenter, 0f, -0.05f);
		gui.pauseResume = Art.TextureGUI("pauseResume", t, false, 0.5f, 0.25f, TextureGUI.Point.Center, 0f, 0f);
		gui.pauseResume.texture.gameObject.AddComponent<ButtonMenu>();
		gui.pauseExit = Art.TextureGUI("pauseExit", t, false, 0.5f, 0.25f, TextureGUI.Point.BottomCenter, 0f, 0.05f);
		gui.pauseExit.texture.gameObject.AddComponent<ButtonMenu>();

		gui.areaBottom = Art.TextureGUI("areaBottom", t, false, 0.98f, 0.425f, TextureGUI.Point.BottomLeft, 0.01f, 0.005f);
		DialogueGUI box = new DialogueGUI();
		box.katyPortrait = Art.Texture("katyPortrait");
		box.DuncanPortrait = Art.Texture("duncanPortrait");
		box.ProfessorPortrait = Art.Texture("professorPortrait");
		box.kingMoonstar = Art.Texture("kingMoonstarPortrait");
		box.geraldHonda = Art.Texture("geraldPortrait");
		box.princess = Art.Texture("princessPortrait");
		box.background = Art.TextureGUI("dialogueBackground", t, false, 1f, 0.7f, false, gui.areaBottom, TextureGUI.Point.CenterLeft, 0f, 0f);
		box.image = Art.TextureGUI("dialoguePortrait", t, false, 0.15f, 0f, true, box.background, TextureGUI.Point.CenterLeft, 0.02f, 0f);
		box.fowardButton = Art.TextureGUI("fowardButton", t, false, 0.1f, 0f, true, box.background, TextureGUI.Point.BottomRight, -0.06f, 0.05f);
		box.fowardButton.texture.gameObject.AddComponent<ButtonFowardText>();
		box.textArea = Art.TextureGUI("dialogueTextArea", t, false, 0.7f, 0.8f, false, box.background, TextureGUI.Point.Center, 0f, 0f);
		box.text = Art.GuiText("dialogueText", t, false);
		gui.dialogueBox = box;
		return joystick;
	}

	private static FontCustom Font(string name, float averageWidth, float spaceWidth)
	{
		FontCustom font = Art.FontCustom(name);
		font.materialSecondaryCounter = Art.Material(name + "SecondaryCounter");
		font.damageCounter = Art.Material(name + "Damage");
		font.averageWidth = averageWidth;
		font.spaceWidth = spaceWidth;
		return font;
	}

	/// <summary>A bar laid out by BarGUI.setBar inside its area; its parts show when the area is shown.</summary>
	private static BarGUI Bar(string name, TextureGUI area, BarGUI.Direction direction)
	{
		Transform parent = area.texture.transform;
		BarGUI bar = new BarGUI();
		bar.barDirection = direction;
		bar.barArea = area.texture;
		bar.barWidthPercentageLogoRelative = 0.5f;
		bar.backgroundBarOffset = 0.2f;
		bar.logo = Art.TextureGUI(name + "Logo", parent, false, 1f, 1f, false, 0f, 0f);
		bar.barBackground = Art.TextureGUI(name + "Background", parent, false, 1f, 1f, false, 0f, 0f);
		bar.barFill = Art.TextureGUI(name + "Fill", parent, false, 1f, 1f, false, 0f, 0f);
		bar.barFill.border = new Borders { top = 4f, bottom = 4f, left = 4f, right = 4f };
		return bar;
	}

	/// <summary>A checkpoint mark on a bar, at that fraction of its length.</summary>
	private static BarMarker Marker(string name, BarGUI bar, float at)
	{
		BarMarker marker = new BarMarker();
		marker.marker = Art.TextureGUI(name, bar.barArea.transform, false, 0.03f, 0f, true, at, 0f);
		marker.marker.marginRelativeTexture = true;
		marker.backgroundBar = bar.barBackground.texture;
		marker.fillBar = bar.barFill.texture;
		return marker;
	}

	private static TextOverTexture Counter(TextureGUI background, Transform parent)
	{
		TextOverTexture counter = new TextOverTexture();
		counter.background = background;
		counter.text = Art.GuiText(background.texture.name + "Text", parent, false);
		counter.tempText = new TextureAnchor();
		return counter;
	}
}
