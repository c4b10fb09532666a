/*
 * Declares the data of a Unity stage component: inspector-set prefabs, dialogue, cinematic clips
 * and music, spawn-frequency tables, counters, and private fields for spawned objects. The class
 * has no methods here, so every field is state that other code reads and writes. Public fields
 * appear in the inspector, and their initializers are only defaults until values saved with the
 * scene or prefab replace them.
 */
using System;
using UnityEngine;

[Serializable]
public partial class StageManager : MonoBehaviour
{
    /// <summary>
    /// Static handle shared by all code; Awake assigns it, so a second StageManager would
    /// overwrite it.
    /// </summary>
    [NonSerialized]
    public static StageManager Instance;

    public int stage;
    public GameObject BufferCamera;
    /// <summary>
    /// This field is private with no SerializeField, so Unity does not save it and it starts null
    /// on each load, like the other private object fields below.
    /// </summary>
    private GameObject BufferCameraInstance;

    public bool gameModeStory;
    public bool gameModeBoss;
    public int seenCinematic;
    public int ufoHits;
    /// <summary>
    /// Starts at -1, which no array index can equal, so it can mark that no weapon is recorded yet.
    /// </summary>
    public int lastWeaponID = -1;

    /// <summary>
    /// The three-slot size comes only from this initializer; an array assigned in the inspector
    /// replaces it.
    /// </summary>
    public int[] specialSpawnInBarNumber = new int[3];
    public int specialSpawnInBar = 3;
    public bool[] specialSpawnChecks;

    /// <summary>
    /// These are untyped UnityScript arrays, so read elements come back as object and need a cast.
    /// </summary>
    public UnityScript.Lang.Array enemiesFrecuenciesPerBar;
    public UnityScript.Lang.Array itemsFrecuenciesPerBar;
    public UnityScript.Lang.Array weaponsFrecuenciesPerBar;
    public UnityScript.Lang.Array enemiesFrecuenciesSurvival;
    public UnityScript.Lang.Array itemsFrecuenciesSurvival;
    public UnityScript.Lang.Array weaponsFrecuenciesSurvival;

    /// <summary>
    /// These are defaults only; a saved inspector value such as 20 would replace the 16.
    /// </summary>
    public int survivalModeMaxEnemies = 16;
    public int survivalModeMaxWeapons = 4;
    public int survivalModeMaxItems = 4;

    private GameObject cinematicCamera;
    public AnimationClip[] cinematicIntro;
    public int currentCinematic;
    /// <summary>
    /// Starts at -1, so it matches no real line index until one is assigned.
    /// </summary>
    public int lastDialogueLine = -1;

    public Dialogue[] dialogueIntro;
    public Dialogue[] dialogueBossStart;
    public Dialogue[] dialogueBossEnd;
    public Dialogue[] advise1;
    public Dialogue[] advisebar1;
    public Dialogue[] advisebar2;
    public Dialogue[] advisebar3;

    /// <summary>
    /// These waypoint fields are private and unserialized, so they hold nothing from the inspector.
    /// </summary>
    private int numberOfWaypoints;
    private GameObject[] waypoints;
    private float[] waypointsSpawnRadius;
    private float[] waypointsRadiusToCheck;
    private float[] waypointsAreaToCalculateDistribution;

    public StoryStartPositions storyStartPositions;
    public StoryStartPositions bossStartPositions;
    public GameObject[] deleteToBossMode;
    public GameObject[] addToBossMode;

    /// <summary>
    /// Each cinematic prefab is paired with a private instance field and a CinematicActions field,
    /// which keeps the inspector asset apart from any runtime copy.
    /// </summary>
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
    public GameObject kingMoonstarCinematics;
    private GameObject kingMoonstarCinematicsInstance;
    private CinematicActions kingMoonstarActions;
    public GameObject princessCinematics;
    private GameObject princessCinematicsInstance;
    private CinematicActions princessActions;
    public GameObject bossCinematics;
    private GameObject bossCinematicsInstance;
    private CinematicActions bossActions;

    public GameObject explosionPrefab;
    private GameObject explosionInstance;
    private GameObject characterInstance;
    public bool characterReady;
    public GameObject[] preloadPrefab;
    public GameObject aircraftPrefab;
    private GameObject aircraftInstance;
    public GameObject ufoPrefab;
    private GameObject ufoInstance;
    public GameObject bossPrefab;
    private GameObject bossInstance;
    public Texture bossImage;

    /// <summary>
    /// This holds three entries by default, the same count as specialSpawnInBarNumber and
    /// cinematicMusic.
    /// </summary>
    public int[] rocketBarMaxPointsNumber = new int[3];
    public int rocketBarMaxPoints;
    public float rocketBarPoints;
    public float deadWaitTime = 3;

    public AudioClipPlus stageMusic;
    public AudioClipPlus bossMusic;
    public AudioClipPlus[] cinematicMusic = new AudioClipPlus[3];
    public AudioSource audioSource;
    public float audioFadeTime = 0.33f;
}
