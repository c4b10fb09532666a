/*
 * Runs one enemy as a state machine kept in State and LastState. Each state is a coroutine that
 * records the old state, sets its own, and loops while State still holds it, so starting the next
 * state's coroutine ends the previous loop at its next check. Awake and SpawnConfigurationOff set
 * the enemy up and start Search. From there Patrol, Sleep and Idle form the calm cycle, while
 * CheckRange runs alongside and switches to Pursue, Confuse, CollisionDetected or
 * StrangeObjectDetected from distance, view cone and line of sight. Pursue leads to Attack. A hit
 * moves control from the NavMeshAgent to the rigidbody, CheckSpeed waits for the body to settle
 * before Idle, and Dead fades the enemy out and destroys it. The shared flags rotating,
 * checkingSpeed, movingPatrol and physics stop overlapping coroutines from doing the same work
 * twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class EnemyIA : MonoBehaviour
{
	/// <summary>
	/// Set by Awake from the clone's name to a value from 1 to 10, and left at 0 if no name
	/// matches; it selects attack style, reach tests, cover and rotation behaviour.
	/// </summary>
	public int enemyType;
	public int hp;
	public int hpMax;
	public int str;
	public float spd;
	public int rocketBarPoints;
	/// <summary>
	/// Set when SpawnConfigurationOff receives state 1; it scales the stats by the special
	/// multipliers and makes CheckPointToPointVisibilityConditional skip its line-of-sight test.
	/// </summary>
	public bool special;
	public float specialHpMulti;
	public float specialSpdMulti;
	public float specialStrMulti;
	public float specialMassMulti;
	public float specialRBPMulti;
	/// <summary>
	/// Scaled by localScale.y at spawn and added to the ground tolerance in CheckFlight.
	/// </summary>
	public float spawnShiftY;
	/// <summary>
	/// Height and radius are in unscaled units until SpawnConfigurationOff multiplies them by the
	/// transform's scale; they then feed attack reach, the ground test and the placement of the
	/// life bar and bubble.
	/// </summary>
	public float height;
	public float radius;
	/// <summary>
	/// Fall damage is damageOnFall times the square of the airtime, counted only for airtime over
	/// one second: 1.5 s gives 10 * 2.25 = 22.5, truncated to 22.
	/// </summary>
	public float damageOnFall;
	/// <summary>
	/// Each state coroutine copies State into LastState before overwriting it, and Damage and
	/// Pursue branch on that previous state.
	/// </summary>
	public EnemyState State;
	public EnemyState LastState;
	public bool playerDead;
	public int lastAttackId;
	/// <summary>
	/// The view cone's full angle; every check compares against half of it, so 55 allows 27.5
	/// degrees to either side of forward.
	/// </summary>
	public float rangeOfSight;
	public float angleOfSight;
	/// <summary>
	/// Applies only to types 2 and 6. A hit whose horizontal angle from forward is below this value
	/// is scaled by coverDamageMultiplicator; at -1 no angle qualifies, so cover has no effect.
	/// </summary>
	public float coverAngle;
	public float coverDamageMultiplicator;
	/// <summary>
	/// Melee reach is radius + player radius + attackDistanceCoef * radius; with the default radius
	/// of 0.274 the enemy's own share is 0.274 + 0.1 = 0.374.
	/// </summary>
	public float attackDistanceCoef;
	/// <summary>
	/// Attack is left only past radius + player radius + attackDistanceHysteresisCoef * radius,
	/// which is farther than the entry reach, so the enemy does not flip between Pursue and Attack
	/// at the edge.
	/// </summary>
	public float attackDistanceHysteresisCoef;
	public float attackLowSpeed;
	public float attackHighSpeed;
	/// <summary>
	/// Used as a Slerp factor per second: at 60 frames per second, 5 turns about 8 percent of the
	/// remaining angle each frame.
	/// </summary>
	public float rotationSpeedDynamic;
	public float rotationTimeStatic;
	/// <summary>
	/// Per patrol round the enemy heads toward the player when Random.value is at or below this
	/// value; at 0 that happens only on a roll of exactly 0.
	/// </summary>
	public float patrolToPlayerProb;
	/// <summary>
	/// Radius of the random wander circle around startPatrolPosition; also the upper bound of the
	/// step length toward the player.
	/// </summary>
	public float patrolRange;
	public float patrolRotationTime;
	/// <summary>
	/// When true, the patrol anchor moves to the current position after each round; otherwise the
	/// enemy keeps wandering around the spot where patrolling began.
	/// </summary>
	public bool patrolMoveable;
	private int patrolRounds;
	public int maxPatrolRounds;
	private float sleepTime;
	public float maxSleepTime;
	/// <summary>
	/// The anchor that the random patrol points are taken around; it is reset whenever the enemy
	/// steps toward the player.
	/// </summary>
	private Vector3 startPatrolPosition;
	public float idleTime;
	public float searchTime;
	/// <summary>
	/// Base pause between the look-around turns in Patrol and Confuse.
	/// </summary>
	public float seeingWaitTime;
	public float strangeObjectDetectedTime;
	/// <summary>
	/// The minDamageTime and checkSpeedMaxTime fields come in three pairs; Damage picks Aware when
	/// the enemy was pursuing or attacking, NoAware otherwise, and Blocked when cover reduced the
	/// hit.
	/// </summary>
	public float minDamageTimeAware;
	public float minDamageTimeNoAware;
	public float minDamageTimeBlocked;
	public float checkSpeedMaxTimeAware;
	public float checkSpeedMaxTimeNoAware;
	public float checkSpeedMaxTimeBlocked;
	/// <summary>
	/// Smoothing time of the death fade; a killing hit also scales the life bar and damage number
	/// timings from it.
	/// </summary>
	public float deadFadeTime;
	/// <summary>
	/// Set by CheckRange when it starts; Search moves on to Patrol searchTime seconds later.
	/// </summary>
	private float searchStartTime;
	/// <summary>
	/// Reset by each call to CheckSpeed, including calls that find a check already running.
	/// </summary>
	private float checkStartTime;
	/// <summary>
	/// True while a CheckRange loop is running; Confuse reads it and starts a new loop only if none
	/// is running.
	/// </summary>
	public bool checkingRange;
	/// <summary>
	/// Updated by CheckFlight each frame of a speed check; FlightTime also polls it to time a fall.
	/// </summary>
	public bool flying;
	/// <summary>
	/// Set by Damage when cover reduced the hit, and cleared again as soon as Damage has chosen the
	/// Blocked timings.
	/// </summary>
	public bool blocked;
	/// <summary>
	/// Acts as a lock shared by all rotation coroutines: the dynamic and relative turns refuse to
	/// start while it is set, and the static turns clear it to end whichever loop holds it.
	/// </summary>
	public bool rotating;
	/// <summary>
	/// Keeps MoveTo from running twice at once.
	/// </summary>
	public bool movingPatrol;
	/// <summary>
	/// Mirrors which mode is active so that repeated PhysicsOn or PhysicsOff calls do nothing.
	/// </summary>
	public bool physics;
	/// <summary>
	/// True while CheckSpeed waits for the body to settle; the static rotations return at once
	/// while it is set.
	/// </summary>
	public bool checkingSpeed;
	public bool avoiding;
	/// <summary>
	/// Shared between coroutines: CheckRange, Attack and the static rotations write it, while
	/// Pursue and ApplyDynamicRotation read it, so the most recent writer decides the facing.
	/// </summary>
	private Vector3 directionToTarget;
	private float angleToTarget;
	private float distanceToTarget;
	/// <summary>
	/// Transform of the object named targetLookAt, which every sight, pursuit and aiming test uses
	/// as the player's position.
	/// </summary>
	private Transform playerPosition;
	/// <summary>
	/// The selected player's clone; its PlayerStats supply radius and height for reach tests and
	/// receive melee damage.
	/// </summary>
	private GameObject player;
	/// <summary>
	/// Number of face frames laid side by side in the eye texture; ChangeFace divides the texture
	/// offset by it.
	/// </summary>
	public float faces;
	/// <summary>
	/// Origin of the sight rays and host of the AudioSource that PlayAudio uses.
	/// </summary>
	public Transform eyes;
	public NavMeshAgent agent;
	public Transform geometry;
	public Material eyesMaterial;
	/// <summary>
	/// Faded together with the body on death; each entry needs a renderer.
	/// </summary>
	public GameObject[] accessories;
	public GameObject distanceWeapon;
	/// <summary>
	/// Muzzle point found under distanceWeapon; ranged types use it for both the visibility test
	/// and the spawn point.
	/// </summary>
	private Transform projectilePoint;
	public GameObject distanceWeaponProjectile;
	private GameObject distanceWeaponProjectileInstance;
	/// <summary>
	/// Ranged types open fire within rangeOfSight times this value, 2.4 with the defaults.
	/// </summary>
	public float distanceToAttackSightMultiplicator;
	/// <summary>
	/// Radius of the random sphere added to the aim point of each shot.
	/// </summary>
	public float shootError;
	public GameObject damageTextPrefab;
	private GameObject damageTextInstance;
	public GameObject enemyLifeBarPrefab;
	private GameObject enemyLifeBarInstance;
	public GameObject enemyBubblePrefab;
	private GameObject enemyBubbleInstance;
	public AudioSource audioSource;
	/// <summary>
	/// PlayAudio chooses a random entry from one of these arrays and reads its clip and volume.
	/// </summary>
	public AudioClipPlus[] audioDamageNear;
	public AudioClipPlus[] audioDamageFar;
	public AudioClipPlus[] audioConfuse;
	public AudioClipPlus[] audioAlert;
	public AudioClipPlus[] audioAttack;
	public AudioClipPlus[] audioDead;
	public AudioClipPlus[] audioFlight;
	
	/// <summary>
	/// Sets the tuning defaults. The audio arrays are created here with fixed, non-empty lengths,
	/// and each slot must hold an AudioClipPlus before PlayAudio reads it.
	/// </summary>
	public EnemyIA()
	{
		hpMax = 55;
		str = 12;
		spd = 1;
		rocketBarPoints = 5;
		specialHpMulti = 3;
		specialSpdMulti = 1;
		specialStrMulti = 2;
		specialMassMulti = 2;
		specialRBPMulti = 3;
		height = 0.647f;
		radius = 0.274f;
		damageOnFall = 10;
		rangeOfSight = 3;
		angleOfSight = 55;
		coverAngle = -1;
		coverDamageMultiplicator = 1;
		attackDistanceCoef = 0.365f;
		attackDistanceHysteresisCoef = 0.73f;
		attackLowSpeed = 0.8f;
		attackHighSpeed = 1.2f;
		rotationSpeedDynamic = 5;
		rotationTimeStatic = 0.05f;
		patrolRange = 0.85f;
		patrolRotationTime = 0.25f;
		maxPatrolRounds = 10;
		maxSleepTime = 20;
		idleTime = 0.1f;
		searchTime = 0.5f;
		seeingWaitTime = 1;
		strangeObjectDetectedTime = 0.3f;
		minDamageTimeAware = 0.5f;
		minDamageTimeNoAware = 1;
		minDamageTimeBlocked = 0.25f;
		checkSpeedMaxTimeAware = 1.5f;
		checkSpeedMaxTimeNoAware = 3;
		checkSpeedMaxTimeBlocked = 0.25f;
		deadFadeTime = 0.25f;
		faces = 6;
		distanceToAttackSightMultiplicator = 0.8f;
		audioDamageNear = new AudioClipPlus[7];
		audioDamageFar = new AudioClipPlus[6];
		audioConfuse = new AudioClipPlus[3];
		audioAlert = new AudioClipPlus[3];
		audioAttack = new AudioClipPlus[1];
		audioDead = new AudioClipPlus[5];
		audioFlight = new AudioClipPlus[1];
	}
	
	public virtual void Awake()
	{
		// Unity names instantiated copies with a (Clone) suffix, so only spawned instances named
		// enemy1 to enemy10 receive a type.
		if (gameObject.name == "enemy1(Clone)")
		{
			enemyType = 1;
		}
		if (gameObject.name == "enemy2(Clone)")
		{
			enemyType = 2;
		}
		if (gameObject.name == "enemy3(Clone)")
		{
			enemyType = 3;
		}
		if (gameObject.name == "enemy4(Clone)")
		{
			enemyType = 4;
		}
		if (gameObject.name == "enemy5(Clone)")
		{
			enemyType = 5;
		}
		if (gameObject.name == "enemy6(Clone)")
		{
			enemyType = 6;
		}
		if (gameObject.name == "enemy7(Clone)")
		{
			enemyType = 7;
		}
		if (gameObject.name == "enemy8(Clone)")
		{
			enemyType = 8;
		}
		if (gameObject.name == "enemy9(Clone)")
		{
			enemyType = 9;
		}
		if (gameObject.name == "enemy10(Clone)")
		{
			enemyType = 10;
		}
		// GameObject.Find returns null when no object matches, and the .transform access then
		// throws, so targetLookAt and the player clone must exist before this enemy wakes.
		playerPosition = GameObject.Find("targetLookAt").transform;
		player = GameObject.Find(GameManager.Instance.selectedPlayer.name + "(Clone)");
		agent = (NavMeshAgent) GetComponent("NavMeshAgent");
		// Facing is driven by this class's rotation coroutines, not by the agent.
		agent.updateRotation = false;
		PhysicsOff();
		State = EnemyState.Idle;
		eyes = transform.Find("eyesPosition");
		audioSource = (AudioSource) eyes.GetComponent(typeof(AudioSource));
		geometry = transform.FindChild("enemy");
		// The second material holds the eye texture whose offset ChangeFace shifts.
		eyesMaterial = geometry.renderer.materials[1];
		hp = hpMax;
		agent.speed = spd;
		if (distanceWeapon != null)
		{
			// Without a distanceWeapon, projectilePoint stays null, and the ranged checks in
			// Pursue and Attack would fail on it.
			projectilePoint = distanceWeapon.transform.FindChild("projectilePosition").transform;
		}
		Spawn();
	}
	
	public virtual void Start()
	{
	}
	
	/// <summary>
	/// Holds the enemy in Spawning with the agent off and the body kinematic; Damage ignores hits
	/// in this state until SpawnConfigurationOff runs.
	/// </summary>
	public virtual void Spawn()
	{
		SpawnConfigurationOn();
		State = EnemyState.Spawning;
	}
	
	public virtual void SpawnConfigurationOn()
	{
		agent.enabled = false;
		rigidbody.isKinematic = true;
	}
	
	/// <summary>
	/// The body contains no yield, so everything here runs at the moment of the call and the
	/// returned enumerator is empty. Passing 1 makes the enemy special; any other value keeps the
	/// base stats.
	/// </summary>
	public virtual IEnumerator SpawnConfigurationOff(int state)
	{
		// Converts the size fields into world units; they are multiplied on each call.
		height *= transform.localScale.y;
		radius *= transform.localScale.x;
		spawnShiftY *= transform.localScale.y;
		agent.enabled = true;
		rigidbody.isKinematic = false;
		// After this pair the agent is on, the body is kinematic and the physics flag is false,
		// with one WakeUp in between.
		PhysicsOn();
		PhysicsOff();
		geometry.renderer.materials[0].shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
		if (state == 1)
		{
			special = true;
			// With the defaults a special enemy has 55 * 3 = 165 hp, 12 * 2 = 24 strength and 5 *
			// 3 = 15 rocket bar points; the int casts truncate.
			hpMax = (int) (hpMax * specialHpMulti);
			hp = hpMax;
			spd *= specialSpdMulti;
			agent.speed = spd;
			str = (int) (str * specialStrMulti);
			rigidbody.mass = rigidbody.mass * specialMassMulti;
			rocketBarPoints = (int) (rocketBarPoints * specialRBPMulti);
			rangeOfSight = 30;
			// CheckRange tests the half angle, 180, and Vector3.Angle never exceeds 180, so only a
			// target exactly behind is missed.
			angleOfSight = 360;
			if (enemyType == 2)
			{
				rotationSpeedDynamic *= 0.25f;
			}
			audioSource.maxDistance = audioSource.maxDistance * 1.5f;
		}
		gameObject.layer = LayerMask.NameToLayer("Enemy");
		// Search starts CheckRange, which begins watching for the player from here on.
		StartCoroutine_Auto(Search());
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	/// <summary>
	/// hp is an int, so fractional damage is truncated after subtracting: 55 - 12.7 = 42.3 becomes
	/// 42. The type selects the sound: 0 or 1 near, 2 or 3 far, 4 flight, and any other value plays
	/// nothing.
	/// </summary>
	public virtual void HpDown(float hpDown, int type)
	{
		float normalizedHp = default(float);
		hp = (int) (hp - hpDown);
		// The clamp keeps the life bar in 0 to 1 when the hit overkills.
		normalizedHp = Mathf.Clamp((float) hp / (float) hpMax, 0f, 1f);
		if (hp <= 0)
		{
			// With deadFadeTime 0.25 the final bar update uses 0.125 and 0.05, so the bar finishes
			// while the body fades.
			EnemyLifeBarUp(normalizedHp, deadFadeTime * 0.5f, deadFadeTime * 0.2f);
			DamageNumbersUp(hpDown, deadFadeTime * 0.25f, deadFadeTime * 0.1f);
			StartCoroutine_Auto(Dead());
		}
		else
		{
			EnemyLifeBarUp(normalizedHp, 0.3f, 1f);
			DamageNumbersUp(hpDown, 0.15f, 0.3f);
		}
		if (type == 0 || type == 1)
		{
			if (!special)
			{
				PlayAudio(audioDamageNear);
			}
			else
			{
				PlayAudio(audioDamageNear);
			}
		}
		if (type == 2 || type == 3)
		{
			if (!special)
			{
				PlayAudio(audioDamageFar);
			}
			else
			{
				PlayAudio(audioDamageFar);
			}
		}
		if (type == 4)
		{
			if (!special)
			{
				PlayAudio(audioFlight);
			}
			else
			{
				PlayAudio(audioFlight);
			}
		}
	}
	
	/// <summary>
	/// Creates one life bar lazily and parents it to the enemy; height is set only when the bar is
	/// created, and the target is reassigned on every call. The animation coroutine runs on the
	/// bar's own component.
	/// </summary>
	public virtual void EnemyLifeBarUp(float percentage, float speed, float waitTime)
	{
		if (enemyLifeBarInstance == null)
		{
			enemyLifeBarInstance = (GameObject) UnityEngine.Object.Instantiate(enemyLifeBarPrefab);
			enemyLifeBarInstance.transform.parent = transform;
			((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).height = height;
			((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).target = transform;
			((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine_Auto(((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).Up(percentage, speed, waitTime));
		}
		else
		{
			((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).target = transform;
			((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine_Auto(((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).Up(percentage, speed, waitTime));
		}
	}
	
	public virtual void EnemyLifeBarDown(float speed)
	{
		// Does nothing if no hit has created the bar yet.
		if (enemyLifeBarInstance == null)
		{
			return;
		}
		((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine_Auto(((EnemyLifeBar) enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).Down(speed));
	}
	
	public virtual void DamageNumbersUp(float damage, float speed, float waitTime)
	{
		// Creates a separate, unparented number object for every hit; the field keeps only the
		// latest one.
		damageTextInstance = (GameObject) UnityEngine.Object.Instantiate(damageTextPrefab);
		((DamageNumbers) damageTextInstance.GetComponent(typeof(DamageNumbers))).target = transform;
		((DamageNumbers) damageTextInstance.GetComponent(typeof(DamageNumbers))).StartCoroutine_Auto(((DamageNumbers) damageTextInstance.GetComponent(typeof(DamageNumbers))).Up(damage, speed, waitTime));
	}
	
	/// <summary>
	/// Creates one bubble lazily, as EnemyLifeBarUp does with the bar. This class passes 1 when
	/// surprised, 2 on pursuit, 4 on sleep and 5 when heading for an object.
	/// </summary>
	public virtual void EnemyBubbleUp(int number, float speed, float waitTime)
	{
		if (enemyBubbleInstance == null)
		{
			enemyBubbleInstance = (GameObject) UnityEngine.Object.Instantiate(enemyBubblePrefab);
			enemyBubbleInstance.transform.parent = transform;
			((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).height = height + height * 0.15f;
			((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).target = transform;
			((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).StartCoroutine_Auto(((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).Up(number, speed, waitTime));
		}
		else
		{
			((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).target = transform;
			((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).StartCoroutine_Auto(((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).Up(number, speed, waitTime));
		}
	}
	
	public virtual void EnemyBubbleDown(float speed)
	{
		// Does nothing if no bubble was ever shown.
		if (enemyBubbleInstance == null)
		{
			return;
		}
		((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).StartCoroutine_Auto(((EnemyBubble) enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).Down(speed));
	}
	
	/// <summary>
	/// Switches to rigidbody physics so the impulse can move the enemy, applies cover and surprise
	/// multipliers, subtracts hp, then waits on CheckSpeed with the timings chosen from the
	/// previous state and cover.
	/// </summary>
	public virtual IEnumerator Damage(int baseDamage, Vector3 attackposition, float force, int type)
	{
		if (State == EnemyState.Dead || State == EnemyState.Spawning)
		{
			yield break;
		}
		LastState = State;
		State = EnemyState.Damaging;
		ChangeFace(eyesMaterial, 3f);
		animation.CrossFade("tpose");
		rigidbody.drag = 0.05f;
		PhysicsOn();
		// && binds tighter than ||, so the bubble shows when patrolling, or when confused and not
		// already in a speed check.
		if (LastState == EnemyState.Patrolling || LastState == EnemyState.Confusing && !checkingSpeed)
		{
			EnemyBubbleUp(1, 0.2f, 0.5f);
		}
		if (LastState == EnemyState.Sleep || LastState == EnemyState.MovingToObjectLove)
		{
			EnemyBubbleDown(0.05f);
		}
		// Points from the attacker to the enemy, so the impulse pushes the enemy away.
		Vector3 directionOfAttack = transform.position - attackposition;
		if (enemyType == 2 || enemyType == 6)
		{
			// The attacker is flattened to the enemy's height so only the horizontal angle counts
			// for cover.
			Vector3 tempAttackPosition = attackposition;
			tempAttackPosition.y = transform.position.y;
			Vector3 directionOfAttackXZ = tempAttackPosition - transform.position;
			float angleOfAttack = Vector3.Angle(transform.forward, directionOfAttackXZ);
			if (!(angleOfAttack >= coverAngle))
			{
				baseDamage = (int) (baseDamage * coverDamageMultiplicator);
				blocked = true;
			}
		}
		// Applied after cover, so a covered hit is still doubled: 20 halved by a cover multiplier
		// of 0.5 is 10, then 20 again.
		if (LastState == EnemyState.Sleep || LastState == EnemyState.MovingToObjectLove)
		{
			baseDamage *= 2;
			force *= 2;
		}
		// A force of 0, as FlightTime passes, skips the impulse entirely.
		if (!(force <= 0))
		{
			rigidbody.AddForce(directionOfAttack.normalized * force, ForceMode.Impulse);
		}
		HpDown(baseDamage, type);
		if (LastState == EnemyState.Pursuing || LastState == EnemyState.Attacking)
		{
			if (blocked)
			{
				blocked = false;
				yield return StartCoroutine_Auto(CheckSpeed(minDamageTimeBlocked, checkSpeedMaxTimeBlocked, attackposition));
			}
			else
			{
				yield return StartCoroutine_Auto(CheckSpeed(minDamageTimeAware, checkSpeedMaxTimeAware, attackposition));
			}
		}
		else
		{
			if (blocked)
			{
				blocked = false;
				yield return StartCoroutine_Auto(CheckSpeed(minDamageTimeBlocked, checkSpeedMaxTimeBlocked, attackposition));
			}
			else
			{
				yield return StartCoroutine_Auto(CheckSpeed(minDamageTimeNoAware, checkSpeedMaxTimeNoAware, attackposition));
			}
		}
	}
	
	/// <summary>
	/// Waits for the knocked-back body to come to rest, then hands over to Idle facing the attack
	/// position. Example with the aware timings 0.5 and 1.5: there is no exit before 0.5 s, drag
	/// grows by 1 each frame from 1.5 s while grounded and moving, and at 3 s a grounded body is
	/// put to sleep.
	/// </summary>
	public virtual IEnumerator CheckSpeed(float minDamageTime, float checkSpeedMaxTime, Vector3 attackposition)
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		// Reset before the running check is tested, so a new hit during a check restarts its
		// timers without starting a second loop.
		checkStartTime = Time.time;
		if (checkingSpeed)
		{
			yield break;
		}
		rigidbody.drag = 0.05f;
		checkingSpeed = true;
		PhysicsOn();
		// The loop ends without calling Idle if State leaves Damaging, for example when Dead takes
		// over.
		while (State == EnemyState.Damaging && checkingSpeed)
		{
			CheckFlight();
			// The forced sleep after twice the maximum time applies only on the ground, so the
			// body is not frozen in mid-air.
			if (!(Time.time <= checkStartTime + checkSpeedMaxTime * 2) && !flying && !rigidbody.IsSleeping())
			{
				rigidbody.Sleep();
			}
			if (!(Time.time <= checkStartTime + minDamageTime) && rigidbody.IsSleeping())
			{
				rigidbody.drag = 0.05f;
				// Cleared before Idle starts, because the static rotation Idle performs returns
				// immediately while checkingSpeed is set.
				checkingSpeed = false;
				if (State == EnemyState.Damaging)
				{
					StartCoroutine_Auto(Idle(attackposition));
				}
				yield break;
			}
			// Raising drag every frame brakes a grounded body that is still sliding after the
			// maximum time.
			if (!(Time.time <= checkStartTime + checkSpeedMaxTime) && !flying && !rigidbody.IsSleeping())
			{
				rigidbody.drag = rigidbody.drag + 1;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Casts a ray down onto the Scenario layer from 10 percent of the height above the pivot. With
	/// height 0.647 the origin is 0.065 up and the limit is 0.165, so the enemy counts as airborne
	/// more than 0.1 above the ground, plus spawnShiftY; a miss also counts as airborne.
	/// </summary>
	public virtual void CheckFlight()
	{
		RaycastHit hit = default(RaycastHit);
		if (Physics.Raycast(transform.position + transform.up * height * 0.1f, -Vector3.up, out hit, float.PositiveInfinity, CalculateLayerMask("Scenario")))
		{
			if (!(hit.distance <= height * 0.1f + 0.1f + spawnShiftY))
			{
				// FlightTime starts before flying is set, and a coroutine runs to its first yield
				// at once, so it sees the old value: only the change from grounded to airborne
				// starts a timer, and later calls exit immediately.
				StartCoroutine_Auto(FlightTime());
				flying = true;
			}
			else
			{
				flying = false;
			}
		}
		else
		{
			flying = true;
		}
		// Falling below -20 is treated as leaving the level and kills the enemy.
		if (!(transform.position.y >= -20))
		{
			StartCoroutine_Auto(Dead());
		}
	}
	
	public virtual IEnumerator FlightTime()
	{
		if (flying)
		{
			yield break;
		}
		float startTime = default(float);
		float endTime = default(float);
		float totalTime = default(float);
		// The timer starts one frame late, after flying has been set by the caller.
		yield return null;
		startTime = Time.time;
		while (flying)
		{
			yield return null;
		}
		endTime = Time.time;
		totalTime = endTime - startTime;
		if (!(totalTime <= 1))
		{
			// The hit is dealt at the enemy's own position with no force and type 0: 2 s of
			// airtime deals 10 * 4 = 40.
			StartCoroutine_Auto(Damage((int) (damageOnFall * Mathf.Pow(totalTime, 2)), transform.position, 0f, 0));
		}
	}
	
	/// <summary>
	/// Turns toward where the hit came from when arriving from Damaging, then starts Search once
	/// idleTime has passed. idleStartTime is taken before the turn, so a turn longer than idleTime
	/// leads straight into Search.
	/// </summary>
	public virtual IEnumerator Idle(Vector3 attackposition)
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		float idleStartTime = Time.time;
		LastState = State;
		State = EnemyState.Idle;
		PhysicsOff();
		animation.CrossFade("tpose");
		ChangeFace(eyesMaterial, 1f);
		EnemyBubbleDown(0.1f);
		if (LastState == EnemyState.Damaging)
		{
			yield return StartCoroutine_Auto(ApplyStaticRotation(attackposition));
		}
		while (State == EnemyState.Idle)
		{
			// Search changes State, and the loop ends at its next check.
			if (!(Time.time <= idleStartTime + idleTime) && State == EnemyState.Idle)
			{
				StartCoroutine_Auto(Search());
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Same as the overload above, but any turn after damage faces the player rather than the
	/// attack position; Sleep uses this one, and it does no turn there because LastState is then
	/// Sleep.
	/// </summary>
	public virtual IEnumerator Idle()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		float idleStartTime = Time.time;
		LastState = State;
		State = EnemyState.Idle;
		PhysicsOff();
		animation.CrossFade("tpose");
		ChangeFace(eyesMaterial, 1f);
		EnemyBubbleDown(0.1f);
		if (LastState == EnemyState.Damaging)
		{
			yield return StartCoroutine_Auto(ApplyStaticRotation());
		}
		while (State == EnemyState.Idle)
		{
			if (!(Time.time <= idleStartTime + idleTime) && State == EnemyState.Idle)
			{
				StartCoroutine_Auto(Search());
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Turns physics off and starts the debug cone and a CheckRange loop, then passes to Patrol
	/// once searchTime has passed since the scan began.
	/// </summary>
	public virtual IEnumerator Search()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		PhysicsOff();
		LastState = State;
		State = EnemyState.Searching;
		ChangeFace(eyesMaterial, 1f);
		StartCoroutine_Auto(VisualizateRange(rangeOfSight, angleOfSight, Color.yellow));
		// CheckRange sets searchStartTime before its first yield, so the time read below belongs
		// to this search.
		StartCoroutine_Auto(CheckRange());
		while (State == EnemyState.Searching)
		{
			if (!(Time.time <= searchStartTime + searchTime) && State == EnemyState.Searching)
			{
				StartCoroutine_Auto(Patrol());
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Each round either steps toward the player or wanders to a random point around the anchor,
	/// then looks around with timed turns. After the rounded limit it falls asleep; CheckRange,
	/// running alongside, can take over at any step.
	/// </summary>
	public virtual IEnumerator Patrol()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		Vector2 positionIncrement = default(Vector2);
		Vector3 moveToPosition = default(Vector3);
		startPatrolPosition = transform.position;
		LastState = State;
		State = EnemyState.Patrolling;
		ChangeFace(eyesMaterial, 1f);
		// Each patrol draws its own limit from the field, so 10 gives 5 to 9 rounds every time.
		// Random.Range with ints excludes the top value.
		int patrolRoundsLimit = UnityEngine.Random.Range(maxPatrolRounds / 2, maxPatrolRounds);
		patrolRounds = 0;
		while (State == EnemyState.Patrolling)
		{
			float roll = UnityEngine.Random.value;
			if (!(roll > patrolToPlayerProb))
			{
				// The step toward the player is a random length between 2 and patrolRange along
				// the current direction to it. Yielding the bool result waits one frame, so
				// hasPath is read on a later frame.
				yield return agent.SetDestination(transform.position + CalculateVectorToTarget(transform, playerPosition).normalized * UnityEngine.Random.Range(2f, patrolRange));
				StartCoroutine_Auto(VelocityRotate());
				while (State == EnemyState.Patrolling && agent.hasPath)
				{
					yield return null;
				}
				startPatrolPosition = transform.position;
			}
			else
			{
				// The circle's y component becomes the z offset, and moveToPosition.y is left at
				// 0.
				positionIncrement = UnityEngine.Random.insideUnitCircle * patrolRange;
				moveToPosition.x = startPatrolPosition.x + positionIncrement.x;
				moveToPosition.z = startPatrolPosition.z + positionIncrement.y;
				yield return StartCoroutine_Auto(MoveTo(moveToPosition));
			}
			if (State == EnemyState.Patrolling)
			{
				animation.CrossFade("tpose");
			}
			if (State == EnemyState.Patrolling)
			{
				yield return new WaitForSeconds(seeingWaitTime / 2);
			}
			// The three turns of +90, -180 and -90 add up to a net -180 when each completes, so
			// each full round ends facing the opposite way.
			if (State == EnemyState.Patrolling)
			{
				yield return StartCoroutine_Auto(ApplyStaticRotation(90f, patrolRotationTime * 2));
			}
			if (State == EnemyState.Patrolling)
			{
				yield return new WaitForSeconds(seeingWaitTime);
			}
			if (State == EnemyState.Patrolling)
			{
				yield return StartCoroutine_Auto(ApplyStaticRotation(-180, patrolRotationTime * 4));
			}
			if (State == EnemyState.Patrolling)
			{
				yield return new WaitForSeconds(seeingWaitTime);
			}
			if (State == EnemyState.Patrolling)
			{
				yield return StartCoroutine_Auto(ApplyStaticRotation(-90f, patrolRotationTime * 2));
			}
			if (State == EnemyState.Patrolling)
			{
				yield return new WaitForSeconds(seeingWaitTime / 2);
			}
			if (State == EnemyState.Patrolling)
			{
				yield return null;
			}
			if (State == EnemyState.Patrolling && patrolMoveable)
			{
				startPatrolPosition = transform.position;
			}
			if (State == EnemyState.Patrolling)
			{
				patrolRounds++;
			}
			// Uses an exact equality test against this patrol's limit.
			if (patrolRounds == patrolRoundsLimit && State == EnemyState.Patrolling)
			{
				StartCoroutine_Auto(Sleep());
			}
		}
	}
	
	/// <summary>
	/// The alert bubble and sound play only when not coming back from Attacking, and the sound only
	/// for non-special enemies. Each frame the enemy chases the player and starts Attack once the
	/// reach, height and facing tests for its type pass.
	/// </summary>
	public virtual IEnumerator Pursue()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		if (LastState != EnemyState.Attacking)
		{
			EnemyBubbleUp(2, 0.1f, 0.3f);
			if (!special)
			{
				PlayAudio(audioAlert);
			}
		}
		LastState = State;
		State = EnemyState.Pursuing;
		ChangeFace(eyesMaterial, 2f);
		animation.CrossFade("walk");
		Vector3 destination = default(Vector3);
		while (State == EnemyState.Pursuing)
		{
			if (!Approximately(playerPosition.position, destination))
			{
				agent.SetDestination(playerPosition.position);
			}
			// Setting the velocity directly skips the agent's acceleration, so the enemy moves at
			// full speed at once.
			agent.velocity = agent.desiredVelocity.normalized * agent.speed;
			// Does nothing while another rotation holds the rotating lock.
			StartCoroutine_Auto(ApplyDynamicRotation());
			if (enemyType == 8 || enemyType == 9 || enemyType == 10)
			{
				// Ranged types fire from within rangeOfSight * 0.8, only while the enemy is below
				// the top of the player, the muzzle can see the target and the facing error is
				// under 10 degrees.
				if (!(distanceToTarget > rangeOfSight * distanceToAttackSightMultiplicator))
				{
					if (!(transform.position.y >= player.transform.position.y + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).height))
					{
						if (State == EnemyState.Pursuing && !playerDead && CheckPointToPointVisibility(playerPosition.position, projectilePoint.position) && !(Quaternion.Angle(transform.rotation, Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z))) >= 10))
						{
							StartCoroutine_Auto(Attack());
						}
					}
				}
			}
			else
			{
				if (enemyType == 2)
				{
					// Type 2 must also face within 10 degrees before attacking; the other melee
					// types need only reach and height.
					if (!(distanceToTarget > radius + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).radius + attackDistanceCoef * radius))
					{
						if (!(transform.position.y >= player.transform.position.y + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).height))
						{
							if (State == EnemyState.Pursuing && !playerDead && !(Quaternion.Angle(transform.rotation, Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z))) >= 10))
							{
								StartCoroutine_Auto(Attack());
							}
						}
					}
				}
				else
				{
					if (!(distanceToTarget > radius + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).radius + attackDistanceCoef * radius))
					{
						if (!(transform.position.y >= player.transform.position.y + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).height))
						{
							if (State == EnemyState.Pursuing && !playerDead)
							{
								StartCoroutine_Auto(Attack());
							}
						}
					}
				}
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Stops the agent and loops each frame, re-aiming, checking whether to drop back to Search,
	/// and playing the attack for its type. attackSend makes each animation cycle deal damage once,
	/// and it resets whenever a new cycle starts.
	/// </summary>
	public virtual IEnumerator Attack()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		bool attackSend = false;
		bool rollActive = true;
		float roll = default(float);
		if (enemyType == 8 || enemyType == 9 || enemyType == 10)
		{
		}
		else
		{
			StartCoroutine_Auto(ApplyDynamicRotation());
		}
		LastState = State;
		State = EnemyState.Attacking;
		PhysicsOff();
		agent.Stop();
		agent.ResetPath();
		ChangeFace(eyesMaterial, 2f);
		animation.CrossFade("tpose");
		while (State == EnemyState.Attacking)
		{
			// Attack recomputes the direction itself, because CheckRange does not run in this
			// state.
			directionToTarget = CalculateVectorToTargetHorizontalPlane(eyes, playerPosition);
			distanceToTarget = directionToTarget.magnitude;
			StartCoroutine_Auto(ApplyDynamicRotation());
			Projectile projectileScript = default(Projectile);
			if (enemyType == 8 || enemyType == 9 || enemyType == 10)
			{
				// Ranged types leave past rangeOfSight * (0.8 + 0.73), 4.59 with the defaults. &&
				// binds tighter than ||, so being higher than the top of the player ends the
				// attack on its own.
				if (!(distanceToTarget < rangeOfSight * distanceToAttackSightMultiplicator + attackDistanceHysteresisCoef * rangeOfSight) && State == EnemyState.Attacking || !(transform.position.y <= player.transform.position.y + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).height))
				{
					StartCoroutine_Auto(Search());
				}
			}
			else
			{
				if (!(distanceToTarget < radius + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).radius + attackDistanceHysteresisCoef * radius) && State == EnemyState.Attacking || !(transform.position.y <= player.transform.position.y + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).height))
				{
					StartCoroutine_Auto(Search());
				}
			}
			if (enemyType == 1)
			{
				if (!animation.IsPlaying("attack"))
				{
					animation["attack"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
					attackSend = false;
					animation.CrossFade("attack");
				}
				// Damage lands once the animation passes 48 percent of its length.
				if (!(animation["attack"].normalizedTime <= 0.48f) && !attackSend)
				{
					attackSend = true;
					((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
				}
			}
			if (enemyType == 2)
			{
				// Type 2 starts a new swing only while facing within 10 degrees.
				if (!animation.IsPlaying("attack") && !(Quaternion.Angle(transform.rotation, Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z))) >= 10))
				{
					animation["attack"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
					attackSend = false;
					animation.CrossFade("attack");
				}
				if (!(animation["attack"].normalizedTime <= 0.48f) && !attackSend)
				{
					attackSend = true;
					((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
				}
			}
			if (enemyType == 3)
			{
				// A roll is held while rollActive is false, so the chosen attack plays to 95
				// percent before the next roll.
				if (rollActive)
				{
					roll = UnityEngine.Random.value;
				}
				// Random.value lies in 0 to 1 inclusive, so the three ranges of about a third each
				// cover every roll, including 1.
				if (!(roll < 0) && !(roll >= 0.333f))
				{
					rollActive = false;
					if (!animation.IsPlaying("heavyAttack"))
					{
						animation["heavyAttack"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("heavyAttack");
					}
					if (!(animation["heavyAttack"].normalizedTime <= 0.5f) && !attackSend)
					{
						attackSend = true;
						((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
					}
					if (!(animation["heavyAttack"].normalizedTime < 0.95f))
					{
						animation.CrossFade("tpose");
						rollActive = true;
					}
				}
				if (!(roll < 0.333f) && !(roll >= 0.666f))
				{
					rollActive = false;
					if (!animation.IsPlaying("swordAttack1"))
					{
						animation["swordAttack1"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("swordAttack1");
					}
					if (!(animation["swordAttack1"].normalizedTime <= 0.5f) && !attackSend)
					{
						attackSend = true;
						((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
					}
					if (!(animation["swordAttack1"].normalizedTime < 0.95f))
					{
						animation.CrossFade("tpose");
						rollActive = true;
					}
				}
				if (!(roll < 0.666f) && !(roll > 1))
				{
					rollActive = false;
					if (!animation.IsPlaying("swordAttack2"))
					{
						animation["swordAttack2"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("swordAttack2");
					}
					if (!(animation["swordAttack2"].normalizedTime <= 0.5f) && !attackSend)
					{
						attackSend = true;
						((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
					}
					if (!(animation["swordAttack2"].normalizedTime < 0.95f))
					{
						animation.CrossFade("tpose");
						rollActive = true;
					}
				}
			}
			if (enemyType == 4)
			{
				if (!animation.IsPlaying("heavyAttack"))
				{
					animation["heavyAttack"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
					attackSend = false;
					animation.CrossFade("heavyAttack");
				}
				if (!(animation["heavyAttack"].normalizedTime <= 0.5f) && !attackSend)
				{
					attackSend = true;
					((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
				}
				if (!(animation["heavyAttack"].normalizedTime < 0.95f))
				{
					animation.CrossFade("tpose");
					rollActive = true;
				}
			}
			if (enemyType == 5 || enemyType == 6 || enemyType == 7)
			{
				if (rollActive)
				{
					roll = UnityEngine.Random.value;
				}
				// Types 5 to 7 split the roll in halves between the two sword attacks.
				if (!(roll < 0) && !(roll >= 0.5f))
				{
					rollActive = false;
					if (!animation.IsPlaying("swordAttack1"))
					{
						animation["swordAttack1"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("swordAttack1");
					}
					if (!(animation["swordAttack1"].normalizedTime <= 0.5f) && !attackSend)
					{
						attackSend = true;
						((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
					}
					if (!(animation["swordAttack1"].normalizedTime < 0.95f))
					{
						animation.CrossFade("tpose");
						rollActive = true;
					}
				}
				if (!(roll < 0.5f) && !(roll > 1))
				{
					rollActive = false;
					if (!animation.IsPlaying("swordAttack2"))
					{
						animation["swordAttack2"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("swordAttack2");
					}
					if (!(animation["swordAttack2"].normalizedTime <= 0.5f) && !attackSend)
					{
						attackSend = true;
						((PlayerStats)player.GetComponent(typeof(PlayerStats))).Damage(str, transform.position);
					}
					if (!(animation["swordAttack2"].normalizedTime < 0.95f))
					{
						animation.CrossFade("tpose");
						rollActive = true;
					}
				}
			}
			if (enemyType == 8 || enemyType == 9 || enemyType == 10)
			{
				// A shot starts only when the gun animation is idle and the facing error is under
				// 10 degrees; a blocked line from the muzzle sends the enemy back to Search.
				if (!(animation.IsPlaying("gunAttack") || Quaternion.Angle(transform.rotation, Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z))) >= 10))
				{
					if (CheckPointToPointVisibility(playerPosition.position, projectilePoint.position))
					{
						animation["gunAttack"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("gunAttack");
					}
					else
					{
						animation.Play("tpose");
						StartCoroutine_Auto(Search());
					}
				}
				// The projectile leaves at 10 percent of the animation.
				if (!(animation["gunAttack"].normalizedTime <= 0.1f) && !attackSend)
				{
					attackSend = true;
					distanceWeaponProjectileInstance = (GameObject) UnityEngine.Object.Instantiate(distanceWeaponProjectile, projectilePoint.position, projectilePoint.rotation);
					// Scales the projectile along with enemies that are not at unit scale.
					if (transform.localScale.x != 1)
					{
						distanceWeaponProjectileInstance.transform.localScale = distanceWeaponProjectileInstance.transform.localScale * transform.localScale.x;
					}
					projectileScript = (Projectile) distanceWeaponProjectileInstance.GetComponent("Projectile");
					projectileScript.damage = str;
					// Lifespan is the time to cover rangeOfSight at the projectile's speed: range
					// 3 at speed 6 gives 0.5 s.
					projectileScript.lifeSpan = rangeOfSight / projectileScript.speed;
					projectileScript.FireEnemy(playerPosition.position + UnityEngine.Random.insideUnitSphere * shootError);
					if (!special)
					{
						PlayAudio(audioAttack);
					}
					else
					{
						PlayAudio(audioAttack);
					}
				}
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Treats the segment as clear when it hits nothing or its first hit carries one of the listed
	/// tags; any other collider blocks it. The debug lines show green for clear and red for
	/// blocked.
	/// </summary>
	public virtual bool CheckPointToPointVisibility(Vector3 start, Vector3 end)
	{
		RaycastHit hit = default(RaycastHit);
		if (Physics.Linecast(start, end, out hit))
		{
			if (hit.collider.tag == "Player" || hit.collider.tag == "Enemy" || hit.collider.tag == "Item" || hit.collider.tag == "Weapon" || hit.collider.tag == "WeaponStrange" || hit.collider.tag == "EnemyAccessory")
			{
				Debug.DrawLine(start, end, Color.green, 0.1f, false);
				return true;
			}
		}
		else
		{
			if (hit.collider == null)
			{
				Debug.DrawLine(start, end, Color.green, 0.1f, false);
				return true;
			}
		}
		Debug.DrawLine(start, end, Color.red, 0.1f, false);
		return false;
	}
	
	public virtual bool CheckPointToPointVisibilityConditional(Vector3 start, Vector3 end)
	{
		RaycastHit hit = default(RaycastHit);
		// Special enemies see through everything, so their 360 degree, range 30 sight works
		// through walls.
		if (special)
		{
			return true;
		}
		else
		{
			if (Physics.Linecast(start, end, out hit))
			{
				if (hit.collider.tag == "Player" || hit.collider.tag == "Enemy" || hit.collider.tag == "Item" || hit.collider.tag == "Weapon" || hit.collider.tag == "WeaponStrange" || hit.collider.tag == "EnemyAccessory")
				{
					Debug.DrawLine(start, end, Color.green, 0.1f, false);
					return true;
				}
			}
			else
			{
				if (hit.collider == null)
				{
					Debug.DrawLine(start, end, Color.green, 0.1f, false);
					return true;
				}
			}
			Debug.DrawLine(start, end, Color.red, 0.1f, false);
			return false;
		}
	}
	
	/// <summary>
	/// Plays the confusion animation after sight is lost, turns +90, -180 and +90 (a net turn of
	/// 0), then returns to Patrol. CheckRange keeps running, so a new sighting ends this early.
	/// </summary>
	public virtual IEnumerator Confuse()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		EnemyBubbleUp(1, 0.5f, 1.5f);
		PlayAudio(audioConfuse);
		LastState = State;
		State = EnemyState.Confusing;
		if (!checkingRange)
		{
			StartCoroutine_Auto(CheckRange());
		}
		agent.Stop();
		agent.ResetPath();
		ChangeFace(eyesMaterial, 4f);
		animation.CrossFade("confuse");
		// Waits until the clip is 99 percent done, then stops it before the look-around.
		while (!(animation["confuse"].normalizedTime >= 0.99f) && State == EnemyState.Confusing)
		{
			yield return null;
		}
		if (State == EnemyState.Confusing)
		{
			animation.Stop();
		}
		while (State == EnemyState.Confusing)
		{
			if (State == EnemyState.Confusing)
			{
				yield return StartCoroutine_Auto(ApplyStaticRotation(90f, patrolRotationTime));
			}
			if (State == EnemyState.Confusing)
			{
				yield return new WaitForSeconds(seeingWaitTime * 0.5f);
			}
			if (State == EnemyState.Confusing)
			{
				yield return StartCoroutine_Auto(ApplyStaticRotation(-180, patrolRotationTime * 2));
			}
			if (State == EnemyState.Confusing)
			{
				yield return new WaitForSeconds(seeingWaitTime * 0.5f);
			}
			if (State == EnemyState.Confusing)
			{
				yield return StartCoroutine_Auto(ApplyStaticRotation(90f, patrolRotationTime));
			}
			if (State == EnemyState.Confusing)
			{
				yield return new WaitForSeconds(seeingWaitTime * 0.5f);
			}
			if (State == EnemyState.Confusing)
			{
				// Patrol changes State, which ends this loop at its next check.
				StartCoroutine_Auto(Patrol());
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Sleeps for a random time between maxSleepTime/2 and maxSleepTime, 10 to 20 s with the
	/// defaults, then returns to Idle. Only an outside state change such as Damage wakes the enemy
	/// earlier, and Damage then doubles that hit.
	/// </summary>
	public virtual IEnumerator Sleep()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		LastState = State;
		State = EnemyState.Sleep;
		agent.Stop();
		agent.ResetPath();
		sleepTime = UnityEngine.Random.Range(maxSleepTime / 2, maxSleepTime);
		float startSleepTime = Time.time;
		// The bubble's wait is 0.75 s shorter than the sleep.
		EnemyBubbleUp(4, 0.5f, sleepTime - 0.75f);
		ChangeFace(eyesMaterial, 5f);
		animation.CrossFade("sleep");
		while (State == EnemyState.Sleep)
		{
			if (!(Time.time <= startSleepTime + sleepTime))
			{
				StartCoroutine_Auto(Idle());
			}
			// Polled every 0.25 s, so waking can lag the timer by up to that much.
			yield return new WaitForSeconds(0.25f);
		}
	}
	
	/// <summary>
	/// Starts without a state guard, moves the body to the EnemyDead layer, awards the rocket bar
	/// points and swaps in an alpha shader, then fades body, eyes and accessories together each
	/// frame.
	/// </summary>
	public virtual IEnumerator Dead()
	{
		float aVel = default(float);
		LastState = State;
		State = EnemyState.Dead;
		gameObject.layer = LayerMask.NameToLayer("EnemyDead");
		agent.enabled = false;
		ChangeFace(eyesMaterial, 6f);
		EnemyBubbleDown(0.05f);
		StageManager.Instance.AddRocketBar(rocketBarPoints);
		geometry.renderer.materials[0].shader = Shader.Find("Custom V2/Simple Unlit+Alpha Cut&Blend");
		int i;
		if (accessories.Length != 0)
		{
			for (i = 0; i < accessories.Length; i++)
			{
				accessories[i].renderer.material.shader = Shader.Find("Custom V2/Simple Unlit+Alpha Cut&Blend");
			}
		}
		while (State == EnemyState.Dead)
		{
			// SmoothDamp brings body alpha toward 0 over about deadFadeTime; the eyes and
			// accessories copy the body's alpha, so all parts fade together.
			float alpha = Mathf.SmoothDamp(geometry.renderer.materials[0].color.a, 0f, ref aVel, deadFadeTime);
			Color bodyColor = geometry.renderer.materials[0].color;
			bodyColor.a = alpha;
			geometry.renderer.materials[0].color = bodyColor;
			Color eyesColor = geometry.renderer.materials[1].color;
			eyesColor.a = geometry.renderer.materials[0].color.a;
			geometry.renderer.materials[1].color = eyesColor;
			if (accessories.Length != 0)
			{
				i = 0;
				while (i < accessories.Length)
				{
					Color accessoryColor = accessories[i].renderer.material.color;
					accessoryColor.a = geometry.renderer.materials[0].color.a;
					accessories[i].renderer.material.color = accessoryColor;
					i++;
				}
			}
			if (!(geometry.renderer.materials[0].color.a > 0.01f))
			{
				// Destroy takes effect at the end of the frame, so the enemy count update below
				// still runs.
				UnityEngine.Object.Destroy(gameObject);
				Ufo.Instance.enemies = Ufo.Instance.enemies - 1;
				Ufo.Instance.StartCoroutine_Auto(Ufo.Instance.CheckNumberOfEnemies());
				yield break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Draws the view cone in the scene view each frame: the forward ray plus the two edges at half
	/// the angle.
	/// </summary>
	public virtual IEnumerator VisualizateRange(float range, float angle, Color color)
	{
		Quaternion quat = default(Quaternion);
		Vector3 vect = default(Vector3);
		angle *= 0.5f;
		while (State == EnemyState.Searching || (State == EnemyState.Pursuing || (State == EnemyState.Patrolling || (State == EnemyState.Confusing || State == EnemyState.StrangeObjectDetected))))
		{
			Debug.DrawRay(eyes.position, transform.forward * range, color);
			int i = 0;
			while (i < 2)
			{
				if (i == 1)
				{
					// Negating on the second pass draws both edges; the sign carried into the next
					// frame only swaps which edge is drawn first.
					angle = -angle;
				}
				quat = Quaternion.AngleAxis(angle, Vector3.up);
				vect = transform.rotation * Vector3.forward;
				vect = quat * vect;
				Debug.DrawRay(eyes.position, vect * range, color);
				i++;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Each physics step measures the horizontal distance to the player and decides between
	/// collision, pursuit and confusion, then scans for strange objects while the enemy is calm.
	/// The loop stops, and clears checkingRange, in any state it does not list, so the player goes
	/// unnoticed while sleeping, idle, attacking, damaged or drawn to an object.
	/// </summary>
	public virtual IEnumerator CheckRange()
	{
		checkingRange = true;
		RaycastHit hit = default(RaycastHit);
		int strangeWeaponLayer = CalculateLayerMask("WeaponStrange");
		searchStartTime = Time.time;
		Collider[] colliders = default(Collider[]);
		float currentdist = default(float);
		float closestDistance = rangeOfSight * 2;
		Transform closest = null;
		// && binds tighter than ||, so playerDead stops the loop only in CollisionDetected.
		while (State == EnemyState.Searching || (State == EnemyState.Pursuing || (State == EnemyState.Patrolling || (State == EnemyState.Confusing || State == EnemyState.CollisionDetected && !playerDead))))
		{
			directionToTarget = CalculateVectorToTargetHorizontalPlane(eyes, playerPosition);
			distanceToTarget = directionToTarget.magnitude;
			if (!(distanceToTarget >= rangeOfSight))
			{
				// Touching range is the sum of both radii; type 10 never reacts to being bumped.
				if (!(distanceToTarget > radius + ((PlayerStats) player.GetComponent(typeof(PlayerStats))).radius))
				{
					if (State == EnemyState.Patrolling || State == EnemyState.Idle || State == EnemyState.Confusing)
					{
						if (enemyType != 10 && State != EnemyState.CollisionDetected)
						{
							StartCoroutine_Auto(CollisionDetected());
						}
					}
				}
				angleToTarget = Vector3.Angle(transform.forward, new Vector3(directionToTarget.x, 0f, directionToTarget.z));
				// Sight needs the player within half the cone angle and a clear line, which
				// special enemies skip.
				if (!(angleToTarget >= angleOfSight * 0.5f) && CheckPointToPointVisibilityConditional(eyes.position, playerPosition.position))
				{
					Debug.DrawLine(eyes.position, playerPosition.position, Color.blue);
					if (State != EnemyState.Pursuing)
					{
						StartCoroutine_Auto(Pursue());
					}
				}
				else
				{
					// Losing the player from the cone or beyond range during pursuit leads to
					// Confuse.
					if (State == EnemyState.Pursuing)
					{
						StartCoroutine_Auto(Confuse());
					}
				}
			}
			else
			{
				if (State == EnemyState.Pursuing)
				{
					StartCoroutine_Auto(Confuse());
				}
			}
			if (State == EnemyState.Searching || State == EnemyState.Patrolling || State == EnemyState.Confusing)
			{
				// Only WeaponStrange-layer colliders within rangeOfSight are candidates;
				// closestDistance starts at twice the range, so any visible candidate can win.
				colliders = Physics.OverlapSphere(transform.position, rangeOfSight, strangeWeaponLayer);
				currentdist = default(float);
				closestDistance = rangeOfSight * 2;
				closest = null;
				if (colliders.Length != 0)
				{
					int index = 0;
					int count = colliders.Length;
					while (index < count)
					{
						// This scan overwrites directionToTarget and angleToTarget; it runs only
						// in states where the player is not being tracked.
						directionToTarget = colliders[index].transform.position - transform.position;
						angleToTarget = Vector3.Angle(new Vector3(directionToTarget.x, 0f, directionToTarget.z), transform.forward);
						if (!(angleToTarget >= angleOfSight * 0.5f) && Physics.Linecast(eyes.position, colliders[index].transform.position, out hit))
						{
							// The first thing hit on the line from the eyes must carry one of
							// these tags, so walls hide objects.
							if (hit.collider.tag == "Enemy" || hit.collider.tag == "Item" || hit.collider.tag == "Weapon" || hit.collider.tag == "WeaponStrange")
							{
								currentdist = Vector3.Magnitude(colliders[index].transform.position - transform.position);
								if (!(currentdist >= closestDistance))
								{
									closestDistance = currentdist;
									closest = colliders[index].transform;
								}
							}
						}
						index++;
					}
					if (closest != null && State != EnemyState.StrangeObjectDetected)
					{
						StartCoroutine_Auto(StrangeObjectDetected(closest));
					}
				}
			}
			yield return typeof(WaitForFixedUpdate);
		}
		checkingRange = false;
	}
	
	/// <summary>
	/// Stops, turns toward the object, then heads for it strangeObjectDetectedTime after detection,
	/// counting the turn. If the object is destroyed meanwhile, Unity's null check sends the enemy
	/// to Confuse, which also restarts CheckRange.
	/// </summary>
	public virtual IEnumerator StrangeObjectDetected(Transform target)
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		float startTime = Time.time;
		LastState = State;
		State = EnemyState.StrangeObjectDetected;
		EnemyBubbleUp(1, 0.25f, 0.5f);
		ChangeFace(eyesMaterial, 1f);
		agent.Stop();
		agent.ResetPath();
		animation.Stop();
		yield return StartCoroutine_Auto(ApplyStaticRotationToObject(target));
		while (State == EnemyState.StrangeObjectDetected)
		{
			if (target == null)
			{
				StartCoroutine_Auto(Confuse());
			}
			else if (!(Time.time <= startTime + strangeObjectDetectedTime))
			{
				StartCoroutine_Auto(MoveToObjectLove(target));
			}
			yield return typeof(WaitForFixedUpdate);
		}
	}
	
	/// <summary>
	/// Follows the object every physics step until it disappears or a hit changes the state.
	/// CheckRange does not run in this state, so the player cannot interrupt it by being seen.
	/// </summary>
	public virtual IEnumerator MoveToObjectLove(Transform target)
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		LastState = State;
		State = EnemyState.MovingToObjectLove;
		// A long bubble wait, 30 s, keeps the bubble up during the approach.
		EnemyBubbleUp(5, 0.5f, 30);
		yield return agent.SetDestination(target.position);
		StartCoroutine_Auto(VelocityRotate());
		animation.CrossFade("walk");
		while (State == EnemyState.MovingToObjectLove)
		{
			if (target == null)
			{
				StartCoroutine_Auto(Confuse());
				break;
			}
			agent.SetDestination(target.position);
			yield return typeof(WaitForFixedUpdate);
		}
	}
	
	/// <summary>
	/// Reacts to the player bumping into the enemy by turning toward them, then returns to Search
	/// unless CheckRange has meanwhile started Pursue or Attack.
	/// </summary>
	public virtual IEnumerator CollisionDetected()
	{
		if (State == EnemyState.Dead)
		{
			yield break;
		}
		LastState = State;
		State = EnemyState.CollisionDetected;
		EnemyBubbleUp(1, 0.25f, 0.5f);
		agent.Stop();
		agent.ResetPath();
		animation.Stop();
		yield return StartCoroutine_Auto(ApplyStaticRotation());
		yield return null;
		if (State != EnemyState.Pursuing && State != EnemyState.Attacking)
		{
			StartCoroutine_Auto(Search());
		}
	}
	
	public virtual void PlayerDead()
	{
		// Set even for a dead enemy; it blocks new attacks in Pursue and ends CheckRange in
		// CollisionDetected.
		playerDead = true;
		if (State == EnemyState.Dead)
		{
			return;
		}
		if (State == EnemyState.Attacking || State == EnemyState.Pursuing)
		{
			agent.Stop();
			agent.ResetPath();
			StartCoroutine_Auto(Patrol());
		}
	}
	
	public virtual Vector3 CalculateVectorToTarget(Transform a, Transform b)
	{
		Vector3 vectorToTarget = default(Vector3);
		vectorToTarget = b.position - a.position;
		return vectorToTarget;
	}
	
	public virtual Vector3 CalculateVectorToTarget(Transform a, Vector3 b)
	{
		Vector3 vectorToTarget = default(Vector3);
		vectorToTarget = b - a.position;
		return vectorToTarget;
	}
	
	/// <summary>
	/// Drops the height of both points so that slopes and jumps do not change the distance or
	/// angle.
	/// </summary>
	public virtual Vector3 CalculateVectorToTargetHorizontalPlane(Transform a, Transform b)
	{
		Vector3 vectorToTarget = default(Vector3);
		vectorToTarget = new Vector3(b.position.x, 0, b.position.z) - new Vector3(a.position.x, 0, a.position.z);
		return vectorToTarget;
	}
	
	/// <summary>
	/// Turns toward directionToTarget while pursuing or attacking, and exits at once if another
	/// rotation holds the lock or the facing already matches. Melee types other than type 2 snap
	/// straight to the target when attacking, while pursuit, ranged types and type 2 slerp.
	/// </summary>
	public virtual IEnumerator ApplyDynamicRotation()
	{
		if (rotating || transform.rotation == Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z)))
		{
			yield break;
		}
		Quaternion rotation = default(Quaternion);
		rotating = true;
		while (rotating && (State == EnemyState.Pursuing || State == EnemyState.Attacking))
		{
			rotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z));
			if (State == EnemyState.Pursuing)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeedDynamic);
			}
			else
			{
				if (enemyType == 8 || enemyType == 9 || enemyType == 10 || enemyType == 2)
				{
					transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeedDynamic);
				}
				else
				{
					transform.rotation = rotation;
				}
			}
			if (transform.rotation == Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z)))
			{
				break;
			}
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Smoothly turns the yaw toward the player within 0.1 degree, in Damaging, Idle or
	/// CollisionDetected. It skips during a speed check and pre-empts a running rotation by
	/// clearing rotating and waiting one frame so that loop exits first.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotation()
	{
		if (checkingSpeed)
		{
			yield break;
		}
		if (rotating)
		{
			rotating = false;
			yield return null;
		}
		Quaternion sRotation = default(Quaternion);
		float yvel = default(float);
		directionToTarget = CalculateVectorToTarget(eyes, playerPosition);
		sRotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z));
		rotating = true;
		while (rotating && ((State == EnemyState.Damaging || State == EnemyState.Idle || State == EnemyState.CollisionDetected) && !Approximately(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y)))
		{
			float angle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, rotationTimeStatic);
			Quaternion eulerRotation = transform.rotation;
			Vector3 eulerAngles = eulerRotation.eulerAngles;
			eulerAngles.y = angle;
			eulerRotation.eulerAngles = eulerAngles;
			transform.rotation = eulerRotation;
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Same as the player-facing turn, but toward a fixed point with a 0.05 s smoothing time.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotation(Vector3 position)
	{
		if (checkingSpeed)
		{
			yield break;
		}
		if (rotating)
		{
			rotating = false;
			yield return null;
		}
		Quaternion sRotation = default(Quaternion);
		float yvel = default(float);
		directionToTarget = CalculateVectorToTarget(eyes, position);
		sRotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z));
		rotating = true;
		while (rotating && ((State == EnemyState.Damaging || State == EnemyState.Idle || State == EnemyState.CollisionDetected) && !Approximately(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y)))
		{
			float angle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, 0.05f);
			Quaternion eulerRotation = transform.rotation;
			Vector3 eulerAngles = eulerRotation.eulerAngles;
			eulerAngles.y = angle;
			eulerRotation.eulerAngles = eulerAngles;
			transform.rotation = eulerRotation;
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Same as the turns above, but toward an object and only while StrangeObjectDetected.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotationToObject(Transform target)
	{
		if (checkingSpeed)
		{
			yield break;
		}
		if (rotating)
		{
			rotating = false;
			yield return null;
		}
		Quaternion sRotation = default(Quaternion);
		float yvel = default(float);
		directionToTarget = CalculateVectorToTarget(eyes, target);
		sRotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0f, directionToTarget.z));
		rotating = true;
		while (rotating && ((State == EnemyState.StrangeObjectDetected || State == EnemyState.StrangeObjectDetected) && !Approximately(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y)))
		{
			float angle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, 0.05f);
			Quaternion eulerRotation = transform.rotation;
			Vector3 eulerAngles = eulerRotation.eulerAngles;
			eulerAngles.y = angle;
			eulerRotation.eulerAngles = eulerAngles;
			transform.rotation = eulerRotation;
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Turns by a relative angle during Patrol or Confuse; unlike the other static turns it gives
	/// way to a running rotation instead of pre-empting it.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotation(float angle, float time)
	{
		if (checkingSpeed || rotating)
		{
			yield break;
		}
		float yvel = default(float);
		agent.Stop();
		agent.ResetPath();
		// Wraps the target yaw into 0 to 360: 300.4 + 90 gives 300 + 90 = 390, hence 30, and 10 -
		// 180 = -170 gives 190. One wrap suffices for the offsets between -180 and 90 used here.
		angle = Mathf.Round(transform.rotation.eulerAngles.y) + angle;
		if (!(angle <= 360))
		{
			angle -= 360;
		}
		if (!(angle >= 0))
		{
			angle += 360;
		}
		if (angle == 360)
		{
			angle = 0;
		}
		rotating = true;
		while (rotating && ((State == EnemyState.Confusing || State == EnemyState.Patrolling) && !Approximately(transform.rotation.eulerAngles.y, angle)))
		{
			float currentAngle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, angle, ref yvel, time);
			Quaternion eulerRotation = transform.rotation;
			Vector3 eulerAngles = eulerRotation.eulerAngles;
			eulerAngles.y = currentAngle;
			eulerRotation.eulerAngles = eulerAngles;
			transform.rotation = eulerRotation;
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// While the agent has a path, smoothly turns the yaw toward the agent's horizontal velocity;
	/// when the velocity is zero it keeps the last heading.
	/// </summary>
	public virtual IEnumerator VelocityRotate()
	{
		Quaternion sRotation = default(Quaternion);
		float yvel = default(float);
		while ((State == EnemyState.Patrolling || State == EnemyState.Confusing || State == EnemyState.MovingToObjectLove) && agent.hasPath)
		{
			if (new Vector3(agent.velocity.x, 0, agent.velocity.z) != Vector3.zero)
			{
				sRotation = Quaternion.LookRotation(new Vector3(agent.velocity.x, 0, agent.velocity.z));
			}
			float angle = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, 0.1f);
			Quaternion eulerRotation = transform.rotation;
			Vector3 eulerAngles = eulerRotation.eulerAngles;
			eulerAngles.y = angle;
			eulerRotation.eulerAngles = eulerAngles;
			transform.rotation = eulerRotation;
			yield return null;
		}
	}
	
	/// <summary>
	/// Walks to a patrol point and treats the enemy as stuck when, over one second, the remaining
	/// distance drops by less than half of speed times the period, 0.5 at speed 1. It then waits 0
	/// or 1 s, since integer Random.Range excludes 2, and clears the path, which ends the loop.
	/// </summary>
	public virtual IEnumerator MoveTo(Vector3 destination)
	{
		float lastRemainingDistance = -1f;
		float timePeriod = 1f;
		if (agent.hasPath || movingPatrol)
		{
			yield break;
		}
		if (!agent.enabled)
		{
			PhysicsOff();
		}
		yield return agent.SetDestination(destination);
		movingPatrol = true;
		animation.CrossFade("walk");
		StartCoroutine_Auto(VelocityRotate());
		movingPatrol = true;
		while (movingPatrol && (agent.hasPath && (State == EnemyState.Patrolling && agent.enabled)))
		{
			// The -1 start value skips the stuck test on the first pass, when no earlier distance
			// exists.
			if (lastRemainingDistance != -1 && !(lastRemainingDistance - agent.remainingDistance >= agent.speed * timePeriod * 0.5f))
			{
				if (State == EnemyState.Patrolling)
				{
					yield return new WaitForSeconds(UnityEngine.Random.Range(0, 2));
				}
				if (State == EnemyState.Patrolling)
				{
					agent.Stop();
				}
				if (State == EnemyState.Patrolling)
				{
					agent.ResetPath();
				}
				if (State == EnemyState.Patrolling)
				{
					animation.CrossFade("tpose");
				}
			}
			if (State == EnemyState.Patrolling)
			{
				lastRemainingDistance = agent.remainingDistance;
				yield return new WaitForSeconds(timePeriod);
			}
			else
			{
				break;
			}
		}
		movingPatrol = false;
	}
	
	/// <summary>
	/// Picks a random entry and plays it on the shared source, cutting off any clip still playing.
	/// </summary>
	public virtual void PlayAudio(AudioClipPlus[] audio)
	{
		int i = UnityEngine.Random.Range(0, audio.Length);
		audioSource.clip = audio[i].audio;
		audioSource.volume = audio[i].volume;
		audioSource.Play();
	}
	
	/// <summary>
	/// Returns the one-bit mask for a layer; LayerMask.NameToLayer gives -1 for an unknown name,
	/// and C# masks the shift count, so that case yields bit 31.
	/// </summary>
	public virtual int CalculateLayerMask(string name)
	{
		int layerNumber = LayerMask.NameToLayer(name);
		return 1 << layerNumber;
	}
	
	/// <summary>
	/// True when the absolute difference is under 0.1; angles are compared as raw numbers with no
	/// wrap at 360.
	/// </summary>
	public virtual bool Approximately(float x, float y)
	{
		float diff = default(float);
		if (!(x <= y))
		{
			diff = x - y;
			return diff < 0.1f;
		}
		else
		{
			diff = y - x;
			return diff < 0.1f;
		}
	}
	
	/// <summary>
	/// True only if every component differs by less than 0.1.
	/// </summary>
	public virtual bool Approximately(Vector3 v1, Vector3 v2)
	{
		float diff = default(float);
		bool[] withinTolerance = new bool[3];
		for (int i = 0; i < 3; i++)
		{
			if (!(v1[i] <= v2[i]))
			{
				diff = v1[i] - v2[i];
				if (!(diff >= 0.1f))
				{
					withinTolerance[i] = true;
				}
				else
				{
					withinTolerance[i] = false;
				}
			}
			else
			{
				diff = v2[i] - v1[i];
				if (!(diff >= 0.1f))
				{
					withinTolerance[i] = true;
				}
				else
				{
					withinTolerance[i] = false;
				}
			}
		}
		return withinTolerance[0] && withinTolerance[1] && withinTolerance[2];
	}
	
	/// <summary>
	/// Hands movement from the NavMeshAgent to a non-kinematic, awake rigidbody.
	/// </summary>
	public virtual void PhysicsOn()
	{
		if (physics)
		{
			return;
		}
		physics = true;
		agent.enabled = false;
		rigidbody.isKinematic = false;
		rigidbody.WakeUp();
	}
	
	/// <summary>
	/// Hands movement back to the agent and makes the body kinematic.
	/// </summary>
	public virtual void PhysicsOff()
	{
		if (!physics)
		{
			return;
		}
		physics = false;
		agent.enabled = true;
		rigidbody.isKinematic = true;
	}
	
	/// <summary>
	/// Shifts the eye texture to face number-1 of faces: number 3 with 6 faces gives an offset of
	/// 2/6 = 0.333. This class uses faces 1 to 6, the sixth on death.
	/// </summary>
	public virtual void ChangeFace(Material material, float number)
	{
		Vector2 offset = default(Vector2);
		offset.x = 1 / faces * (number - 1);
		material.SetTextureOffset("_MainTex", offset);
	}
	
	public virtual void Main()
	{
	}
}
