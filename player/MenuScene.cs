// Scene 0, the main menu, as the game's menu code requires it (../shared/SCENES.md, "Scene 0").
using UnityEngine;

public static class MenuScene
{
	public static void Build()
	{
		BuildGameManager();

		GameObject guiCamera = new GameObject("GUICamera");
		guiCamera.AddComponent<Camera>();
		guiCamera.AddComponent<GUILayer>();

		GameObject go = new GameObject("GUIMenu");
		GUIMenu menu = go.AddComponent<GUIMenu>();
		Transform t = go.transform;
		menu.menuSFXSource = go.AddComponent<AudioSource>();
		menu.buttonEnter = Art.Sound("buttonEnter");
		menu.buttonExit = Art.Sound("buttonExit");
		menu.fontLowRes = Art.FontCustom("fontLowRes");
		menu.fontMedRes = Art.FontCustom("fontMedRes");
		menu.fontCounterLowRes = Art.FontCustom("fontCounterLowRes");
		menu.fontCounterMedRes = Art.FontCustom("fontCounterMedRes");
		menu.lockedMode = Art.Texture("lockedMode");
		menu.unlockedSurvival = Art.Texture("unlockedSurvival");
		menu.playBW = Art.Texture("playBW");
		menu.playColor = Art.Texture("playColor");

		menu.camerasTo3D = new Camera[] { Camera3D("katyCamera", Vector3.zero), Camera3D("duncanCamera", Vector3.zero) };
		menu.katyCinematics = Art.Object("katyCinematics", null);
		Art.Clips(menu.katyCinematics, "IdleLight", "RunLight");
		menu.duncanCinematics = Art.Object("duncanCinematics", null);
		Art.Clips(menu.duncanCinematics, "IdleLight", "RunLight");
		menu.stageCamera = Camera3D("stageCamera", new Vector3(30f, 0f, -10f));
		for (int i = 0; i < 4; i++) menu.stageModel[i] = Art.PrefabModel("stage" + (i + 1));

		// The main menu: Continue at the top when a save exists, New Game below it (or there alone), Exit at the bottom.
		menu.backgroundMain = Art.TextureGUI("backgroundMain", t, false, 1f, 1f, TextureGUI.Point.BottomLeft, 0f, 0f);
		menu.backgroundMainBlur = Art.TextureGUI("backgroundMainBlur", t, false, 1f, 1f, TextureGUI.Point.BottomLeft, 0f, 0f);
		menu.continueButton = Button("continueButton", t, 0.25f, 0.1f, TextureGUI.Point.TopCenter, 0f, -0.1f);
		menu.newGameButton = Button("newGameButton", t, 0.25f, 0.1f, TextureGUI.Point.TopCenter, 0f, -0.1f);
		menu.newGameButton.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.BottomCenter;
		menu.exitButton = Button("exitButton", t, 0.25f, 0.1f, TextureGUI.Point.BottomCenter, 0f, 0.05f);

		// The modes, beside New Game (LoadMainMenu sets Story's anchors), Survival below Story.
		menu.storyMode = Button("storyMode", t, 0.25f, 0.1f, TextureGUI.Point.TopLeft, 0f, 0f);
		menu.storyMode.textureRelativePosition.texture = menu.newGameButton.texture;
		menu.survivalMode = Button("survivalMode", t, 0.25f, 0.1f, TextureGUI.Point.TopLeft, 0f, -0.03f);
		menu.survivalMode.textureRelativePosition.texture = menu.storyMode.texture;

		// The character choice: the two characters side by side, Back and Play in the bottom corners.
		menu.selectPlayerTextArea = Art.TextureGUI("selectPlayerTextArea", t, false, 0.5f, 0.1f, TextureGUI.Point.TopCenter, 0f, -0.03f);
		menu.back = Button("back", t, 0.15f, 0.1f, TextureGUI.Point.BottomLeft, 0.03f, 0.05f);
		menu.play = Button("play", t, 0.15f, 0.1f, TextureGUI.Point.BottomRight, -0.03f, 0.05f);
		menu.katyArea = Button("katyArea", t, 0.4f, 0.5f, TextureGUI.Point.CenterLeft, 0.05f, 0f);
		menu.duncanArea = Button("ducanArea", t, 0.4f, 0.5f, TextureGUI.Point.CenterRight, -0.05f, 0f);

		// The stage choice: the photo between previous and next, the record below it, Back and Select in the corners.
		menu.selectStage = Art.TextureGUI("selectStage", t, false, 0.5f, 0.1f, TextureGUI.Point.TopCenter, 0f, -0.03f);
		menu.stagePhoto = Art.TextureGUI("stagePhoto", t, false, 0.4f, 0.4f, TextureGUI.Point.Center, 0f, 0f);
		menu.previousStage = Button("previousStage", t, 0.1f, 0.15f, TextureGUI.Point.CenterLeft, 0.05f, 0f);
		menu.nextStage = Button("nextStage", t, 0.1f, 0.15f, TextureGUI.Point.CenterRight, -0.05f, 0f);
		menu.selectCharacter = Button("selectCharacter", t, 0.15f, 0.1f, TextureGUI.Point.BottomRight, -0.03f, 0.05f);
		menu.back2 = Button("back", t, 0.15f, 0.1f, TextureGUI.Point.BottomLeft, 0.03f, 0.05f);
		menu.recordText = new TextOverTexture();
		menu.recordText.background = Art.TextureGUI("recordText", t, false, 0.4f, 0.1f, TextureGUI.Point.BottomCenter, 0f, 0.05f);
		menu.recordText.text = Art.GuiText("recordTextText", t, false);
		menu.recordText.tempText = new TextureAnchor();
	}

	/// <summary>The persistent GameManager with the phone's bridge, the shutter, the loading banner and the two players.</summary>
	private static void BuildGameManager()
	{
		GameObject go = new GameObject("GameManager");
		GameManager gm = go.AddComponent<GameManager>();
		go.AddComponent<AndroidManager>();
		gm.selectedStage = 1;
		gm.shutterSpeed = 0.15f;
		gm.currentTimeScale = 1f;
		gm.shutter = new ShutterEffect();
		gm.shutter.upper = Art.TextureGUI("shutterUpper", go.transform, false, 1f, 0f, false, 0f, 0f);
		gm.shutter.bottom = Art.TextureGUI("shutterBottom", go.transform, false, 1f, 0f, false, 0f, 0f);
		gm.loadingBanner = Art.TextureGUI("loadingBanner", go.transform, false, 0.5f, 0.2f, TextureGUI.Point.Center, 0f, 0f);
		gm.katyPlayable = CharacterPrefab.Build("katyPlay", 0);
		gm.duncanPlayable = CharacterPrefab.Build("duncanPlay", 1);
	}

	/// <summary>A button: a layout record whose GUITexture carries ButtonMenu, which acts by the object's name.</summary>
	private static TextureGUI Button(string name, Transform parent, float width, float height, TextureGUI.Point at, float marginX, float marginY)
	{
		TextureGUI tg = Art.TextureGUI(name, parent, false, width, height, at, marginX, marginY);
		tg.texture.gameObject.AddComponent<ButtonMenu>();
		return tg;
	}

	/// <summary>A 3D camera of the menu, off until the menu turns it on.</summary>
	private static Camera Camera3D(string name, Vector3 position)
	{
		GameObject go = Art.Object(name, null, position);
		Camera c = go.AddComponent<Camera>();
		go.active = false;
		return c;
	}
}
