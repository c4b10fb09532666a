/*
 * Switches a stage between dialogue, story play, boss play and survival play, and spawns the
 * actors each mode needs. EndDialogue picks the next step from currentCinematic and stage: start
 * story mode, start boss mode, load the next stage, or save and return to the menu. Each start
 * coroutine swaps the cinematic camera for a buffer camera, preloads effects, enables a layout,
 * spawns the player and aircraft, and waits until CharacterReady sets characterReady. It then
 * finishes with music and an opened shutter. The rocket-bar fields are shared by AddRocketBar,
 * ResetRocketBar, Hit and SetHits; SetHits picks per-bar tables by ufoHits.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public partial class StageManager : MonoBehaviour
{
    public virtual IEnumerator EndDialogue()
    {
        // While advice is showing, ending the dialogue only restores the controls and toggles the
        // advice off. The yield break also skips the reset of lastDialogueLine at the end.
        if (GameManager.Instance.showingAdvice)
        {
            GUIManager.Instance.ShowControls();
            GameManager.Instance.ToogleAdvice();
            yield break;
        }
        if (currentCinematic == 0)
        {
            // The shutter has to finish closing before ClearToGame runs. The shutter percentage is
            // then set to 0 before the mode coroutine starts.
            yield return StartCoroutine_Auto(CloseShutter());
            GUIManager.Instance.ShutterPercentage(0);
            ClearToGame();
            seenCinematic = 1;
            // This is started but not awaited, so EndDialogue goes on to reset lastDialogueLine
            // while story setup is still running.
            StartCoroutine_Auto(StartGameModeStory());
        }
        if (currentCinematic == 1)
        {
            yield return StartCoroutine_Auto(CloseShutter());
            GUIManager.Instance.ShutterPercentage(0);
            ClearToGame();
            StartCoroutine_Auto(StartBossMode());
        }
        // Stages 1 to 3 load the next stage through GameManager's coroutine runner. Stage 4 closes
        // the shutter, saves progress for level 4 and loads the menu. Any other stage value does
        // nothing here.
        if (currentCinematic == 2)
        {
            if (stage == 1)
            {
                GameManager.Instance.StartCoroutine_Auto(GameManager.Instance.LoadStage(2));
            }
            if (stage == 2)
            {
                GameManager.Instance.StartCoroutine_Auto(GameManager.Instance.LoadStage(3));
            }
            if (stage == 3)
            {
                GameManager.Instance.StartCoroutine_Auto(GameManager.Instance.LoadStage(4));
            }
            if (stage == 4)
            {
                yield return StartCoroutine_Auto(CloseShutter());
                GUIManager.Instance.ShutterPercentage(0);
                GameManager.Instance.SaveLastLevelProgress(4);
                GameManager.Instance.StartCoroutine_Auto(GameManager.Instance.LoadMenu());
            }
        }
        // Every path except the advice case reaches this reset.
        lastDialogueLine = -1;
    }

    /// <summary>
    /// Sets up story play. The player is spawned as a coroutine, and the ufo is only placed once
    /// CharacterReady has flagged the character.
    /// </summary>
    public virtual IEnumerator StartGameModeStory()
    {
        GameManager.Instance.timeCompressed = false;
        // The buffer camera exists only while the cinematic camera is gone and preloading runs. It
        // is destroyed once the gaming layout is enabled.
        BufferCameraInstance = (GameObject)Instantiate(BufferCamera);
        Destroy(cinematicCamera);
        GUIManager.Instance.ShutterPercentage(0);
        yield return StartCoroutine_Auto(ObjectPreloader());
        GUIManager.Instance.EnableGamingLayout(0);
        Destroy(BufferCameraInstance);
        // On stage 4 the princess is placed at a fixed spot, turned 180 degrees about the vertical
        // axis.
        if (stage==4) SetPrincessCinematics((new Vector3(0.5f,0f,5.5f)),( new Vector3(0,180,0)));
        StartCoroutine_Auto(SetPlayer(storyStartPositions.player));
        SetAircraft(storyStartPositions.aircraft);
        // Polls once per frame until CharacterReady sets the flag. If it is never called, this
        // coroutine waits forever.
        while (!characterReady)
        {
            yield return null;
        }

        // SetUfo runs before SetHits, so ufoInstance is set and SetHits also applies the enemy
        // frequencies for the current bar.
        SetUfo(storyStartPositions.ufo);
        SetHits();
        // The flag is cleared so that the next mode start waits for its own character.
        characterReady = false;
        gameModeStory = true;
        gameModeBoss = false;
        StartCoroutine_Auto(PlaySound(stageMusic,true));
        yield return StartCoroutine_Auto(OpenShutter());
        // The first-time advice appears only on stage 1, when unlockStages is 0 and the run was
        // not continued.
        if (stage==1 && GameManager.Instance.unlockStages==0 && !GameManager.Instance.continued)
        {
            StartAdvice(advise1);
        }
    }

    /// <summary>
    /// Sets up boss play. Unlike story mode, the mode flags are set first, and the boss is spawned
    /// before waiting for the character.
    /// </summary>
    public virtual IEnumerator StartBossMode()
    {
        gameModeStory = false;
        gameModeBoss = true;
        GameManager.Instance.timeCompressed = false;
        BufferCameraInstance = (GameObject)Instantiate(BufferCamera);
        Destroy(cinematicCamera);
        GUIManager.Instance.ShutterPercentage(0);
        yield return StartCoroutine_Auto(ObjectPreloader());
        GUIManager.Instance.EnableGamingLayout(1);
        Destroy(BufferCameraInstance);
       StartCoroutine_Auto(SetPlayer(bossStartPositions.player));
        SetAircraft(bossStartPositions.aircraft);
        // Objects listed in deleteToBossMode are removed before the boss scene is built.
        DestroyObjectsInArray(deleteToBossMode);
        if (stage==4)
        {
            SetPrincessCinematics((new Vector3(0.5f,0f,5.5f)),( new Vector3(0,180,0)));
            princessActions.ChangeFace(0);
            // On stage 4, addToBossMode must hold at least two prefabs: index 0 is placed on the
            // left side at x -7.4 and index 1 on the right at x 8.6.
            GameObject handr = (GameObject)Instantiate(addToBossMode[0], new Vector3(-7.4f,0.9f,6.9f),Quaternion.identity);
            SetEulerAxis(handr.transform, 1, 180);
            GameObject handl = (GameObject)Instantiate(addToBossMode[1], new Vector3(8.6f,0.9f,6.9f),Quaternion.identity);
            SetEulerAxis(handl.transform, 1, 180);
            // The second hand is mirrored by negating its local x scale. For example, a scale of
            // (1, 1, 1) becomes (-1, 1, 1).
            Vector3 handlScale = handl.transform.localScale;
            handlScale.x *=-1;
            handl.transform.localScale = handlScale;
        }
        SetBoss(bossStartPositions.ufo,  new Vector3(0,180,0));
        SetHits();
        while (!characterReady)
        {
            yield return null;
        }
        // The last weapon is restored unless lastWeaponID is -1. The secondary weapon is always
        // cleared with -1.
        if(lastWeaponID!=-1) Weapon.Instance.SetActiveWeapon(lastWeaponID);
        Weapon.Instance.SetActiveSecondaryWeapon(-1);
        characterReady=false;
        StartCoroutine_Auto(PlaySound(bossMusic,true));
        yield return StartCoroutine_Auto(OpenShutter());
    }

    /// <summary>
    /// Follows the story start without the princess and without SetHits. It uses layout 2 and still
    /// sets gameModeStory to true.
    /// </summary>
    public virtual IEnumerator StartGameModeSurvival()
    {
        GameManager.Instance.timeCompressed = false;
        BufferCameraInstance = (GameObject)Instantiate(BufferCamera);
        Destroy(cinematicCamera);
        GUIManager.Instance.ShutterPercentage(0);
        yield return StartCoroutine_Auto(ObjectPreloader());
        GUIManager.Instance.EnableGamingLayout(2);
        Destroy(BufferCameraInstance);
        StartCoroutine_Auto(SetPlayer(storyStartPositions.player));
        SetAircraft(storyStartPositions.aircraft);
        while (!characterReady)
        {
            yield return null;
        }

        SetUfo(storyStartPositions.ufo);
        characterReady = false;
        gameModeStory = true;
        gameModeBoss = false;
        StartCoroutine_Auto(PlaySound(stageMusic,true));
        yield return StartCoroutine_Auto(OpenShutter());
    }

    /// <summary>
    /// Releases the wait loops in the three mode start coroutines. It is also what makes them clear
    /// the flag again.
    /// </summary>
    public virtual void CharacterReady()
    {
        characterReady = true;
    }

    /// <summary>
    /// Each listed effect is created and played for one frame, then destroyed, so its first real
    /// use does not stall play. Prefabs are matched by exact name. A prefab matching no name is
    /// destroyed at the end of its own step.
    /// </summary>
    public virtual IEnumerator ObjectPreloader()
    {
        GameObject instance = null;
        for (int i = 0; i < preloadPrefab.Length; i++)
        {
            instance = (GameObject)Instantiate(preloadPrefab[i]);
            if (preloadPrefab[i].name=="explosion")
            {
                ((Explosion)instance.GetComponent(typeof(Explosion))).StartCoroutine_Auto(((Explosion)instance.GetComponent(typeof(Explosion))).Explode(60,60));
                yield return null;
                Destroy(instance);
            }
            if (preloadPrefab[i].name=="damageText")
            {
                ((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).target=instance.transform;
                ((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).StartCoroutine_Auto(((DamageNumbers)instance.GetComponent(typeof(DamageNumbers))).Up(10,0.1f,0.1f));
                yield return null;
                Destroy(instance);
            }
            if (preloadPrefab[i].name=="enemyBubble")
            {
                ((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).target=instance.transform;
                ((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).StartCoroutine_Auto(((EnemyBubble)instance.GetComponent(typeof(EnemyBubble))).Up(1,1,1));
                yield return null;
                Destroy(instance);
            }
            if (preloadPrefab[i].name=="enemyLifeBar")
            {
                ((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).target=instance.transform;
                ((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine_Auto(((EnemyLifeBar)instance.GetComponent(typeof(EnemyLifeBar))).Up(1,1,1));
                yield return null;
                Destroy(instance);
            }
            // Runs for every prefab. For a prefab that matched a name, the instance was already
            // destroyed after its one-frame wait.
            Destroy(instance);
        }
    }

    /// <summary>
    /// Works on the world rotation. It converts it to Euler angles, replaces one component (0 is x,
    /// 1 is y, 2 is z) and writes the rotation back.
    /// </summary>
    private static void SetEulerAxis(Transform target, int axis, float value)
    {
        Quaternion current = target.rotation;
        Vector3 angles = current.eulerAngles;
        angles[axis] = value;
        current.eulerAngles = angles;
        target.rotation = current;
    }

    /// <summary>
    /// Returns the value unchanged if it is already a UnityScript Array. Otherwise it converts it
    /// through the Boo runtime, which is how the per-bar frequency entries reach Ufo and Professor.
    /// </summary>
    private static UnityScript.Lang.Array ToScriptArray(object value)
    {
        if (!(value is UnityScript.Lang.Array))
        {
            value = Boo.Lang.Runtime.RuntimeServices.Coerce(value, typeof(UnityScript.Lang.Array));
        }
        return (UnityScript.Lang.Array)value;
    }

    /// <summary>
    /// Each Set...Cinematics method shares this pattern: instantiate, give a fixed name in place of
    /// Unity's "(Clone)" suffix, and position. It then applies the rotation one axis at a time and
    /// caches the CinematicActions component for later calls.
    /// </summary>
    public virtual void SetAvionProfesorCinematics(Vector3 position, Vector3 rotation)
    {
        avionProfesorCinematicsInstance = (GameObject)Instantiate(avionProfesorCinematics);
        avionProfesorCinematicsInstance.gameObject.name="avionProfesorCinematics";
        avionProfesorCinematicsInstance.transform.position=position;
        SetEulerAxis(avionProfesorCinematicsInstance.transform, 0, rotation.x);
        SetEulerAxis(avionProfesorCinematicsInstance.transform, 1, rotation.y);
        SetEulerAxis(avionProfesorCinematicsInstance.transform, 2, rotation.z);
        avionProfesorActions = (CinematicActions)avionProfesorCinematicsInstance.GetComponent(typeof(CinematicActions));
    }

    public virtual void SetKatyCinematics(Vector3 position, Vector3 rotation)
    {
        katyCinematicsInstance = (GameObject)Instantiate(katyCinematics);
        katyCinematicsInstance.gameObject.name="katyCinematics";
        katyCinematicsInstance.transform.position=position;
        SetEulerAxis(katyCinematicsInstance.transform, 0, rotation.x);
        SetEulerAxis(katyCinematicsInstance.transform, 1, rotation.y);
        SetEulerAxis(katyCinematicsInstance.transform, 2, rotation.z);
        katyActions = (CinematicActions)katyCinematicsInstance.GetComponent(typeof(CinematicActions));
    }

    public virtual void SetDuncanCinematics(Vector3 position, Vector3 rotation)
    {
        duncanCinematicsInstance = (GameObject)Instantiate(duncanCinematics);
        duncanCinematicsInstance.gameObject.name="duncanCinematics";
        duncanCinematicsInstance.transform.position=position;
        SetEulerAxis(duncanCinematicsInstance.transform, 0, rotation.x);
        SetEulerAxis(duncanCinematicsInstance.transform, 1, rotation.y);
        SetEulerAxis(duncanCinematicsInstance.transform, 2, rotation.z);
        duncanActions = (CinematicActions)duncanCinematicsInstance.GetComponent(typeof(CinematicActions));
    }

    public virtual void SetUfoCinematics(Vector3 position, Vector3 rotation)
    {
        ufoCinematicsInstance = (GameObject)Instantiate(ufoCinematics);
        ufoCinematicsInstance.gameObject.name="ufoCinematics";
        ufoCinematicsInstance.transform.position=position;
        SetEulerAxis(ufoCinematicsInstance.transform, 0, rotation.x);
        SetEulerAxis(ufoCinematicsInstance.transform, 1, rotation.y);
        SetEulerAxis(ufoCinematicsInstance.transform, 2, rotation.z);
        ufoActions = (CinematicActions)ufoCinematicsInstance.GetComponent(typeof(CinematicActions));
    }

    public virtual void SetBossCinematics(Vector3 position, Vector3 rotation)
    {
        bossCinematicsInstance = (GameObject)Instantiate(bossCinematics);
        bossCinematicsInstance.gameObject.name="bossCinematics";
        bossCinematicsInstance.transform.position=position;
        SetEulerAxis(bossCinematicsInstance.transform, 0, rotation.x);
        SetEulerAxis(bossCinematicsInstance.transform, 1, rotation.y);
        SetEulerAxis(bossCinematicsInstance.transform, 2, rotation.z);
        bossActions = (CinematicActions)bossCinematicsInstance.GetComponent(typeof(CinematicActions));
    }

    public virtual void SetKingMoonstarCinematics(Vector3 position, Vector3 rotation)
    {
        kingMoonstarCinematicsInstance = (GameObject)Instantiate(kingMoonstarCinematics);
        kingMoonstarCinematicsInstance.gameObject.name="kingMoonstarCinematics";
        kingMoonstarCinematicsInstance.transform.position=position;
        SetEulerAxis(kingMoonstarCinematicsInstance.transform, 0, rotation.x);
        SetEulerAxis(kingMoonstarCinematicsInstance.transform, 1, rotation.y);
        SetEulerAxis(kingMoonstarCinematicsInstance.transform, 2, rotation.z);
        kingMoonstarActions = (CinematicActions)kingMoonstarCinematicsInstance.GetComponent(typeof(CinematicActions));
    }

    /// <summary>
    /// princessActions is set here. StartBossMode calls ChangeFace on it right after placing the
    /// princess on stage 4.
    /// </summary>
    public virtual void SetPrincessCinematics(Vector3 position, Vector3 rotation)
    {
        princessCinematicsInstance = (GameObject)Instantiate(princessCinematics);
        princessCinematicsInstance.gameObject.name="princessCinematics";
        princessCinematicsInstance.transform.position=position;
        SetEulerAxis(princessCinematicsInstance.transform, 0, rotation.x);
        SetEulerAxis(princessCinematicsInstance.transform, 1, rotation.y);
        SetEulerAxis(princessCinematicsInstance.transform, 2, rotation.z);
        princessActions = (CinematicActions)princessCinematicsInstance.GetComponent(typeof(CinematicActions));
    }

    /// <summary>
    /// The camera follows the new character and looks at its child named "targetLookAt".
    /// </summary>
    public virtual IEnumerator SetPlayer(Vector3 position)
    {
        characterInstance = (GameObject)Instantiate(GameManager.Instance.selectedPlayer, position, Quaternion.identity);
        MIRODEX_Camera.Instance.character = characterInstance.transform;
        MIRODEX_Camera.Instance.TargetLookAt = characterInstance.transform.FindChild("targetLookAt");
        // After a continue, the coroutine waits one frame, re-equips the saved weapon and clears
        // continued. Only the first spawn after a continue restores the weapon.
        if(GameManager.Instance.continued)
        {
            yield return null;
            Weapon.Instance.SetActiveWeapon(GameManager.Instance.currentWeapon);
            GameManager.Instance.continued = false;
        }
    }

    /// <summary>
    /// Copies the stage's waypoint settings onto the aircraft's Professor component before
    /// StartAircraft is run on it.
    /// </summary>
    public virtual void SetAircraft(Vector3 position)
    {
        aircraftInstance = (GameObject)Instantiate(aircraftPrefab, position, Quaternion.identity);
        ((Professor)aircraftInstance.GetComponent(typeof(Professor))).numberOfWaypoints=numberOfWaypoints;
        ((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypoints=waypoints;
        ((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypointsSpawnRadius=waypointsSpawnRadius;
        ((Professor)aircraftInstance.GetComponent(typeof(Professor))).waypointsAreaToCalculateDistribution=waypointsAreaToCalculateDistribution;
        aircraftInstance.gameObject.name="Aircraft";
        // Survival mode sets its own item and weapon frequencies and caps through
        // Professor.Instance.
        if (GameManager.Instance.survivalMode)
        {
            Professor.Instance.SetNewFrecuencies(itemsFrecuenciesSurvival,weaponsFrecuenciesSurvival);
            Professor.Instance.maxWeapons = survivalModeMaxWeapons;
            Professor.Instance.maxItems = survivalModeMaxItems;
        }
        ((Professor)aircraftInstance.GetComponent(typeof(Professor))).StartCoroutine_Auto(((Professor)aircraftInstance.GetComponent(typeof(Professor))).StartAircraft());
    }

    /// <summary>
    /// Gives the ufo the same waypoint settings as the aircraft, plus waypointsRadiusToCheck.
    /// </summary>
    public virtual void SetUfo(Vector3 position)
    {
        ufoInstance = (GameObject)Instantiate(ufoPrefab, position, Quaternion.identity);
        ((Ufo)ufoInstance.GetComponent(typeof(Ufo))).numberOfWaypoints=numberOfWaypoints;
        ((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypoints=waypoints;
        ((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsSpawnRadius=waypointsSpawnRadius;
        ((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsRadiusToCheck=waypointsRadiusToCheck;
        ((Ufo)ufoInstance.GetComponent(typeof(Ufo))).waypointsAreaToCalculateDistribution=waypointsAreaToCalculateDistribution;
        ufoInstance.gameObject.name="ufo";
        if (GameManager.Instance.survivalMode)
        {
            Ufo.Instance.SetNewEnemiesFrecuencies(enemiesFrecuenciesSurvival);
            Ufo.Instance.maxEnemies = survivalModeMaxEnemies;
        }
        ((Ufo)ufoInstance.GetComponent(typeof(Ufo))).StartCoroutine_Auto(((Ufo)ufoInstance.GetComponent(typeof(Ufo))).StartUfo());
        MIRODEX_Camera.Instance.ufo = ufoInstance.transform;
        // Only in story mode does the ufo receive the current hit count.
        if(GameManager.Instance.storyMode)Ufo.Instance.SetHits(ufoHits);
    }

    /// <summary>
    /// Places the boss, turns it, and sets the boss life bar logo to bossImage.
    /// </summary>
    public virtual void SetBoss(Vector3 position, Vector3 rotation)
    {
        bossInstance = (GameObject)Instantiate(bossPrefab, position, Quaternion.identity);
        SetEulerAxis(bossInstance.transform, 0, rotation.x);
        SetEulerAxis(bossInstance.transform, 1, rotation.y);
        SetEulerAxis(bossInstance.transform, 2, rotation.z);
        bossInstance.gameObject.name="boss";
        GUIManager.Instance.bossLifeBar.logo.texture.texture = bossImage;
    }

    /// <summary>
    /// Story mode fills the bar, fires special spawns at set thresholds and, once the bar is full,
    /// spawns the rocket launcher. Survival mode only counts points.
    /// </summary>
    public virtual void AddRocketBar(int value)
    {
        float percentage = 0;
        if (GameManager.Instance.storyMode)
        {
            rocketBarPoints+=value;
            // The fill is clamped to 0..1. For example, 150 points of a 200-point bar gives 0.75,
            // and the bar shows 75.
            percentage = Mathf.Clamp(UnityBuiltins.parseFloat(rocketBarPoints)/UnityBuiltins.parseFloat(rocketBarMaxPoints),0,1);
            GUIManager.Instance.rocketBar.setPercentage(percentage*100);
            for (int i = 0; i < specialSpawnInBar; i++)
            {
                // Each threshold fires once per bar. With specialSpawnInBar = 4, special spawns
                // fire at 25%, 50%, 75% and 100%.
                if (percentage>=UnityBuiltins.parseFloat(i+1)/UnityBuiltins.parseFloat(specialSpawnInBar) && !specialSpawnChecks[i])
                {
                    Ufo.Instance.StartCoroutine_Auto(Ufo.Instance.SpawnSpecial());
                    specialSpawnChecks[i]=true;
                }
            }
            // At a full bar the advice is chosen by the ufo's hit count, 0 to 2. The
            // GameObject.Find check stops a second launcher from spawning while one named
            // "ufoRocketLauncher(Clone)" is in the scene.
            if (percentage==1 && !GameObject.Find("ufoRocketLauncher(Clone)"))
            {
                if (Ufo.Instance.hits==0)
                {
                    StartAdvice(advisebar1);
                }
                if (Ufo.Instance.hits==1)
                {
                    StartAdvice(advisebar2);
                }
                if (Ufo.Instance.hits==2)
                {
                    StartAdvice(advisebar3);
                }
                Professor.Instance.SpawnUfoRocketLauncher();
            }
        }
        // Survival mode adds the points and updates the counter. It does not touch the bar or the
        // special spawns.
        if(GameManager.Instance.survivalMode)
        {
            rocketBarPoints+=value;
            GUIManager.Instance.UpdatePointsCounter((int)rocketBarPoints);

        }
    }

    /// <summary>
    /// Zeroes the points and redraws the bar. specialSpawnChecks are left as they are; Hit and
    /// SetHits reallocate them.
    /// </summary>
    public virtual void ResetRocketBar()
    {
        float percentage = 0;
        rocketBarPoints=0;
        percentage = Mathf.Clamp(UnityBuiltins.parseFloat(rocketBarPoints)/UnityBuiltins.parseFloat(rocketBarMaxPoints),0,1);
        GUIManager.Instance.rocketBar.setPercentage(percentage*100);
    }

    /// <summary>
    /// Counts a hit on the ufo, switches to the next bar's tables through SetHits, re-arms every
    /// threshold and saves progress.
    /// </summary>
    public virtual void Hit()
    {
        ufoHits++;
        SetHits();
        // A fresh array is allocated even when ufoHits is 3 or more and SetHits keeps the old
        // length, so every threshold can fire again.
        specialSpawnChecks = new bool[specialSpawnInBar];
        for (int i = 0; i < specialSpawnInBar; i++)
        {
            specialSpawnChecks[i]=false;
        }
        GameManager.Instance.StartCoroutine_Auto(GameManager.Instance.SaveProgress());
    }

    /// <summary>
    /// Selects the per-bar tables by ufoHits for hits 0 to 2. For example, with ufoHits at 1, the
    /// bar max comes from rocketBarMaxPointsNumber[1].
    /// </summary>
    public virtual void SetHits()
    {
        // Enemy frequencies are applied only once a ufo exists. In story mode, SetUfo runs before
        // this call.
        if ((ufoInstance!=null) && (ufoHits<3))
        {
            Ufo.Instance.SetNewEnemiesFrecuencies(ToScriptArray(enemiesFrecuenciesPerBar[ufoHits]));
        }
        if (ufoHits<3)
        {
            Professor.Instance.SetNewFrecuencies(ToScriptArray(itemsFrecuenciesPerBar[ufoHits]),ToScriptArray(weaponsFrecuenciesPerBar[ufoHits]));
            rocketBarMaxPoints = rocketBarMaxPointsNumber[ufoHits];
            specialSpawnInBar = specialSpawnInBarNumber[ufoHits];
            specialSpawnChecks = new bool[specialSpawnInBar];
            GUIManager.Instance.UpdateRocketBarLogo(ufoHits);
        }
        else
        {
            // At 3 or more hits, only the item and weapon frequencies of bar 2 are reapplied. The
            // bar max, the spawn count and the enemy frequencies keep their last values.
            Professor.Instance.SetNewFrecuencies(ToScriptArray(itemsFrecuenciesPerBar[2]),ToScriptArray(weaponsFrecuenciesPerBar[2]));
        }

    }
}
