/*
 * Keeps game-wide state alive across scene loads: mode flags, stage unlocks, story save values and
 * survival records, stored through PlayerPrefs and PlayerPrefsX. Awake lets only the first manager
 * survive, then loads unlocks and records and checks for a save. Pause and advice both freeze
 * Time.timeScale and keep the earlier scale in currentTimeScale, and showingAdvice stops pause
 * from touching the scale. Scene changes close the shutter, show the loading banner, call
 * Application.LoadLevel and wait for it. Survival scores go from LoadMenu into
 * survivalCurrentPoints, are compared in CheckRecords, and are written by GenerateAndSaveRecords
 * once CurrentName gives a name.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using System;

[Serializable]
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake by the first manager; any later copy destroys its game object.
	/// </summary>
	[NonSerialized]
	public static GameManager Instance;
	[NonSerialized]
	public static AndroidManager AndroidManager;
	public bool hasDataSaved;
	public bool continued;
	public bool storyMode;
	public bool survivalMode;
	public bool menu;
	public bool playing;
	/// <summary>
	/// Mirrors the "UnlockStages" pref, and that pref is only written when the new value is larger,
	/// so this class never lowers the stored value.
	/// </summary>
	public int unlockStages;
	public int currentStage;
	public int seenCinematic;
	public int currentProgress;
	public int currentCharacter;
	public int currentWeapon;
	public int selectedStage;
	public int selectedStagePrevious;
	public GameObject selectedPlayer;
	public GameObject katyPlayable;
	public GameObject duncanPlayable;
	public bool timeCompressed;
	private float startTimeTimeCompression;
	/// <summary>
	/// Time scale saved when pause or advice froze time, and restored when they end.
	/// </summary>
	public float currentTimeScale;
	public bool pause;
	public bool showingAdvice;
	/// <summary>
	/// Set when button A is held as pause or advice begins; on resume, ReleaseCharge runs if the
	/// button was let go meanwhile.
	/// </summary>
	public bool buttonAPressedBeforeInterrupt;
	public ShutterEffect shutter;
	public float shutterSpeed = 0.15f;
	public TextureGUI loadingBanner;
	/// <summary>
	/// These three arrays are indexed by stage minus one.
	/// </summary>
	public int[] survivalRecords;
	public string[] survivalRecordsName;
	public int[] survivalCurrentPoints;
	public int stage1Record;
	public string stage1RecordName;
	public int stage1current;
	public int stage2Record;
	public string stage2RecordName;
	public int stage2current;
	public int stage3Record;
	public string stage3RecordName;
	public int stage3current;
	public int stage4Record;
	public string stage4RecordName;
	public int stage4current;
	public string currentName;
	
	/// <summary>
	/// Four entries each, so records exist before any pref is read; Awake may swap in stored arrays
	/// of whatever length was saved.
	/// </summary>
	public GameManager() {
		survivalRecords = new int[4];
		survivalRecordsName = new string[4];
		survivalCurrentPoints = new int[4];
	}
	
	public virtual void Awake()
	{
		// A second manager destroys its whole game object, leaving the first as the only instance.
		if (GameManager.Instance != null)
		{
			UnityEngine.Object.Destroy(this.gameObject);
		}
		else
		{
			UnityEngine.Object.DontDestroyOnLoad(this);
			GameManager.Instance = this;
			// GetInt returns 0 for a missing key, so a fresh install starts at 0.
			this.unlockStages = PlayerPrefs.GetInt("UnlockStages");
			// Without these keys the empty arrays from the constructor stay in place.
			if (PlayerPrefs.HasKey("survivalRecords"))
			{
				this.survivalRecords = PlayerPrefsX.GetIntArray("survivalRecords");
			}
			if (PlayerPrefs.HasKey("survivalRecordsName"))
			{
				this.survivalRecordsName = PlayerPrefsX.GetStringArray("survivalRecordsName");
			}
			this.CheckSaveData();
			this.InMenu();
			this.shutter.PreloadShutter();
		}
	}
	
	public virtual void Update()
	{
		// While playing, both branches toggle, so Escape flips pause either way; outside play it
		// steps back in the menu.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (this.playing)
			{
				if (this.pause)
				{
					this.TooglePause();
				}
				else
				{
					this.TooglePause();
				}
			}
			else
			{
				GUIMenu.Instance.Back();
			}
		}
	}
	
	/// <summary>
	/// Waits one frame, then opens pause only if the game is neither paused nor in the menu; it
	/// never unpauses.
	/// </summary>
	public virtual IEnumerator OnApplicationPause() {
		yield return null;
		if (!this.pause && !this.menu)
		{
			this.TooglePause();
		}
	}
	
	public virtual void TooglePause() {
		if (this.pause)
		{
			GUIManager.Instance.DisablePause();
			// While advice is shown, time stays frozen; ToogleAdvice restores the scale when it
			// closes.
			if (!this.showingAdvice)
			{
				Time.timeScale = this.currentTimeScale;
			}
			this.pause = false;
			if (this.buttonAPressedBeforeInterrupt && !MIRODEX_Controller.Instance.buttonA)
			{
				MIRODEX_Controller.Instance.ReleaseCharge();
				this.buttonAPressedBeforeInterrupt = false;
			}
			// Music is resumed only when a clip is set and it is not already playing.
			if (!StageManager.Instance.audioSource.isPlaying && StageManager.Instance.audioSource.clip != null)
			{
				StageManager.Instance.audioSource.Play();
			}
		}
		else
		{
			if (MIRODEX_Controller.Instance != null && MIRODEX_Controller.Instance.buttonA)
			{
				this.buttonAPressedBeforeInterrupt = true;
			}
			if (GUIManager.Instance != null)
			{
				GUIManager.Instance.EnablePause();
			}
			if (!this.showingAdvice)
			{
				this.currentTimeScale = Time.timeScale;
			}
			// Time is slowed to one millionth, not zero; resuming restores currentTimeScale.
			Time.timeScale = 1E-06f;
			if (StageManager.Instance.audioSource.isPlaying && StageManager.Instance.audioSource.clip != null)
			{
				StageManager.Instance.audioSource.Pause();
			}
			this.pause = true;
		}
	}
	
	/// <summary>
	/// Unlike TooglePause, this sets the scale to 1 rather than the saved one and leaves audio and
	/// charge state alone.
	/// </summary>
	public virtual void PauseOff() {
		GUIManager.Instance.DisablePause();
		if (!this.showingAdvice)
		{
			Time.timeScale = 1f;
		}
		this.pause = false;
	}
	
	/// <summary>
	/// Opening always overwrites currentTimeScale; closing restores it even if pause is still on.
	/// </summary>
	public virtual void ToogleAdvice() {
		if (this.showingAdvice)
		{
			this.showingAdvice = false;
			Time.timeScale = this.currentTimeScale;
			if (this.buttonAPressedBeforeInterrupt && !MIRODEX_Controller.Instance.buttonA)
			{
				MIRODEX_Controller.Instance.ReleaseCharge();
				this.buttonAPressedBeforeInterrupt = false;
			}
		}
		else
		{
			if (MIRODEX_Controller.Instance.buttonA)
			{
				this.buttonAPressedBeforeInterrupt = true;
			}
			this.currentTimeScale = Time.timeScale;
			Time.timeScale = 1E-06f;
			this.showingAdvice = true;
		}
	}
	
	/// <summary>
	/// Example: quantity 0.5, time 4. The scale drops to 0.5, fixedDeltaTime halves, and spd
	/// doubles (spd / 0.5). The loop ends once game time passes start plus 2, about 4 real seconds,
	/// then speed, scale and fixed step are put back.
	/// </summary>
	public virtual IEnumerator TimeCompression(float time, float quantity) {
		// Set before the guard, so a call during an active compression moves the end time forward.
		this.startTimeTimeCompression = Time.time;
		if (this.timeCompressed)
		{
			yield break;
		}
		PlayerStats.Instance.currentSpeed = PlayerStats.Instance.spd;
		this.timeCompressed = true;
		Time.timeScale = quantity;
		Time.fixedDeltaTime = Time.fixedDeltaTime * quantity;
		PlayerStats.Instance.spd = PlayerStats.Instance.spd / quantity;
		MIRODEX_Motor.Instance.moveSpeed = PlayerStats.Instance.spd;
		PlayerStats.Instance.SetAnimationSpeedUp(quantity);
		// Also stops early if timeCompressed is cleared.
		while (this.timeCompressed)
		{
			if (!(Time.time <= this.startTimeTimeCompression + time * quantity))
			{
				break;
			}
			yield return null;
		}
		PlayerStats.Instance.spd = PlayerStats.Instance.currentSpeed;
		MIRODEX_Motor.Instance.moveSpeed = PlayerStats.Instance.spd;
		this.timeCompressed = false;
		PlayerStats.Instance.SetAnimationSpeedDown(quantity);
		// Goes back to 1, not to the scale from before the compression.
		Time.timeScale = 1f;
		Time.fixedDeltaTime = Time.fixedDeltaTime / quantity;
	}
	
	public virtual void InMenu() {
		this.menu = true;
		this.playing = false;
		this.storyMode = false;
	}
	
	public virtual void InGame() {
		this.menu = false;
		this.playing = true;
	}
	
	public virtual void StoryModeSelected() {
		this.storyMode = true;
		this.survivalMode = false;
	}
	
	public virtual void survivalModeSelected() {
		this.storyMode = false;
		this.survivalMode = true;
	}
	
	/// <summary>
	/// Story mode saves and returns to scene 0; survival records the score and hands off to
	/// LoadMenuState(3), which saves and opens the records screen.
	/// </summary>
	public virtual IEnumerator LoadMenu() {
		if (this.storyMode)
		{
			this.PauseOff();
			yield return this.StartCoroutine_Auto(this.SaveProgress());
			Application.LoadLevel(0);
			this.InMenu();
		}
		if (this.survivalMode)
		{
			this.PauseOff();
			// Stage 1 writes index 0; the stage must be 1 to 4 to fit the four-entry array.
			this.survivalCurrentPoints[StageManager.Instance.stage - 1] = (int)StageManager.Instance.rocketBarPoints;
			// Started, not awaited, so LoadMenu ends at once.
			Instance.StartCoroutine_Auto(Instance.LoadMenuState(3));
		}
	}
	
	/// <summary>
	/// Only states 1 and 3 change the menu; any other value just returns to it.
	/// </summary>
	public virtual IEnumerator LoadMenuState(int state) {
		this.PauseOff();
		yield return this.StartCoroutine_Auto(this.SaveProgress());
		Application.LoadLevel(0);
		this.InMenu();
		// Menu calls below run only after the level has loaded.
		while (Application.isLoadingLevel)
		{
			yield return null;
		}
		if (state == 1)
		{
			GUIMenu.Instance.PlaySound(GUIMenu.Instance.buttonEnter);
			GUIMenu.Instance.StartCoroutine_Auto(GUIMenu.Instance.EnterState(0, 1, GUIMenu.Instance.state1Group, false));
		}
		if (state == 3)
		{
			GUIMenu.Instance.StartCoroutine_Auto(GUIMenu.Instance.ExitState(-1, 1, GUIMenu.Instance.state0CGroup, false));
			GUIMenu.Instance.StartCoroutine_Auto(GUIMenu.Instance.ExitState(-1, 1, GUIMenu.Instance.state1Group, false));
			GUIMenu.Instance.StartCoroutine_Auto(GUIMenu.Instance.EnterState(-1, 3, GUIMenu.Instance.state3Group, false));
			GUIMenu.Instance.BlurBackground(true);
			GUIMenu.Instance.ActiveCameraStage(true);
			Instance.survivalModeSelected();
			// May ask for a name; the records are written later through CurrentName.
			this.CheckRecords();
			GUIMenu.Instance.UpdateTextRecord();
		}
	}
	
	public virtual IEnumerator LoadStage(int stage) {
		if (Application.loadedLevel == 0)
		{
			GUIMenu.Instance.ActiveCameras(false);
		}
		yield return this.StartCoroutine_Auto(this.CloseShutter());
		this.ShutterPercentage(0f);
		this.loadingBanner.texture.gameObject.active = true;
		this.loadingBanner.setTexture();
		if (this.storyMode)
		{
			// Example: loading stage 3 raises unlockStages to at least 2.
			if (stage - 1 > this.unlockStages)
			{
				this.unlockStages = stage - 1;
			}
			if (PlayerPrefs.GetInt("UnlockStages") < this.unlockStages)
			{
				PlayerPrefs.SetInt("UnlockStages", this.unlockStages);
				PlayerPrefs.Save();
			}
		}
		Application.LoadLevel(stage);
		while (Application.isLoadingLevel)
		{
			yield return null;
		}
		this.loadingBanner.texture.gameObject.active = false;
		this.loadingBanner.setTexture();
		this.shutter.DisableAll();
		// Waits one more frame after loading before saving, and the save is not awaited.
		yield return null;
		this.StartCoroutine_Auto(this.SaveProgress());
	}
	
	/// <summary>
	/// Sets the field even to a lower level, but the pref is only ever raised.
	/// </summary>
	public virtual void SaveLastLevelProgress(int level) {
		if (this.storyMode)
		{
			this.unlockStages = level;
			if (PlayerPrefs.GetInt("UnlockStages") < this.unlockStages)
			{
				PlayerPrefs.SetInt("UnlockStages", this.unlockStages);
				PlayerPrefs.Save();
			}
		}
	}
	
	/// <summary>
	/// SmoothDamp aims past 1 at 1.1 so the value reaches 1 in finite time and the loop ends.
	/// </summary>
	public virtual IEnumerator OpenShutter() {
		float percentage = 0;
		float perVel = default(float);
		this.shutter.SetShutter(percentage);
		while (percentage < 1)
		{
			percentage = Mathf.SmoothDamp(percentage, 1.1f, ref perVel, this.shutterSpeed);
			this.shutter.SetShutter(percentage);
			yield return null;
		}
		this.shutter.DisableAll();
	}
	
	/// <summary>
	/// Likewise aims below zero, at -0.1, so the closing loop ends.
	/// </summary>
	public virtual IEnumerator CloseShutter() {
		float percentage = 1;
		float perVel = default(float);
		this.shutter.SetShutter(percentage);
		while (percentage > 0)
		{
			percentage = Mathf.SmoothDamp(percentage, -0.1f, ref perVel, this.shutterSpeed);
			this.shutter.SetShutter(percentage);
			yield return null;
		}
		this.shutter.DisableAll();
	}
	
	public virtual void ShutterPercentage(float percentage) {
		this.shutter.SetShutter(percentage);
	}
	
	/// <summary>
	/// Runs at once and returns an empty enumerator, so callers waiting on it resume right away; it
	/// saves only in story mode.
	/// </summary>
	public virtual IEnumerator SaveProgress() {
		if (this.storyMode)
		{
			this.currentStage = Application.loadedLevel;
			PlayerPrefs.SetInt("currentStage", this.currentStage);
			PlayerPrefs.SetInt("seenCinematic", StageManager.Instance.seenCinematic);
			if (StageManager.Instance.gameModeStory)
			{
				this.currentProgress = StageManager.Instance.ufoHits;
			}
			if (StageManager.Instance.gameModeBoss)
			{
				// Checked after story mode, so boss mode wins when both flags are set.
				this.currentProgress = 3;
			}
			PlayerPrefs.SetInt("currentProgress", this.currentProgress);
			// Chosen by the selected object's name: "katyPlay" gives 0, anything else 1.
			if (this.selectedPlayer.name == "katyPlay")
			{
				this.currentCharacter = 0;
			}
			else
			{
				this.currentCharacter = 1;
			}
			PlayerPrefs.SetInt("currentCharacter", this.currentCharacter);
			if (Weapon.Instance != null)
			{
				// ID 14 is saved as the last active weapon instead.
				if (Weapon.Instance.activeWeaponID != 14)
				{
					PlayerPrefs.SetInt("currentWeapon", Weapon.Instance.activeWeaponID);
				}
				else
				{
					PlayerPrefs.SetInt("currentWeapon", Weapon.Instance.lastActiveWeaponID);
				}
			}
			else
			{
				// With no Weapon, the default weapon ID equals the character index.
				if (this.currentCharacter == 0)
				{
					PlayerPrefs.SetInt("currentWeapon", 0);
				}
				if (this.currentCharacter == 1)
				{
					PlayerPrefs.SetInt("currentWeapon", 1);
				}
			}
			PlayerPrefs.Save();
		}
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Runs at once; missing keys read as 0.
	/// </summary>
	public virtual IEnumerator LoadProgress() {
		this.currentStage = PlayerPrefs.GetInt("currentStage");
		this.seenCinematic = PlayerPrefs.GetInt("seenCinematic");
		this.currentProgress = PlayerPrefs.GetInt("currentProgress");
		this.currentCharacter = PlayerPrefs.GetInt("currentCharacter");
		this.currentWeapon = PlayerPrefs.GetInt("currentWeapon");
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// Only the "currentStage" key decides whether a save exists.
	/// </summary>
	public virtual void CheckSaveData() {
		if (PlayerPrefs.HasKey("currentStage"))
		{
			this.hasDataSaved = true;
		}
		else
		{
			this.hasDataSaved = false;
		}
	}
	
	public virtual IEnumerator Continue() {
		yield return this.StartCoroutine_Auto(this.LoadProgress());
		this.continued = true;
		this.StoryModeSelected();
		yield return this.StartCoroutine_Auto(this.CloseShutter());
		this.ShutterPercentage(0f);
		this.loadingBanner.texture.gameObject.active = true;
		this.loadingBanner.setTexture();
		// A value other than 0 or 1 leaves selectedPlayer unchanged.
		if (this.currentCharacter == 0)
		{
			GameManager.Instance.selectedPlayer = GameManager.Instance.katyPlayable;
		}
		if (this.currentCharacter == 1)
		{
			GameManager.Instance.selectedPlayer = GameManager.Instance.duncanPlayable;
		}
		// currentStage holds the level index that SaveProgress took from Application.loadedLevel.
		Application.LoadLevel(this.currentStage);
		while (Application.isLoadingLevel)
		{
			yield return null;
		}
		this.loadingBanner.texture.gameObject.active = false;
		this.loadingBanner.setTexture();
		this.shutter.DisableAll();
	}
	
	/// <summary>
	/// Asks for a name once per beaten record, so beating two stages asks twice.
	/// </summary>
	public virtual void CheckRecords() {
		for (int a = 0; a < 4; a++) if (survivalCurrentPoints[a] > survivalRecords[a]) global::AndroidManager.Instance.InsertNameRecord();
	}
	
	/// <summary>
	/// The same currentName goes into every beaten slot; PlayerPrefs.Save is not called here.
	/// </summary>
	public virtual void GenerateAndSaveRecords() {
		for (int a = 0; a < 4; a++) if (survivalCurrentPoints[a] > survivalRecords[a]) {
			survivalRecords[a] = survivalCurrentPoints[a];
			survivalRecordsName[a] = currentName;
		}
		PlayerPrefsX.SetIntArray("survivalRecords", survivalRecords);
		PlayerPrefsX.SetStringArray("survivalRecordsName", survivalRecordsName);
		GUIMenu.Instance.UpdateTextRecord();
	}
	
	/// <summary>
	/// Receives the entered name and at once saves any beaten records under it.
	/// </summary>
	public virtual void CurrentName(string name) {
		Debug.Log("CurrentName");
		currentName = name;
		GenerateAndSaveRecords();
	}
}
