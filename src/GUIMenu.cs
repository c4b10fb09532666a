/*
 * Runs a touch menu as a small state machine: 0 is the main screen, 1 mode choice, 2 character
 * choice, 3 stage choice, and 4 a character screen that Back leaves for stage choice. Each screen
 * is a fixed TextureGUI array filled in Awake. EnterState and ExitState show or hide a whole array
 * and record the new state, optionally fading alpha over several frames while the shared fading
 * flag is set. The selection methods write the chosen player and stage into GameManager, and Play
 * reads them to load a stage. Awake must run before Start, because LoadMainMenu uses the filled
 * arrays.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GUIMenu : MonoBehaviour
{
    [System.NonSerialized]
    public static GUIMenu Instance;

    /// <summary>
    /// Starts at -1 until LoadMainMenu's first EnterState sets it to 0. EnterState and ExitState
    /// overwrite it as soon as they start, before any fade frame.
    /// </summary>
    public int currentState = -1;
    public float fadeTime = 0.25f;
    /// <summary>
    /// Set while a fade loop runs. Back ignores states 1 to 4 while it is true, so a second
    /// transition cannot begin mid-fade.
    /// </summary>
    public bool fading;

    public FontCustom fontLowRes;
    public FontCustom fontMedRes;
    public FontCustom currentFont;

    public FontCustom fontCounterLowRes;
    public FontCustom fontCounterMedRes;
    public FontCustom currentCounterFont;

    /// <summary>
    /// Cameras for the two 3D character previews. The selection methods change their field of view
    /// by index.
    /// </summary>
    public Camera[] camerasTo3D = new Camera[2];
    public Camera stageCamera;
    /// <summary>
    /// One prefab per stage, indexed by selectedStage - 1, so stage numbers run from 1 to 4.
    /// </summary>
    public GameObject[] stageModel = new GameObject[4];
    public GameObject stageModelInstance;

    /// <summary>
    /// In every group, element 0 drives fades: its alpha is eased and then copied to the other
    /// elements.
    /// </summary>
    public TextureGUI[] state0Group = new TextureGUI[3];
    /// <summary>
    /// Main screen variant with a continue button, chosen when save data exists.
    /// </summary>
    public TextureGUI[] state0CGroup = new TextureGUI[4];
    public TextureGUI[] state1Group = new TextureGUI[2];
    public TextureGUI[] state2Group = new TextureGUI[5];
    public TextureGUI[] state3Group = new TextureGUI[6];

    public TextureGUI backgroundMain;
    public TextureGUI backgroundMainBlur;
    public TextureGUI continueButton;
    public TextureGUI newGameButton;
    public TextureGUI exitButton;

    public TextureGUI storyMode;
    public Texture lockedMode;
    public Texture unlockedSurvival;
    public TextureGUI survivalMode;
    public TextureGUI selectPlayerTextArea;

    public TextureGUI back;
    public TextureGUI play;
    public Texture playBW;
    public Texture playColor;
    public TextureGUI katyArea;
    public TextureGUI duncanArea;
    public GameObject katyCinematics;
    public GameObject duncanCinematics;

    public TextureGUI selectStage;
    public TextureGUI previousStage;
    public TextureGUI nextStage;
    public TextureGUI stagePhoto;
    public TextOverTexture recordText;
    public TextureGUI selectCharacter;
    public TextureGUI back2;

    public AudioSource menuSFXSource;
    public AudioClip buttonEnter;
    public AudioClip buttonExit;

    private float heightPixels;
    private float widthPixels;

    private float heightCm;
    private float widthCm;

    private float dpi;
    private float dpcm;

    public virtual void Awake()
    {
        Instance = this;
        heightPixels = Screen.height;
        widthPixels = Screen.width;
        dpi = Screen.dpi;
        // Converts dots per inch to dots per cm. For example, 254 dpi gives 100 dots per cm, so an
        // 800 pixel high screen is 8 cm.
        dpcm = dpi / 2.54f;
        heightCm = heightPixels / dpcm;
        widthCm = widthPixels / dpcm;

        // Heights from 321 to 479 match neither branch, so both fonts keep whatever was assigned
        // in the inspector.
        if(Screen.height <= 320)
        {
            currentFont = fontLowRes;
            currentCounterFont = fontCounterLowRes;
        }
        if(Screen.height >= 480)
        {
            currentFont = fontMedRes;
            currentCounterFont = fontCounterMedRes;
        }

        // The group contents are fixed here once. Their order matters, because element 0 leads the
        // fade.
        state0Group[0] = backgroundMain;
        state0Group[1] = newGameButton;
        state0Group[2] = exitButton;

        state0CGroup[0] = backgroundMain;
        state0CGroup[1] = continueButton;
        state0CGroup[2] = newGameButton;
        state0CGroup[3] = exitButton;

        state1Group[0] = storyMode;
        state1Group[1] = survivalMode;

        state2Group[0] = selectPlayerTextArea;
        state2Group[1] = back;
        state2Group[2] = play;
        state2Group[3] = katyArea;
        state2Group[4] = duncanArea;

        state3Group[0] = selectStage;
        state3Group[1] = stagePhoto;
        state3Group[2] = nextStage;
        state3Group[3] = previousStage;
        state3Group[4] = selectCharacter;
        state3Group[5] = back2;
    }

    // Use this for initialization
    public virtual void Start ()
    {
        LoadMainMenu();
    }

    public virtual void LoadMainMenu()
    {
        // CheckSaveData has to run first so that hasDataSaved reflects the current save.
        GameManager.Instance.CheckSaveData();
        if(!GameManager.Instance.hasDataSaved)
        {
            // Without a save, the story button is anchored below its reference point, and the new
            // game button carries no extra texture.
            storyMode.textureAnchorPoint = TextureGUI.Point.TopLeft;
            storyMode.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.BottomCenter;
            storyMode.marginPercentageWidth = 0.05f;
            storyMode.marginPercentageHeight = -0.03f;

            newGameButton.textureRelativePosition.texture = null;
            StartCoroutine(EnterState(-1, 0, state0Group, false));
        }
        else
        {
            newGameButton.marginPercentageHeight = -0.03f;

            storyMode.textureAnchorPoint = TextureGUI.Point.CenterLeft;
            storyMode.textureRelativePosition.textureAnchorPoint = TextureAnchor.Point.CenterRight;
            storyMode.marginPercentageWidth = 0.025f;
            storyMode.marginPercentageHeight = -0.03f;

            // With a save, the continue texture is attached to the new game button's relative
            // slot.
            newGameButton.textureRelativePosition.texture = continueButton.texture;
            StartCoroutine(EnterState(-1, 0, state0CGroup, false));
        }

        // Any nonzero count of unlocked stages shows survival mode as unlocked.
        if(GameManager.Instance.unlockStages != 0)
            survivalMode.texture.texture = unlockedSurvival;
        else
            survivalMode.texture.texture = lockedMode;
    }

    public virtual IEnumerator EnterState (int onlyifstate, int state, TextureGUI[] group, bool effect)
    {
        // An onlyifstate of -1 skips the guard. Any other value makes the call do nothing unless
        // the menu is already in that state. The state changes before the first yield, so the
        // caller sees it right after StartCoroutine returns.
        if(onlyifstate != -1 && currentState != onlyifstate) yield break;
        currentState = state;

        for(int i = 0; i < group.Length; i++)
        {
            group[i].texture.gameObject.active = true;
            group[i].setTexture();
        }

        // Shown groups rest at half alpha, not full.
        for(int i = 0; i < group.Length; i++)
            group[i].texture.color = new Color(group[i].texture.color.r, group[i].texture.color.g, group[i].texture.color.b, 0.5f);

        if(effect)
        {
            for(int i = 0; i < group.Length; i++)
                group[i].texture.color = new Color(group[i].texture.color.r, group[i].texture.color.g, group[i].texture.color.b, 0);

            fading = true;
            while(fading)
            {
                // Alpha moves a quarter of the way to 0.55 each frame and stops once it reaches
                // 0.5. From 0 it reads about 0.14, 0.24, 0.32, and ends near 0.51 on the ninth
                // frame.
                group[0].texture.color = new Color(group[0].texture.color.r, group[0].texture.color.g, group[0].texture.color.b, Mathf.Lerp(group[0].texture.color.a, 0.55f, 0.25f));

                for(int i = 1; i < group.Length; i++)
                    group[i].texture.color = new Color(group[i].texture.color.r, group[i].texture.color.g, group[i].texture.color.b, group[0].texture.color.a);

                if(group[0].texture.color.a >= 0.5f)
                    fading = false;

                yield return null;
            }
        }
    }

    public virtual IEnumerator ExitState (int onlyifstate, int state, TextureGUI[] group, bool effect)
    {
        // Same guard and early state change as EnterState. With effect true, fading is also set
        // before this returns, which blocks Back until the fade ends.
        if(onlyifstate != -1 && currentState != onlyifstate) yield break;
        currentState = state;

        if(effect)
        {
            fading = true;
            while(fading)
            {
                // Alpha moves 40% of the way to -0.05 each frame, so it crosses 0. From 0.5 it
                // falls to about 0.18, 0.05, then 0.02, and stops near -0.007 on the fifth frame.
                group[0].texture.color = new Color(group[0].texture.color.r, group[0].texture.color.g, group[0].texture.color.b, Mathf.Lerp(group[0].texture.color.a, -0.05f, 0.4f));

                for(int i = 1; i < group.Length; i++)
                    group[i].texture.color = new Color(group[i].texture.color.r, group[i].texture.color.g, group[i].texture.color.b, group[0].texture.color.a);

                if(group[0].texture.color.a <= 0)
                    fading = false;

                yield return null;
            }
        }
        
        // Elements are deactivated only after the fade finishes, so they stay visible while they
        // fade out.
        for(int i = 0; i < group.Length; i++)
        {
            group[i].texture.gameObject.active = false;
            group[i].setTexture();
        }
    }

    public virtual void UpdateTextRecord ()
    {
        // selectedStage is 1-based, so stage 1 reads record slot 0.
        recordText.setText("Record: " + GameManager.Instance.survivalRecordsName[GameManager.Instance.selectedStage - 1] + " " + GameManager.Instance.survivalRecords[GameManager.Instance.selectedStage - 1], currentCounterFont, currentCounterFont.material);
    }

    public virtual void ActiveCameras(bool enable)
    {
        for(int i = 0; i < camerasTo3D.Length; i++)
        {
            if(enable)
            {
                camerasTo3D[i].gameObject.active = true;

                // This runs once per camera, each time giving both idle animations a new random
                // start point. Duncan's idle also runs at 0.8 speed.
                katyCinematics.animation["IdleLight"].normalizedTime = Random.value;
                duncanCinematics.animation["IdleLight"].speed = 0.8f;
                duncanCinematics.animation["IdleLight"].normalizedTime = Random.value;
            }
            else
                camerasTo3D[i].gameObject.active = false;
        }
    }

    public virtual void ActiveCameraStage (bool enable)
    {
        if(enable)
            stageCamera.gameObject.active = true;
        else
            stageCamera.gameObject.active = false;

        // The stage model is reloaded whether the camera is being turned on or off.
        LoadStageModel();
    }

    public virtual void BlurBackground (bool enable)
    {
        if(enable)
        {
            // Exactly one of the two backgrounds stays active. setTexture is called after each
            // activation change.
            backgroundMain.texture.gameObject.active = false;
            backgroundMain.setTexture();
            backgroundMainBlur.texture.gameObject.active = true;
            backgroundMainBlur.setTexture();
        }
        else
        {
            backgroundMain.texture.gameObject.active = true;
            backgroundMain.setTexture();
            backgroundMainBlur.texture.gameObject.active = false;
            backgroundMainBlur.setTexture();
        }
    }

    public virtual void DuncanSelected ()
    {
        // The chosen character crossfades into a slowed run. The other character returns to idle
        // only if it is not already idling, which avoids restarting its cycle.
        duncanCinematics.animation["RunLight"].speed = 0.8f;
        duncanCinematics.animation.CrossFade("RunLight", 0.15f);
        
        if(!katyCinematics.animation.IsPlaying("IdleLight"))
            katyCinematics.animation.CrossFade("IdleLight", 0.15f);

        GameManager.Instance.selectedPlayer = GameManager.Instance.duncanPlayable;
        // The camera at index 0 widens to 35 when Duncan is chosen. KatySelected widens index 1
        // instead.
        camerasTo3D[0].fov = 35;
        camerasTo3D[1].fov = 30;
        play.texture.texture = playColor;
    }

    public virtual void KatySelected ()
    {
        katyCinematics.animation["RunLight"].speed = 0.8f;
        katyCinematics.animation.CrossFade("RunLight", 0.15f);
        
        if(!duncanCinematics.animation.IsPlaying("IdleLight"))
            duncanCinematics.animation.CrossFade("IdleLight", 0.15f);

        camerasTo3D[0].fov = 30;
        camerasTo3D[1].fov = 35;
        GameManager.Instance.selectedPlayer = GameManager.Instance.katyPlayable;
        play.texture.texture = playColor;
    }

    public virtual void ResetSelection ()
    {
        katyCinematics.animation.Play("IdleLight");
        duncanCinematics.animation.Play("IdleLight");

        camerasTo3D[0].fov = 30;
        camerasTo3D[1].fov = 30;
        // With no player selected, Play does nothing until a character is picked again.
        GameManager.Instance.selectedPlayer = null;
        play.texture.texture = playBW;
    }

    public virtual void selectNextStage()
    {
        // Stages cycle from 4 back to 1.
        if(GameManager.Instance.selectedStage == 4)
            GameManager.Instance.selectedStage = 1;
        else
            GameManager.Instance.selectedStage++;

        // Stages above unlockStages show the grey button. For example, with 2 unlocked, stage 3 is
        // grey.
        if(GameManager.Instance.selectedStage > GameManager.Instance.unlockStages)
            selectCharacter.texture.texture = playBW;
        else
            selectCharacter.texture.texture = playColor;

        LoadStageModel();
    }

    public virtual void selectPreviousStage()
    {
        // Cycles from 1 back to 4, with the same lock check as selectNextStage.
        if(GameManager.Instance.selectedStage == 1)
            GameManager.Instance.selectedStage = 4;
        else
            GameManager.Instance.selectedStage--;

        if(GameManager.Instance.selectedStage > GameManager.Instance.unlockStages)
            selectCharacter.texture.texture = playBW;
        else
            selectCharacter.texture.texture = playColor;
        
        LoadStageModel();
    }

    public virtual void LoadStageModel ()
    {
        // The previous model is destroyed first, so only one stage preview exists at a time.
        if(stageModelInstance != null)
            Destroy(stageModelInstance.gameObject);
        
        // The model is placed at x = 30. The record text is refreshed to match the new stage.
        stageModelInstance = (GameObject)Instantiate(stageModel[GameManager.Instance.selectedStage - 1], new Vector3(30, 0, 0), Quaternion.identity);
        UpdateTextRecord();
    }

    public virtual void Back ()
    {
        // The exit sound plays on every call, even when the state does not change.
        Instance.PlaySound(Instance.buttonExit);

        if(currentState == 0)
            AndroidManager.Instance.ExitGame();

        // These ifs run in sequence, not as else-if. Each branch sets currentState and fading
        // before returning, so no later branch fires in the same call.
        if(currentState == 1 && !fading)
            StartCoroutine(ExitState(-1, 0, state1Group, true));

        if(currentState == 2 && !fading)
        {
            // Order matters: LoadMainMenu's EnterState sets state 0, and the EnterState after it
            // overrides that to 1, leaving the mode screen current.
            StartCoroutine(ExitState(-1, 0, state2Group, true));

            LoadMainMenu();
            StartCoroutine(EnterState(-1, 1, state1Group, false));
            ActiveCameras(false);
            BlurBackground(false);
        }
        
        if(currentState == 3 && !fading)
        {
            StartCoroutine(ExitState(-1, 0, state3Group, true));

            LoadMainMenu();
            StartCoroutine(EnterState(-1, 1, state1Group, false));
            Instance.ActiveCameraStage(false);
            Instance.recordText.Hide();
        }
        
        if(currentState == 4 && !fading)
        {
            // State 4 shows the character group. Leaving it returns to stage choice and turns the
            // stage camera and record text back on.
            StartCoroutine(ExitState(-1, 0, state2Group, true));
            StartCoroutine(EnterState(-1, 3, state3Group, false));
            ActiveCameras(false);
            Instance.ActiveCameraStage(true);
            Instance.recordText.Show();
        }
    }

    public virtual void Play ()
    {
        if(GameManager.Instance.selectedPlayer != null)
        {
            // Each mode flag is checked on its own. Story mode always loads stage 1, while
            // survival mode loads the chosen stage.
            if(GameManager.Instance.storyMode)
                GameManager.Instance.StartCoroutine(GameManager.Instance.LoadStage(1));

            if(GameManager.Instance.survivalMode)
                GameManager.Instance.StartCoroutine(GameManager.Instance.LoadStage(GameManager.Instance.selectedStage));
        }
    }

    public virtual void PlaySound (AudioClip clip)
    {
        // A single shared source is used, so a new sound replaces the clip and cuts off any sound
        // still playing.
        menuSFXSource.clip = clip;
        menuSFXSource.Play();
    }
}
