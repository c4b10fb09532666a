/*
 * Manages the player's weapons. It builds a fixed table of fifteen melee and gun stat entries,
 * spawns one model per entry under a bone, and shows only the selected model. SetActiveWeapon
 * reconfigures range, animation speed, movement speed and trail for the chosen entry. For guns it
 * also loads a projectile and starts a coroutine that, on every physics step, finds the nearest
 * target, steers the motor's rotation toward it and updates the aim point TargetProjectile, which
 * the firing methods read. Attack, AttackGun and AttackGunCharged choose damage, cone and force
 * from the animator's current state. A secondary weapon with a limited count is dropped on the
 * ground below the player until the count runs out.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. If more than one Weapon awakes, the last one to do so is the one stored
    /// here.
    /// </summary>
    [System.NonSerialized]
    public static Weapon Instance;
    /// <summary>
    /// Index into weapons (0–14) that Start selects.
    /// </summary>
    public int defaultWeapon;
    /// <summary>
    /// Full width in degrees of the melee hit cone. Attack overwrites it from lightAttackAngle or
    /// heavyAttackAngle and tests targets against half of it.
    /// </summary>
    public float attackAngle = 60.0f;
    /// <summary>
    /// Radius used by the overlap spheres in Attack, PreAttack and the snap loops. SetActiveWeapon
    /// resets it to activeWeapon.range, and a heavy charge raises it to 1.5 times that.
    /// </summary>
    public float range = 0.75f;
    /// <summary>
    /// Scales the search radius for PreAttack and snapping: 1.5 for light, 2 for heavy, 1 for guns.
    /// For example, a heavy weapon with range 1.2 searches a radius of 2.4.
    /// </summary>
    public float snapRangeMultiplier;
    public int activeWeaponID;
    /// <summary>
    /// Written only when switching to index 14, so it holds the weapon that was active before that
    /// one.
    /// </summary>
    public int lastActiveWeaponID;
    public int activeSecondaryWeaponID;
    /// <summary>
    /// World-space aim point. The snap coroutines rewrite it on every fixed step, and AttackGun
    /// passes it to Fire.
    /// </summary>
    private Vector3 TargetProjectile;
    /// <summary>
    /// The loaded round, parented to the gun's muzzle transform. GunLoad replaces this reference
    /// after each shot.
    /// </summary>
    private GameObject projectileInstance;
    /// <summary>
    /// Trail of the last melee weapon selected. It is kept when switching to a gun, but
    /// SetActiveWeapon disables it first.
    /// </summary>
    private TrailRenderer trail;
    public bool snapping;
    public GameObject lineRendererGO;
    /// <summary>
    /// Exists while SnapRotationClosest runs. SetActiveWeapon treats a non-null value as a sign
    /// that a snap loop is still running and does not start a second one.
    /// </summary>
    private GameObject lineRendererInstance;

    public WeaponStats activeWeapon;
    /// <summary>
    /// The array index is the weapon ID used throughout this class: 10 crossbow, 11 sniper, 12
    /// gatling, 13 bazooka, 14 Ufo Rocket Launcher.
    /// </summary>
    public WeaponStats[] weapons = new WeaponStats[15];
    /// <summary>
    /// Holds one spawned model per weapons entry, all children of bone. Only the active one is
    /// enabled.
    /// </summary>
    public GameObject[] weaponsInstance = new GameObject[15];

    /// <summary>
    /// Null while activeSecondaryWeaponID is -1.
    /// </summary>
    public WeaponStats2 activeSecondaryWeapon;
    /// <summary>
    /// Loaded from the entry's left value. AttackSecondary decrements it once per successful drop.
    /// </summary>
    public int activeSecondaryWeaponRemaining;
    public WeaponStats2[] secondaryWeapons = new WeaponStats2[3];
    public GameObject secondaryWeaponInstance;
    /// <summary>
    /// Shown on button B whenever no secondary weapon is set.
    /// </summary>
    public Texture secondaryWeaponNullTexture;

    /// <summary>
    /// Cone widths for the light states Attacking, Attacking2, Attacking3 and AttackingCharge, in
    /// that order. Awake overwrites any inspector values.
    /// </summary>
    public float[] lightAttackAngle = new float[4];
    /// <summary>
    /// Cone widths for the heavy states Attacking and AttackingCharge.
    /// </summary>
    public float[] heavyAttackAngle = new float[2];
    /// <summary>
    /// Frame number captured when Attack starts. Stored on each target so that one swing damages a
    /// target only once.
    /// </summary>
    public int attackId;

    /// <summary>
    /// Transform at which the weapon models are spawned and to which they are parented.
    /// </summary>
    public Transform bone;
    public NavMeshAgent agent;
    public bool orientable = true;

    private AudioSource audioSource;
    /// <summary>
    /// PlayAudio picks one entry at random, so the array needs at least one element.
    /// </summary>
    public AudioClipPlus[] audioSecondaryDrop = new AudioClipPlus[1];

    /// <summary>
    /// Light and Heavy entries use the short constructor and Gun entries a longer one. Awake places
    /// each reference into weapons by explicit index, so declaration order does not set the IDs:
    /// bazooka is declared before sniper yet gets 13.
    /// </summary>
    public WeaponStats umbrella = new WeaponStats("Umbrella", Type.Light, 0.6f, 1, 1, 1, 1.25f, 2, 5, 2);
    public WeaponStats baseballBat = new WeaponStats("Baseball Bat", Type.Light, 0.7f, 1.7f, 0.9f, 1.1f, 1.35f, 2.5f, 5.5f, 2);
    public WeaponStats swordWood = new WeaponStats("Sword Wood", Type.Light, 0.6f, 1.25f, 1.1f, 1.25f, 1.4f, 3, 6, 2);
    public WeaponStats sword = new WeaponStats("Sword", Type.Light, 0.7f, 1.3f, 1f, 1.5f, 1.8f, 4, 7, 2);
    public WeaponStats katana = new WeaponStats("Katana", Type.Light, 0.85f, 1.5f, 1.5f, 1.8f, 2f, 5, 8, 1.5f);
    public WeaponStats shovel = new WeaponStats("Shovel", Type.Heavy, 1f, 1.2f, 1f, 4, 0, 0, 8, 3);
    public WeaponStats guitar = new WeaponStats("Guitar", Type.Heavy, 0.9f, 1.3f, 0.9f, 6, 0, 0, 9, 3);
    public WeaponStats hammerWood = new WeaponStats("Hammer Wood", Type.Heavy, 1f, 1.4f, 0.8f, 9, 0, 0, 18, 2.5f);
    public WeaponStats hammer = new WeaponStats("Hammer", Type.Heavy, 1f, 1.5f, 0.7f, 12, 0, 0, 20, 3);
    public WeaponStats mace = new WeaponStats("Mace", Type.Heavy, 0.9f, 1.6f, 0.8f, 15, 0, 0, 30, 2.5f);
    public WeaponStats crossbow = new WeaponStats("Crossbow", Type.Gun, 4, 0, 1, 7, 0, false, 5, 10, 2.5f, 0.05f, 0.25f, 0.05f, 0);
    public WeaponStats bazooka = new WeaponStats("Bazooka", Type.Gun, 4, 5, 0.25f, 4, 8, false, 60, 240, 3, 0.1f, 0.1f, 0.08f, 0.2f);
    public WeaponStats sniper = new WeaponStats("Sniper", Type.Gun, 8, 5, 1, 8, 0, false, 50, 100, 5, 0, 0.1f, 0.025f, 0);
    public WeaponStats gatling = new WeaponStats("Gatling", Type.Gun, 5, 5, 8, 0, 0, false, 50, 100, 5, 0, 0.1f, 0.025f, 0);
    public WeaponStats ufoRocketLauncher = new WeaponStats("Ufo Rocket Launcher", Type.Gun, 8, 5, 1, 8, 0, false, 0, 0, float.PositiveInfinity, 0, 0.1f, 0.08f, 0.2f);

    /// <summary>
    /// The table must be filled before the instantiation loop, because that loop reads every
    /// entry's prefab.
    /// </summary>
    public virtual void Awake()
    {
        Instance = this;
        agent = (NavMeshAgent)GetComponent("NavMeshAgent");
        // With both updates off, the agent does not move or turn this transform itself.
        agent.updatePosition = false;
        agent.updateRotation = false;
        weapons[0] = umbrella;
        weapons[1] = baseballBat;
        weapons[2] = swordWood;
        weapons[3] = sword;
        weapons[4] = katana;
        weapons[5] = shovel;
        weapons[6] = guitar;
        weapons[7] = hammerWood;
        weapons[8] = hammer;
        weapons[9] = mace;
        weapons[10] = crossbow;
        weapons[11] = sniper;
        weapons[12] = gatling;
        weapons[13] = bazooka;
        weapons[14] = ufoRocketLauncher;

        // These values replace whatever the inspector held for the two angle arrays.
        lightAttackAngle[0] = 90.0f;
        lightAttackAngle[1] = 180.0f;
        lightAttackAngle[2] = 60.0f;
        lightAttackAngle[3] = 360.0f;

        heavyAttackAngle[0] = 180.0f;
        heavyAttackAngle[1] = 360.0f;

        // Every entry needs a prefab and bone must be assigned, or instantiation fails for that
        // slot.
        for (int i = 0; i < weapons.Length; i++)
        {
            weaponsInstance[i] = (GameObject)Instantiate(weapons[i].prefab, bone.transform.position, bone.transform.rotation);
            weaponsInstance[i].transform.parent = bone.transform;
        }

        // Requires a direct child named "audioGO". If it is missing, FindChild returns null and
        // the GetComponent call throws.
        audioSource = (AudioSource)transform.FindChild("audioGO").GetComponent(typeof(AudioSource));
    }

    /// <summary>
    /// Selects the inspector's default weapon and clears the secondary slot with -1, which also
    /// hides the counter and resets the button-B texture.
    /// </summary>
    public virtual void Start()
    {        
        SetActiveWeapon(defaultWeapon);
        SetActiveSecondaryWeapon(-1);
    }

    /// <summary>
    /// Draws activeWeapon.range, not the range field, so a heavy charge's enlarged radius is not
    /// drawn.
    /// </summary>
    public virtual void Update() {
        VisualizateRange(activeWeapon.range, attackAngle, Color.red);
    } 

    /// <summary>
    /// The steps run in order: remember the ID, turn off the old trail, drop the loaded round, then
    /// show the chosen model and configure it. A number outside 0–14, such as -1, hides every model
    /// and leaves activeWeapon unchanged.
    /// </summary>
    public virtual void SetActiveWeapon(int number) {
        if (number == 14) lastActiveWeaponID = activeWeaponID;
        if (trail != null) trail.enabled = false;
        // The name test relies on Unity appending "(Clone)" to instantiated objects, so a loaded
        // ufo rocket survives the switch.
        if (projectileInstance != null && projectileInstance.name != "ufoRocket(Clone)") Destroy(projectileInstance);
        for (int i = 0; i < weapons.Length; i++) {
            if (i == number) {
                activeWeaponID = i;
                activeWeapon = weapons[i];
                weaponsInstance[i].active = true;
                range = activeWeapon.range;
                MIRODEX_Animator.Instance.SetAnimationSpeed(activeWeapon.speed, activeWeapon.type);
                // Light and heavy setups differ only in the player speed call and the snap
                // multiplier. Both take the model's child "trail".
                if (activeWeapon.type == Type.Light) {
                    trail = (TrailRenderer)weaponsInstance[activeWeaponID].transform.FindChild("trail").GetComponent(typeof(TrailRenderer));
                    PlayerStats.Instance.SetLightSpeed();
                    snapRangeMultiplier = 1.5f;
                    // Removing the laser here does not stop the snap coroutine directly; that loop
                    // ends by itself at its next check, once the weapon type is no longer Gun.
                    if (lineRendererInstance != null) Destroy(lineRendererInstance);
                }
                if (activeWeapon.type == Type.Heavy) {
                    trail = (TrailRenderer)weaponsInstance[activeWeaponID].transform.FindChild("trail").GetComponent(typeof(TrailRenderer));
                    PlayerStats.Instance.SetHeavySpeed();
                    snapRangeMultiplier = 2;
                    if (lineRendererInstance != null) Destroy(lineRendererInstance);
                }
                if (activeWeapon.type == Type.Gun) {                    
                    PlayerStats.Instance.SetLightSpeed();
                    snapRangeMultiplier = 1;
                    // The model must have a child named "projectilePosition". GunLoad, called
                    // next, spawns the round at this point.
                    activeWeapon.projectilePoint = weaponsInstance[activeWeaponID].transform.FindChild("projectilePosition").transform;
                    GunLoad();
                    // The ufo launcher gets its own camera view and a snap loop on the "Ufo"
                    // layer. Other guns start the laser snap loop only when no laser exists.
                    // Because a running loop reads activeWeapon on every step, it keeps serving a
                    // newly chosen gun.
                    if (activeWeapon.name == "Ufo Rocket Launcher") {
                        MIRODEX_Camera.Instance.StartCoroutine_Auto(MIRODEX_Camera.Instance.EnableUfoView());
                        StartCoroutine_Auto(SnapRotationUfo(true, "Ufo"));
                    }
                    else if (lineRendererInstance == null) StartCoroutine_Auto(SnapRotationClosest(true, "Enemy", "Boss"));
                }
            }
            else weaponsInstance[i].active = false;
        }
    }

    /// <summary>
    /// Draws a centre ray plus two edge rays rotated about the up axis by plus and minus half the
    /// angle. For example, angle 60 gives edges at +30° and −30°. Debug.DrawRay output appears only
    /// in the editor.
    /// </summary>
    public virtual void VisualizateRange(float range, float angle, Color color) {
        angle = angle * 0.5f;
        Debug.DrawRay(transform.position, transform.forward * range, color);
        for (int i = 0; i < 2; i++) {
            if (i == 1) angle = -angle;
            Quaternion rayRotation = Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 direction = transform.rotation * Vector3.forward;
            direction = rayRotation * direction;
            Debug.DrawRay(transform.position, direction * range, color);
        }

    }

    /// <summary>
    /// Creates the laser, then loops once per physics step while a non-ufo gun is active and the
    /// player is not dead. On exit it destroys the laser and gives rotation control back to the
    /// motor.
    /// </summary>
    public virtual IEnumerator SnapRotationClosest(bool smooth, string layer, string layer2) {
        int layerMask = CalculateLayerMask(layer, layer2);
        lineRendererInstance = (GameObject)Instantiate(lineRendererGO);
        LineRenderer laser = (LineRenderer)lineRendererInstance.GetComponent(typeof(LineRenderer));

        while (activeWeapon.type == Type.Gun && activeWeapon.name != "Ufo Rocket Launcher" && MIRODEX_Animator.Instance.State != CharacterState.Dead) {
            Transform closest = null;
            Vector3 directionToClosestTarget = new Vector3();
            // Distance is measured to each collider's transform position. With range 5 and
            // multiplier 1, the sphere radius is 5 and the starting bound for the closest search
            // is 10.
            Collider[] colliders = Physics.OverlapSphere(transform.position, range * snapRangeMultiplier, layerMask);
            float currentdist = new float();            
            float closestDistance = activeWeapon.range * 2 * snapRangeMultiplier;
            if (colliders.Length != 0) {
                for (int i = 0; i < colliders.Length; i++) {
                    currentdist = Vector3.Magnitude(colliders[i].transform.position - transform.position);
                    if (currentdist < closestDistance) {
                        closestDistance = currentdist;
                        closest = colliders[i].transform;
                    }
                }
                Vector3 eyesEnemyPosition = new Vector3();
                // Targets without an "eyesPosition" child are aimed at their pivot, which is also
                // used as the laser end point.
                if (closest.FindChild("eyesPosition") == null) {
                    // The aim point is jittered by a random point inside a sphere of radius error,
                    // so shots spread around the target.
                    TargetProjectile = closest.position + Random.insideUnitSphere * activeWeapon.error;
                    eyesEnemyPosition = closest.collider.transform.position;
                }
                else {
                    eyesEnemyPosition = closest.FindChild("eyesPosition").position;
                    TargetProjectile = eyesEnemyPosition + Random.insideUnitSphere * activeWeapon.error;
                }
                // Dropping y keeps the steering to yaw only.
                directionToClosestTarget = closest.position - transform.position;
                directionToClosestTarget.y = 0;
                directionToClosestTarget = directionToClosestTarget.normalized;
                // Setting rotable to false gives facing control to this loop. It is set back to
                // true when no target is found or the loop ends.
                MIRODEX_Motor.Instance.rotable = false;
                // Lerp moves 10% of the way each fixed step. From (1,0,0) toward (0,0,1), the
                // first step gives (0.9,0,0.1), which is not renormalised.
                if (smooth) MIRODEX_Motor.Instance.RotationVector = Vector3.Lerp(MIRODEX_Motor.Instance.RotationVector, directionToClosestTarget, 0.1f);
                else MIRODEX_Motor.Instance.RotationVector = directionToClosestTarget;
                if (!laser.enabled) laser.enabled = true;
                // The laser runs from the muzzle to the chosen eyes point, or to the target's
                // pivot.
                laser.SetPosition(0, activeWeapon.projectilePoint.position);
                laser.SetPosition(1, eyesEnemyPosition);
            }
            else {
                MIRODEX_Motor.Instance.rotable = true;
                laser.enabled = false;
                // With no target, the aim point is pushed far ahead along forward. For example,
                // range 5 and error 0.1 give a point 500 units away with up to 20 units of spread.
                TargetProjectile = transform.position + transform.forward * activeWeapon.range * 100 + Random.insideUnitSphere * activeWeapon.error * 200;
            }
            // Waiting for the fixed update ties each iteration to one physics step.
            yield return new WaitForFixedUpdate();
        }
        Destroy(lineRendererInstance);
        MIRODEX_Motor.Instance.rotable = true;
    }

    /// <summary>
    /// Works like SnapRotationClosest but uses a single layer and has no laser. It first removes
    /// any laser left by an earlier gun.
    /// </summary>
    public virtual IEnumerator SnapRotationUfo(bool smooth, string layer) {
        int layerMask = CalculateLayerMask(layer);
        if (lineRendererInstance != null) Destroy(lineRendererInstance);
        while (activeWeapon.type == Type.Gun && activeWeapon.name == "Ufo Rocket Launcher" && MIRODEX_Animator.Instance.State != CharacterState.Dead) {
            Transform closest = null;
            Vector3 directionToClosestTarget = new Vector3();
            Collider[] colliders = Physics.OverlapSphere(transform.position, range * snapRangeMultiplier, layerMask);
            float currentdist = new float();
            float closestDistance = activeWeapon.range * 2 * snapRangeMultiplier;
            if (colliders.Length != 0) {
                for (int i = 0; i < colliders.Length; i++) {
                    currentdist = Vector3.Magnitude(colliders[i].transform.position - transform.position);
                    if (currentdist < closestDistance) {
                        closestDistance = currentdist;
                        closest = colliders[i].transform;
                    }
                }
                if (closest.FindChild("eyesPosition") == null) TargetProjectile = closest.position + Random.insideUnitSphere * activeWeapon.error;
                else TargetProjectile = closest.FindChild("eyesPosition").position + Random.insideUnitSphere * activeWeapon.error;
                directionToClosestTarget = closest.position - transform.position;
                directionToClosestTarget.y = 0;
                directionToClosestTarget = directionToClosestTarget.normalized;
                MIRODEX_Motor.Instance.rotable = false;
                if (smooth) MIRODEX_Motor.Instance.RotationVector = Vector3.Lerp(MIRODEX_Motor.Instance.RotationVector, directionToClosestTarget, 0.1f);
                else MIRODEX_Motor.Instance.RotationVector = directionToClosestTarget;
            }
            else {
                MIRODEX_Motor.Instance.rotable = true;
                TargetProjectile = transform.position + transform.forward * activeWeapon.range * 100 + Random.insideUnitSphere * activeWeapon.error * 200;
            }
            yield return new WaitForFixedUpdate();
        }
        MIRODEX_Motor.Instance.rotable = true;
    }

    /// <summary>
    /// Parenting makes the round follow the muzzle until it is fired. After every shot, callers
    /// call this again so the next AttackGun has a projectile.
    /// </summary>
    public virtual void GunLoad() {
        projectileInstance = (GameObject)Instantiate(activeWeapon.amunitionPrefab, activeWeapon.projectilePoint.position, activeWeapon.projectilePoint.rotation);
        projectileInstance.transform.parent = activeWeapon.projectilePoint.transform;
    }

    /// <summary>
    /// Copies the active stats onto the loaded round's component and fires it at TargetProjectile.
    /// It fires only in Attacking, or also in AttackingCharge for non-ufo guns; in any other state
    /// nothing happens.
    /// </summary>
    public virtual void AttackGun() {
        if (activeWeapon.name == "Ufo Rocket Launcher") {
            // The ufo round uses the Missile component and ignores the charge state.
            Missile projectile = (Missile)projectileInstance.GetComponent(typeof(Missile));
            if (MIRODEX_Animator.Instance.State == CharacterState.Attacking) {
                projectile.damage = activeWeapon.attack1;
                projectile.speed = activeWeapon.projectileSpeed;
                projectile.acceleration = activeWeapon.projectileAcceleration;
                projectile.applyForce = activeWeapon.force;
                projectile.trailTime = activeWeapon.trailTime;
                projectile.trailStart = activeWeapon.trailStart;
                projectile.trailEnd = activeWeapon.trailEnd;
                projectile.Fire(TargetProjectile);
            }
        }
        else {
            Projectile projectile = (Projectile)projectileInstance.GetComponent(typeof(Projectile));
            if (MIRODEX_Animator.Instance.State == CharacterState.Attacking) {
                projectile.damage = activeWeapon.attack1;
                projectile.speed = activeWeapon.projectileSpeed;
                projectile.acceleration = activeWeapon.projectileAcceleration;
                projectile.applyForce = activeWeapon.force;
                projectile.trailTime = activeWeapon.trailTime;
                projectile.trailStart = activeWeapon.trailStart;
                projectile.trailEnd = activeWeapon.trailEnd;
                projectile.Fire(TargetProjectile);
            }
            if (MIRODEX_Animator.Instance.State == CharacterState.AttackingCharge) {
                // A charged shot uses charge damage and half the trail time, e.g. a trailTime of
                // 0.4 becomes 0.2.
                projectile.damage = activeWeapon.charge;
                projectile.speed = activeWeapon.projectileSpeed;
                projectile.acceleration = activeWeapon.projectileAcceleration;
                projectile.applyForce = activeWeapon.force;
                projectile.trailTime = activeWeapon.trailTime * 0.5f;
                projectile.trailStart = activeWeapon.trailStart;
                projectile.trailEnd = activeWeapon.trailEnd;
                projectile.Fire(TargetProjectile);
            }
        }
        
    }

    /// <summary>
    /// Runs a burst chosen by weapon ID: 10 fires 15 shots 0.2 s apart at five times the animation
    /// speed, 13 fires one round scaled to 5, 11 fires 6 shots 0.33 s apart, and 12 fires 25 shots
    /// 0.1 s apart. Every step rechecks Dead, so dying stops firing, reloading and the final reset.
    /// </summary>
    public virtual IEnumerator AttackGunCharged() {
        if (activeWeaponID == 10) {
            MIRODEX_Animator.Instance.SetAnimationSpeed(activeWeapon.speed * 5, activeWeapon.type);
            for (int i = 0; i < 15; i++) {
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) animation.Play("AttackGun");
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) MIRODEX_Animator.Instance.StartCoroutine_Auto(MIRODEX_Animator.Instance.PlayAudio(MIRODEX_Animator.Instance.audioCrossbow));
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) AttackGun();
                // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the cadence
                // in real time. At timeScale 0.5, it waits 0.1 scaled seconds, which is 0.2 real
                // seconds.
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) yield return new WaitForSeconds(0.2f * Time.timeScale);
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) {
                    animation.Stop();
                    GunLoad();
                }
            }
        }
        if (activeWeaponID == 13 && MIRODEX_Animator.Instance.State != CharacterState.Dead) {
            animation.Play("AttackGun");
            // The bazooka round is enlarged before firing, then a normal-sized round is reloaded.
            projectileInstance.transform.localScale = new Vector3(5, 5, 5);
            AttackGun();
            GunLoad();
        }
        if (activeWeaponID == 11) {
            MIRODEX_Animator.Instance.SetAnimationSpeed(activeWeapon.speed * 1, activeWeapon.type);
            for (int i = 0; i < 6; i++) {
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) animation.Play("AttackGun");
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) MIRODEX_Animator.Instance.StartCoroutine_Auto(MIRODEX_Animator.Instance.PlayAudio(MIRODEX_Animator.Instance.audioShoot));
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) AttackGun();
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) yield return new WaitForSeconds(0.33f * Time.timeScale);
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) {
                    animation.Stop();
                    GunLoad();
                }
            }
        }
        if (activeWeaponID == 12) {
            MIRODEX_Animator.Instance.SetAnimationSpeed(activeWeapon.speed * 1, activeWeapon.type);
            for (int i = 0; i < 25; i++) {
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) animation.Play("AttackGun");
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) MIRODEX_Animator.Instance.StartCoroutine_Auto(MIRODEX_Animator.Instance.PlayAudio(MIRODEX_Animator.Instance.audioShoot));
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) AttackGun();
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) yield return new WaitForSeconds(0.1f * Time.timeScale);
                if (MIRODEX_Animator.Instance.State != CharacterState.Dead) {
                    animation.Stop();
                    GunLoad();
                }
            }
        }
        // Ends the burst: clears attackSend, restores the weapon's normal animation speed and
        // returns the animator to Idle.
        if (MIRODEX_Animator.Instance.State != CharacterState.Dead) MIRODEX_Animator.Instance.attackSend = false;
        if (MIRODEX_Animator.Instance.State != CharacterState.Dead) MIRODEX_Animator.Instance.SetAnimationSpeed(activeWeapon.speed, activeWeapon.type);
        if (MIRODEX_Animator.Instance.State != CharacterState.Dead) MIRODEX_Animator.Instance.State = CharacterState.Idle;
    }

    /// <summary>
    /// Turns the player to face the nearest enemy or boss within range times the multiplier and
    /// locks movement. It does not unlock movement itself, and it does nothing when orientable is
    /// false or nothing is found.
    /// </summary>
    public virtual void PreAttack() {
        Transform closest = null;
        Vector3 directionToClosestTarget = new Vector3();
        Collider[] colliders = Physics.OverlapSphere(transform.position, range * snapRangeMultiplier, CalculateLayerMask("Enemy", "Boss"));
        float currentdist = new float();        
        // For a positive range this bound is infinite, so the first collider examined always
        // becomes a candidate.
        float closestDistance = activeWeapon.range * Mathf.Infinity * snapRangeMultiplier;
        if (orientable && colliders.Length != 0) {
            for (int i = 0; i < colliders.Length; i++) {
                currentdist = Vector3.Magnitude(colliders[i].transform.position - transform.position);
                if (currentdist < closestDistance) {
                    closestDistance = currentdist;
                    closest = colliders[i].transform;
                }
            }
            directionToClosestTarget = closest.position - transform.position;
            directionToClosestTarget.y = 0;
            directionToClosestTarget = directionToClosestTarget.normalized;
            MIRODEX_Motor.Instance.moveable = false;
            // The direction is flattened and normalised and applied instantly, with no smoothing.
            MIRODEX_Motor.Instance.RotationVector = directionToClosestTarget;
        }
    }

    /// <summary>
    /// Repeats every frame while the animator stays in the state it had at the start. Each frame it
    /// recomputes cone, damage and force for that state and damages every enemy or boss inside the
    /// cone once per call.
    /// </summary>
    public virtual IEnumerator Attack() {
        attackId = Time.frameCount;
        float damage = new float();
        float applyForce = new float();
        CharacterState startState = MIRODEX_Animator.Instance.State;
        while (MIRODEX_Animator.Instance.State == startState) {
            if (activeWeapon.type == Type.Light) {
                if (MIRODEX_Animator.Instance.State == CharacterState.Attacking) {
                    attackAngle = lightAttackAngle[0];
                    // Damage is strength times the state's multiplier, e.g. str 2 and attack1 3
                    // give 6. It is truncated to int when passed on.
                    damage = PlayerStats.Instance.str * activeWeapon.attack1;
                    range = activeWeapon.range;
                    applyForce = activeWeapon.force;
                }
                // Attacking2 and Attacking3 do not reset range, so they keep whatever value the
                // field already holds.
                if (MIRODEX_Animator.Instance.State == CharacterState.Attacking2) {
                    attackAngle = lightAttackAngle[1];
                    damage = PlayerStats.Instance.str * activeWeapon.attack2;
                    applyForce = activeWeapon.force * 1.25f;
                }
                if (MIRODEX_Animator.Instance.State == CharacterState.Attacking3) {
                    attackAngle = lightAttackAngle[2];
                    damage = PlayerStats.Instance.str * activeWeapon.attack3;
                    applyForce = activeWeapon.force * 2;
                }
                if (MIRODEX_Animator.Instance.State == CharacterState.AttackingCharge) {
                    attackAngle = lightAttackAngle[3];
                    damage = PlayerStats.Instance.str * activeWeapon.charge;
                    applyForce = activeWeapon.force * 4;
                }
            }
            if (activeWeapon.type == Type.Heavy) {
                if (MIRODEX_Animator.Instance.State == CharacterState.Attacking) {
                    attackAngle = heavyAttackAngle[0];
                    range = activeWeapon.range;
                    damage = PlayerStats.Instance.str * activeWeapon.attack1;
                    applyForce = activeWeapon.force;
                }
                if (MIRODEX_Animator.Instance.State == CharacterState.AttackingCharge) {
                    attackAngle = heavyAttackAngle[1];
                    // A heavy charge widens the cone to 360° and the radius to 1.5 times, e.g.
                    // range 1.2 becomes 1.8.
                    range = activeWeapon.range * 1.5f;
                    damage = PlayerStats.Instance.str * activeWeapon.charge;
                    applyForce = activeWeapon.force * 6;
                }
            }            
            Vector3 directionToTarget = new Vector3();
            float angleToTarget = new float();
            Collider[] colliders = Physics.OverlapSphere(transform.position, range, CalculateLayerMask("Enemy", "Boss"));
            if (colliders.Length != 0){
                for (int i = 0; i < colliders.Length; i++) {
                    directionToTarget = colliders[i].transform.position - transform.position;
                    // The angle is measured on the horizontal plane against forward. With a 90°
                    // cone, a target counts when it is less than 45° off forward.
                    angleToTarget = Vector3.Angle(new Vector3(directionToTarget.x, 0, directionToTarget.z), transform.forward);
                    if (angleToTarget < attackAngle * 0.5f){
                        if (colliders[i].tag == "Enemy") {
                            EnemyIA enemyIA = (EnemyIA)colliders[i].GetComponent(typeof(EnemyIA));
                            // Comparing against attackId keeps one call from hitting the same
                            // enemy again on later frames. Two calls started in the same frame
                            // share an id.
                            if (enemyIA.lastAttackId != attackId){
                                int type = new int();
                                enemyIA.lastAttackId = attackId;
                                if (activeWeapon.type == Type.Light) type = 0;
                                if (activeWeapon.type == Type.Heavy) type = 1;
                                if (activeWeapon.type == Type.Gun) type = 2;
                                enemyIA.StartCoroutine_Auto(enemyIA.Damage((int)damage, transform.position, applyForce, type));
                            }
                        }
                        if (colliders[i].tag == "Boss") {
                            BossIA bossIA = null;
                            // The boss component sits two parents above the hit collider, or three
                            // on stage 4.
                            if (StageManager.Instance.stage != 4) bossIA = (BossIA)colliders[i].transform.parent.transform.parent.GetComponent(typeof(BossIA));
                            else bossIA = (BossIA)colliders[i].transform.parent.transform.parent.transform.parent.GetComponent(typeof(BossIA));
                            if (bossIA.lastAttackId != attackId){
                                bossIA.lastAttackId = attackId;
                                bossIA.Damage((int)damage, transform.position, applyForce);
                            }
                        }
                    }
                }
            }
            // Yielding null runs the next check one frame later.
            yield return null;
        }        
    }

    /// <summary>
    /// -1 clears the slot and resets the GUI. Indexes 0–2 select a secondaryWeapons entry, reload
    /// its count from left, and show that count and the entry's button texture.
    /// </summary>
    public virtual void SetActiveSecondaryWeapon(int number) {
        activeSecondaryWeaponID = number;
        if (number == -1){
            activeSecondaryWeapon = null;
            GUIManager.Instance.secondaryCounter.Hide();
            GUIManager.Instance.buttonB.texture.texture = secondaryWeaponNullTexture;
        }
        else {
            activeSecondaryWeapon = secondaryWeapons[number];
            activeSecondaryWeaponRemaining = activeSecondaryWeapon.left;
            GUIManager.Instance.SetSecondaryCounter(activeSecondaryWeaponRemaining);
            GUIManager.Instance.buttonB.texture.texture = activeSecondaryWeapon.buttonTexture;
            GUIManager.Instance.buttonB.setTexture();
        }
    }

    /// <summary>
    /// Drops the secondary only when ground on the Scenario or Atrezo layer lies within 1 unit
    /// below. Otherwise nothing is spawned and the count is not spent.
    /// </summary>
    public virtual void AttackSecondary() {
        if (activeSecondaryWeaponID != -1 && MIRODEX_Animator.Instance.State != CharacterState.Dead){
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, 1, CalculateLayerMask("Scenario", "Atrezo"))){
                // Weapon 2 is placed ahead of the player by the player's radius; every other
                // secondary is placed at the ground point.
                if (activeSecondaryWeaponID == 2) secondaryWeaponInstance = (GameObject)Instantiate(activeSecondaryWeapon.prefab, hit.point + transform.forward * PlayerStats.Instance.radius, transform.rotation);
                else secondaryWeaponInstance = (GameObject)Instantiate(activeSecondaryWeapon.prefab, hit.point, transform.rotation);
                PlayAudio(audioSecondaryDrop);
                activeSecondaryWeaponRemaining--;
                // When the last charge is used, the slot is cleared; otherwise the counter text is
                // updated.
                if (activeSecondaryWeaponRemaining <= 0) ClearSecondaryWeapon();
                else GUIManager.Instance.secondaryCounter.UpdateText(activeSecondaryWeaponRemaining.ToString());
            }
        }
    }

    /// <summary>
    /// Sets the ID to -1 and runs the -1 path of SetActiveSecondaryWeapon, then hides the counter
    /// and sets the empty texture again.
    /// </summary>
    public virtual void ClearSecondaryWeapon() {
        activeSecondaryWeaponID = -1;
        SetActiveSecondaryWeapon(activeSecondaryWeaponID);
        GUIManager.Instance.secondaryCounter.Hide();
        GUIManager.Instance.buttonB.texture.texture = secondaryWeaponNullTexture;
    }

    /// <summary>
    /// Builds a one-bit mask from a layer name, e.g. layer 8 gives 256. An unknown name returns -1,
    /// and C# masks the shift count to 5 bits, so the result is 1 &lt;&lt; 31.
    /// </summary>
    public virtual int CalculateLayerMask(string name) {
        int layerA = LayerMask.NameToLayer(name);
        return (1 << layerA);
    }

    /// <summary>
    /// Combines two layer bits, e.g. layers 8 and 9 give 256 | 512 = 768.
    /// </summary>
    public virtual int CalculateLayerMask(string name1, string name2) {
        int layerA1 = LayerMask.NameToLayer(name1);
        layerA1 = (1 << layerA1);
        int layerA2 = LayerMask.NameToLayer(name2);
        layerA2 = (1 << layerA2);
        return layerA1 | layerA2;
    }

    /// <summary>
    /// Requires that a melee weapon has set trail. The trail length is scaled by timeScale.
    /// </summary>
    public virtual void TrailOn() {
        trail.enabled = true;
        trail.time = 0.1f * Time.timeScale;
    }
    public virtual void TrailOff() {
        trail.enabled = false;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the maximum, so every index in the array can be
    /// chosen.
    /// </summary>
    public virtual void PlayAudio(AudioClipPlus[] audio) {
        int i = Random.Range(0, audio.Length);
        audioSource.clip = audio[i].audio;
        audioSource.volume = audio[i].volume;
        audioSource.Play();

    }

    public virtual void Main() {}
}
