/*
 * Runs a boss enemy as a set of coroutines that hand control to each other by changing State.
 * Awake caches the player, NavMeshAgent, eyes and physics body. Start enters Search, whose
 * CheckRange starts Pursue once the player is inside the sight cone. Pursue starts near or ranged
 * attacks, and after a counted number of them the boss falls or laughs; while it lies or laughs,
 * raw damage piles up in damageOnGround until a threshold or a timer ends the pause and Search
 * resumes. Damage lowers hp through HpDown, and at zero Dead fades the model, starts the end
 * cinematic and destroys the boss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class BossIA : MonoBehaviour
{
	/// <summary>
	/// Type 4 never gets an agent in Awake. Its Pursue branch avoids the agent, fires from two
	/// cannons through AttackFar2 and laughs instead of falling.
	/// </summary>
	public int enemyType; // 1 -> boss con pistola; 2 -> boss rafagas; 3 -> boss con escopeta; 4 -> señores especiales de la tercera parte;	
	/// <summary>
	/// Set to hpMax in Awake and lowered by HpDown; it can go below zero on the killing blow.
	/// </summary>
	public int hp;
	/// <summary>
	/// Also the base of the life-bar proportion and of the ground-damage limit: 55 * 0.33 = 18.15,
	/// so 19 points taken on the ground end a fall early.
	/// </summary>
	public int hpMax = 55;
	/// <summary>
	/// Full damage of each near swing; the fan attack deals str/3 in integer division, 12/3 = 4,
	/// per tick.
	/// </summary>
	public int str = 12;
	public float spd = 1;
	public int rocketBarPoints = 5;
	/// <summary>
	/// Added to the ground-clearance tolerance in CheckFlight, so a boss spawned this far up is not
	/// counted as airborne.
	/// </summary>
	public float spawnShiftY;
	/// <summary>
	/// Scaled by localScale.y in Awake, so a scale of 2 gives 1.294. Used for the ground ray
	/// origin, the flight tolerance and the life-bar and bubble offsets.
	/// </summary>
	public float height = 0.647f;
	public float radius = 0.274f;
	/// <summary>
	/// FlightTime deals damageOnFall * t² for flights longer than 1 s: 1.5 s gives 10 * 2.25 =
	/// 22.5, cast to 22.
	/// </summary>
	public int damageOnFall = 10;
	/// <summary>
	/// Every state coroutine loops only while State holds its own value, so assigning a new State
	/// is how one coroutine stops another.
	/// </summary>
	public BossState State;
	/// <summary>
	/// Saved at each transition; Idle reads it to turn toward the hit only when coming from
	/// Damaging.
	/// </summary>
	public BossState LastState;
	/// <summary>
	/// Ends CheckRange when it is running in the Confusing state.
	/// </summary>
	public bool playerDead;
	public int lastAttackId;

	/// <summary>
	/// Horizontal sight distance for CheckRange. It also sets projectile lifespan as rangeOfSight /
	/// speed, so shots expire after about this distance.
	/// </summary>
	public float rangeOfSight = 3;
	/// <summary>
	/// Full cone width, halved for every comparison: 55 gives 27.5 degrees on each side.
	/// </summary>
	public float angleOfSight = 55;
	public float coverAngle = -1;
	/// <summary>
	/// Scales incoming damage outside the vulnerable state, truncated to int: 10 * 0.5 = 5.
	/// </summary>
	public float coverDamageMultiplicator = 1;
	/// <summary>
	/// Both attack distances are measured flat and padded by the player's radius. With near 1, far
	/// 3 and radius 0.3, the boss swings below 1.3 and shoots from 1.3 to 3.3.
	/// </summary>
	public float attackNearDistance = 1;
	public float attackFarDistance = 3;
	/// <summary>
	/// Bounds of the random playback speed for attack clips; AttackFar2 also waits attackLowSpeed
	/// seconds between volleys.
	/// </summary>
	public float attackLowSpeed = 0.8f;
	public float attackHighSpeed = 1.2f;
	/// <summary>
	/// Window in attackFan normalized time in which the fan hurts the player, measured flat from
	/// physicsDummy out to specialAttackRange.
	/// </summary>
	public float specialAttackStart = 0;
	public float specialAttackEnd = 1;
	public float specialAttackRange = 1.5f;
	/// <summary>
	/// When currentNearAttacks equals this, AttackNear plays the fan and then Fall. The check is
	/// for equality, and Fall and Laugh reset the counter to 0.
	/// </summary>
	public int maxNearAttacksBeforeFall = 10;
	public int currentNearAttacks = 0;
	/// <summary>
	/// CoolStart counts one completed burst here. At the limit, AttackFar plays the fan and falls
	/// for half of fallTime, while type 4 starts Laugh from Pursue.
	/// </summary>
	public int maxBurstBeforeFall = 10;
	public int currentBurstAttacks = 0;
	/// <summary>
	/// Shots per burst; reaching the count starts CoolStart and Search.
	/// </summary>
	public int maxShootsBurst = 3;
	public int  currentShootsBurst = 0;
	/// <summary>
	/// Seconds shootReady stays false after a burst. Start first sets it 5.5 s after the boss
	/// starts.
	/// </summary>
	public float shootCoolTime = 10;
	public bool shootReady;
	/// <summary>
	/// Time spent on the ground in Fall, and the duration passed to Laugh by type 4.
	/// </summary>
	public float fallTime = 10;
	/// <summary>
	/// damageOnGround collects unscaled damage taken while Falling (or while Laughing for type 4).
	/// GetUp, the end of Laugh and CheckDamageOnLaugh reset it to 0.
	/// </summary>
	public float maxDamagePercentageOnFall = .33f;
	private float damageOnGround = 0;
	/// <summary>
	/// Slerp factor per second in ApplyDynamicRotation.
	/// </summary>
	public float rotationSpeedDynamic = 5;
	private Vector3 startPatrolPosition;

	/// <summary>
	/// Seconds Idle waits before starting Search.
	/// </summary>
	public float idleTime = 0.1f;
	public float searchTime = 0.5f;
	public float seeingWaitTime = 1;
	public float strangeObjectDetectedTime = 0.3f;
	
	public float minDamageTimeAware = 0.5f;
	public float minDamageTimeNoAware = 1;
	public float minDamageTimeBlocked = 0.25f;
	public float checkSpeedMaxTimeAware = 1.5f;
	public float checkSpeedMaxTimeNoAware = 3;
	public float checkSpeedMaxTimeBlocked = 0.25f;
	/// <summary>
	/// Smooth time for the death fade. It also times the killing-blow number: 0.25 / 4 = 0.0625
	/// speed and 0.25 / 10 = 0.025 wait.
	/// </summary>
	public float deadFadeTime = 0.25f;
	private float searchStartTime;
	/// <summary>
	/// Set on every CheckSpeed call, before its running guard, so a second hit restarts the timing
	/// of a check already in progress.
	/// </summary>
	private float checkStartTime;
	/// <summary>
	/// Shared flags. rotating lets only one rotation coroutine run at a time. checkingSpeed blocks
	/// the static rotations while physics moves the body. physics records which of agent or
	/// rigidbody is in control.
	/// </summary>
	public bool checkingRange;
	public bool flying;
	public bool blocked;
	public bool rotating;
	public bool movingPatrol;
	public bool physics;
	public bool checkingSpeed;
	public bool avoiding;
	/// <summary>
	/// Flat vector and distance from the eyes to the player. CheckRange and the attack loops write
	/// them, and Pursue and ApplyDynamicRotation read them.
	/// </summary>
	private Vector3 directionToTarget;
	private float angleToTarget;
	private float distanceToTarget;
	/// <summary>
	/// Aim point and pursuit destination: the scene object named targetLookAt.
	/// </summary>
	private Transform playerPosition;
	/// <summary>
	/// Found by the selected player's name plus "(Clone)", the name Unity gives instantiated
	/// copies. Its PlayerStats supplies radius, height and Damage.
	/// </summary>
	private GameObject player;
	/// <summary>
	/// Origin of sight and distance measurements.
	/// </summary>
	private Transform eyes;
	private NavMeshAgent agent;
	/// <summary>
	/// The fade in Dead works on the first material of this renderer.
	/// </summary>
	public Transform geometry;
	/// <summary>
	/// Holds the Rigidbody switched by PhysicsOn and PhysicsOff; also the origin of the fan
	/// attack's range check.
	/// </summary>
	public Transform physicsDummy;
	private Rigidbody rigidbodyBoss;

	/// <summary>
	/// HpDown spawns smoke at these points as hp drops, and Dead destroys them.
	/// </summary>
	public Transform[] smokePoints;
	public GameObject smokePrefab;
	private GameObject smokeInstance;
	/// <summary>
	/// Their alpha follows the geometry during the death fade.
	/// </summary>
	public GameObject[] accessories;
	/// <summary>
	/// Its child projectilePosition is the single muzzle used by types 1 and 3.
	/// </summary>
	public GameObject distanceWeapon;
	/// <summary>
	/// Muzzles for type 2 and for AttackFar2; Awake replaces the array for type 4.
	/// </summary>
	public GameObject[] projectilePoints;
	private Transform projectilePoint;
	public GameObject distanceWeaponProjectile;
	public float distanceWeaponDamage;
	private GameObject distanceWeaponProjectileInstance;
	public float distanceToAttackSightMultiplicator = .8f;
	/// <summary>
	/// Radius of the random sphere added to each aim point.
	/// </summary>
	public float shootError;

	/// <summary>
	/// The damage text is created fresh for every hit. The life bar and bubble are created once and
	/// then reused.
	/// </summary>
	public GameObject damageTextPrefab;
	private GameObject damageTextInstance;
	public GameObject enemyLifeBarPrefab;
	private GameObject enemyLifeBarInstance;
	public GameObject enemyBubblePrefab;
	private GameObject enemyBubbleInstance;

	// Awake
	
	public virtual void Awake()
	{
		// Multiplicadores según escala
		height = height*transform.localScale.y;
		// Values are scaled once here, so every later use of height and radius is already in the
		// boss's scaled size.
		radius = radius*transform.localScale.x;
	
		// "Punteros" para acceso rápido al jugador y a sus stats
		playerPosition = GameObject.Find("targetLookAt").transform;
		player = GameObject.Find(GameManager.Instance.selectedPlayer.name+"(Clone)");
		
		if(enemyType != 4) // el tipo 4 no puede personalizar estas propiedades
		{
			agent = (NavMeshAgent)GetComponent("NavMeshAgent");
			// Rotation is driven by the rotation coroutines, not by the agent.
			agent.updateRotation = false;
			agent.speed = spd;
		}
		
		eyes = transform.FindChild("eyesPosition");
		rigidbodyBoss = (Rigidbody)physicsDummy.GetComponent("Rigidbody");
		hp = hpMax;
		if(distanceWeapon != null)
			projectilePoint = distanceWeapon.transform.FindChild("projectilePosition").transform;
		
		// Type 4 replaces any inspector muzzles with the projectilePosition children of the scene
		// objects cannon1 and cannon2.
		if(enemyType == 4)
		{
			projectilePoints = new GameObject[2];
			projectilePoints[0] = GameObject.Find("cannon1").transform.FindChild("projectilePosition").gameObject;
			projectilePoints[1] = GameObject.Find("cannon2").transform.FindChild("projectilePosition").gameObject;
		}
	}
	
	// Start
	
	public virtual IEnumerator Start()
	{
		// Waits 0.5 s before searching, then 5 s more before ranged attacks are allowed.
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(Search());
		yield return new WaitForSeconds(5);
		shootReady = true;
	}
	
	// Val
	
	public virtual void HpDown(float hpDown)
	{
		float proportion;
		
		// The int cast truncates: hp 55 minus 7.9 gives 47.
		hp = (int)(hp - hpDown);
		// Clamped for the GUI bar: 47/55 gives 85.5 percent.
		proportion = Mathf.Clamp((float)hp/(float)hpMax, 0, 1);
		GUIManager.Instance.bossLifeBar.setPercentage(proportion*100);
		
		if(hp <= 0)
		{
			DamageNumbersUp(hpDown, deadFadeTime*1/4, deadFadeTime*1/10); // exploto
		
			StartCoroutine(Dead());
			
		}
		else
		{
			DamageNumbersUp(hpDown, 0.15f , 0.1f);
			
			// Point i smokes once proportion falls below (i+1)/(n+1). With 3 points the thresholds
			// are 0.25, 0.5 and 0.75, so the last point smokes first. The FindChild check stops a
			// second smoke being added to the same point.
			for(int i = 0; i < smokePoints.Length; i++)
			{
				if(proportion < (float)(i+1)/(float)(smokePoints.Length+1) && smokePoints[i].FindChild("smokeBoss(Clone)") == null)
				{
					smokeInstance = (GameObject)Object.Instantiate(smokePrefab, smokePoints[i].position, smokePoints[i].rotation);
					smokeInstance.transform.parent = smokePoints[i];
				}
			}
		}// recibo daño o endemico... lo que sea
	}
	
	/// <summary>
	/// Creates and parents the bar on first use; later calls only retarget it and restart its Up
	/// animation.
	/// </summary>
	public virtual void EnemyLifeBarUp(float percentage, float speed, float waitTime)
	{
		if(enemyLifeBarInstance == null)
		{
			enemyLifeBarInstance = (GameObject)Instantiate(enemyLifeBarPrefab);
			enemyLifeBarInstance.transform.parent = transform;
			((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).height = height;
			((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).target = transform;
			((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine(((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).Up(percentage, speed, waitTime));			
		}
		else
		{
			((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).target = transform;
			((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine(((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).Up(percentage, speed, waitTime));			
		}
	}
	
	public virtual void EnemyLifeBarDown(float speed)
	{
		// Nothing to hide if the bar was never shown.
		if(enemyLifeBarInstance == null) return;
		
		((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).StartCoroutine(((EnemyLifeBar)enemyLifeBarInstance.GetComponent(typeof(EnemyLifeBar))).Down(speed));
	}
	
	public virtual void DamageNumbersUp(float damage, float speed, float waitTime)
	{
		// Not parented to the boss; the damage number follows it through target.
		damageTextInstance = (GameObject)Instantiate(damageTextPrefab);
		((DamageNumbers)damageTextInstance.GetComponent(typeof(DamageNumbers))).target = transform;
		((DamageNumbers)damageTextInstance.GetComponent(typeof(DamageNumbers))).StartCoroutine(((DamageNumbers)damageTextInstance.GetComponent(typeof(DamageNumbers))).Up(damage, speed, waitTime));
	}
	
	public virtual void EnemyBubbleUp(int number, float speed, float waitTime)
	{
		if(enemyBubbleInstance == null)
		{
			enemyBubbleInstance = (GameObject)Instantiate(enemyBubblePrefab);
			enemyBubbleInstance.transform.parent = transform;
			((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).height = height + height*0.15f;
			((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).target = transform;
			((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).StartCoroutine(((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).Up(number, speed, waitTime));			
		}
		else
		{
			((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).target = transform;
			((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).StartCoroutine(((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).Up(number, speed, waitTime));			
		}
	}
	
	public virtual void EnemyBubbleDown(float speed)
	{
		if(enemyBubbleInstance == null) return;
		
		((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).StartCoroutine(((EnemyBubble)enemyBubbleInstance.GetComponent(typeof(EnemyBubble))).Down(speed));
	}
	
	// Comportamientos mecánicos
	
	public virtual void Damage(int baseDamage, Vector3 attackposition, float force)
	{
		// A dead boss ignores hits.
		if(State == BossState.Dead) return;
		
		// Falling is the vulnerable state for types other than 4, and Laugh is the vulnerable
		// state for type 4. In that state the cover multiplier is skipped and the raw damage is
		// also added to damageOnGround, which can end the pause early.
		if(enemyType != 4) // especiales de la tercera que no tienen estado tirado
		{
			if(State != BossState.Falling)
			{
				baseDamage = (int) (baseDamage*coverDamageMultiplicator);
			}
			else
			{
				damageOnGround += baseDamage;
			}
			
			HpDown(baseDamage);
		} 
		else 
		{
			if(State != BossState.Laugh)
			{
				baseDamage = (int) (baseDamage*coverDamageMultiplicator);
			}
			else
			{
				damageOnGround += baseDamage;
			}
			
			HpDown(baseDamage);
		}
	}
	
	/// <summary>
	/// Lets physics carry the boss after a hit and returns it to Idle once the body sleeps. Its
	/// loop runs only while State is Damaging.
	/// </summary>
	public virtual IEnumerator CheckSpeed(float minDamageTime, float checkSpeedMaxTime, Vector3 attackposition) // según la velocidad, te enfadas y atacas
	{
		if(State == BossState.Dead) yield break;
		
		checkStartTime = Time.time;
		if(checkingSpeed) yield break;
		// Low drag so the hit carries the body before braking starts.
		rigidbody.drag = 0.05f;
		checkingSpeed = true;
		PhysicsOn();
		
		while(State == BossState.Damaging && checkingSpeed)
		{
			CheckFlight();
			
			// After twice the maximum time, a grounded body is forced to sleep.
			if(Time.time > (checkStartTime+checkSpeedMaxTime*2) && !flying && !rigidbody.IsSleeping()) 
				rigidbody.Sleep();
			
			// After the minimum time, a sleeping body ends the check and the boss turns toward the
			// attack position through Idle.
			if(Time.time > (checkStartTime+minDamageTime) && rigidbody.IsSleeping())
			{
				rigidbody.drag = 0.05f;
				checkingSpeed = false;
				
				if(State == BossState.Damaging)
					StartCoroutine(Idle(attackposition));
				
				yield break;
			}
			
			// After the maximum time, drag grows by 1 every frame to brake the body. With 1.5 s,
			// braking starts at 1.5 s and sleep is forced at 3 s.
			if(Time.time > (checkStartTime+checkSpeedMaxTime) && !flying && !rigidbody.IsSleeping()) 
				rigidbody.drag = rigidbody.drag+1;
			
			yield return null;
		}
	}
	
	public virtual void CheckFlight()
	{
	
		// Casts down from 10 percent of the height, against the Scenario layer only.
		RaycastHit hit = new RaycastHit();
		
		if(Physics.Raycast(transform.position + transform.up*height*0.1f, -Vector3.up, out hit, Mathf.Infinity, CalculateLayerMask("Scenario")))
		{
			// Tolerance example: height 0.647 and no shift give 0.0647 + 0.1 = 0.1647. FlightTime
			// starts before flying is set, so its guard lets only the first airborne frame begin
			// the timing.
			if(hit.distance > height*0.1f+0.1f+spawnShiftY) 
			{
				StartCoroutine(FlightTime());
				flying = true;
			}
			else
				flying = false;
		}
		else
		{
			// No ground below at all also counts as airborne.
			flying = true;
		}
		
		
		// A boss below y = -20 is treated as fallen into the void and dies.
		if(transform.position.y < -20) // si el enemigo cae al vacío...
		{
			StartCoroutine(Dead());
		}
	} // esto controla si el enemigo está en el aire, para aplicar daño y poder calcular cuánto ha estado en el aire
	
	public virtual IEnumerator FlightTime()
	{
		// Only one timer per flight.
		if(flying) yield break;
		
		float startTime = 0;
		float endTime = 0;
		float totalTime = 0;
		
		// Skips one frame so the caller can set flying to true before the wait loop tests it.
		yield return null;
		
		startTime = Time.time;
		
		while(flying)
		{
			yield return null;
		}
		endTime = Time.time;
		
		totalTime = endTime - startTime;
		
		// Flights of 1 s or less do no harm.
		if(totalTime > 1)
			Damage((int)(damageOnFall*Mathf.Pow(totalTime, 2)), transform.position, 0);
		
	} // muevo el contador de tiempo en el aire
	
	// Estados

	public virtual IEnumerator Idle(Vector3 attackposition) //Espera, tras esto entras a Search
	{
		if(State == BossState.Dead) yield break;
		
		float idleStartTime = Time.time;

		LastState = State;
		State = BossState.Idle;
		PhysicsOff();
			
		animation.CrossFade("idleWalk");
		
		EnemyBubbleDown(0.1f);
		
		if(LastState == BossState.Damaging)
		{
			yield return StartCoroutine(ApplyStaticRotation(attackposition));
		}
		
		while(State == BossState.Idle)
		{
			// Search sets State synchronously before its first yield, so this loop ends after
			// starting Search once.
			if(Time.time > idleStartTime+idleTime && State == BossState.Idle)
			{
				StartCoroutine(Search());
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Same as the overload above, but it turns toward the player.
	/// </summary>
	public virtual IEnumerator Idle() //Espera, tras esto entras a Search
	{
		if(State == BossState.Dead) yield break;
		
		float idleStartTime = Time.time;

		LastState = State;
		State = BossState.Idle;
		PhysicsOff();
			
		animation.CrossFade("idleWalk");
		
		EnemyBubbleDown(0.1f);
		
		if(LastState == BossState.Damaging)
		{
			yield return StartCoroutine(ApplyStaticRotation());
		}
		
		while(State == BossState.Idle)
		{
			if(Time.time > idleStartTime+idleTime && State == BossState.Idle)
			{

				StartCoroutine(Search());
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Only switches state; CheckRange then does the watching in a loop of its own.
	/// </summary>
	public virtual IEnumerator Search() // comportamiento básico de búsqueda
	{
		if(State == BossState.Dead)
		{
			yield break;
		}
		
		PhysicsOff();

		LastState = State;
		State = BossState.Searching;
		
		StartCoroutine(VisualizateRange(rangeOfSight, angleOfSight, Color.yellow));
		StartCoroutine(CheckRange());
		
		yield return null;
	}

	/// <summary>
	/// Chases the player and chooses an attack every frame until an attack, Laugh or Dead changes
	/// State.
	/// </summary>
	public virtual IEnumerator Pursue() // persecución básica
	{
		if(State == BossState.Dead) yield break;
		
		LastState = State;
		State = BossState.Pursuing;
		
		if(enemyType != 4) // especiales de la tercera que no tienen movimiento
		{
			animation.CrossFade("idleWalk");
		}
		else
		{
			animation["idle"].speed = 0.33f;
			animation.CrossFade("idle");
		}
		
		Vector3 destination = new Vector3();
		
		while(State == BossState.Pursuing)
		{

			if(enemyType != 4) 
			{
				if(!Approximately(playerPosition.position, destination))
					agent.SetDestination(playerPosition.position);
				
				// Forces full speed along the desired direction every frame, overriding the
				// agent's acceleration.
				agent.velocity = agent.desiredVelocity.normalized*agent.speed;
				// Started every frame, but the rotating guard keeps one instance running.
				StartCoroutine(ApplyDynamicRotation());
				
				// Near attacks need the player within reach and the eyes below the top of the
				// player.
				if(distanceToTarget < attackNearDistance + player.GetComponent<PlayerStats>().radius)
					if(eyes.position.y < player.transform.position.y + player.GetComponent<PlayerStats>().height) // comparamos alturas porque hay enemigos voladores
						if(State == BossState.Pursuing)
							StartCoroutine(AttackNear());
				
				// If the near attack started this frame, State is no longer Pursuing and the
				// ranged check is skipped.
				if(shootReady && 
				   distanceToTarget <= attackFarDistance + player.GetComponent<PlayerStats>().radius &&
				   distanceToTarget >= attackNearDistance + player.GetComponent<PlayerStats>().radius)
					if(eyes.position.y < player.transform.position.y + player.GetComponent<PlayerStats>().height) // comparamos alturas porque hay enemigos voladores
						if(State == BossState.Pursuing)
							StartCoroutine(AttackFar());
			} 
			else
			{
				// Type 4 laughs after maxBurstBeforeFall completed bursts.
				if(currentBurstAttacks == maxBurstBeforeFall)
					StartCoroutine(Laugh(fallTime));
				
				if(shootReady && 
					   distanceToTarget <= attackFarDistance + player.GetComponent<PlayerStats>().radius &&
					   distanceToTarget >= attackNearDistance + player.GetComponent<PlayerStats>().radius &&
					   State == BossState.Pursuing)
					   StartCoroutine(AttackFar2());
			}
			
			yield return null;
		}
	}
	
	// special behaviour for the boss 3rd
	
	public virtual IEnumerator AttackFar2() 
	{
		if(State == BossState.Dead) yield break;
		
		LastState = State;
		State = BossState.AttackingFar;
		
		Projectile projectileScript = null;
		
		while(State == BossState.AttackingFar)
		{
			for(int i = 0; i < projectilePoints.Length; i++)
			{
				
				distanceWeaponProjectileInstance = (GameObject)Instantiate(distanceWeaponProjectile, 
				                                                   			projectilePoints[i].transform.position,
				                                                   			projectilePoints[i].transform.rotation);
				                                                   
				projectileScript = (Projectile)distanceWeaponProjectileInstance.GetComponent("Projectile");
				
				projectileScript.damage = distanceWeaponDamage;
				// Lifespan covers the sight range: range 3 at speed 6 gives 0.5 s.
				projectileScript.lifeSpan = rangeOfSight/projectileScript.speed;
				
				projectileScript.FireEnemy(playerPosition.position + Random.insideUnitSphere*shootError);
				
				yield return new WaitForSeconds(Random.Range(0, 0.25f));
			}
			
			yield return new WaitForSeconds(attackLowSpeed);
			
			currentShootsBurst++;
			
			// Search changes State, so the loop ends after this volley.
			if(currentShootsBurst == maxShootsBurst)
			{
				StartCoroutine(CoolStart());
				StartCoroutine(Search());
			}
		}
	}
	
	/// <summary>
	/// Type 4's vulnerable pause. Counters reset, and CheckDamageOnLaugh may end the pause early
	/// through Search.
	/// </summary>
	public virtual IEnumerator Laugh(float time)
	{
		if(State == BossState.Dead) yield break;
		
		
		LastState = State;
		State = BossState.Laugh;
		currentNearAttacks = 0;
		currentBurstAttacks = 0;
		float startTime = Time.time;
		StartCoroutine(CheckDamageOnLaugh());
		// Plays at a third of normal speed.
		animation["laugh"].speed = 0.33f;
		animation.CrossFade("laugh");
		
		// The laugh clip loops manually: near its end the boss idles 0.6 s and laughs again, until
		// the time runs out or damage ends the laugh.
		while(Time.time < startTime+time && State == BossState.Laugh)
		{
			if(animation["laugh"].normalizedTime >= 0.9f)
			{
				animation.CrossFade("idle");
				yield return new WaitForSeconds(0.6f);
				if(State == BossState.Laugh) animation.CrossFade("laugh");
			}
			
			yield return null;
		}
		
		// Still laughing at timeout, so the damage check did not fire: clear the damage and
		// search.
		if(State == BossState.Laugh)
		{
			damageOnGround = 0;
			StartCoroutine(Search());
		}
	}
	
	// Comportamientos básicos de ataque
	
	public virtual IEnumerator AttackNear() // cuerpo a cuerpo
	{
	
		if(State == BossState.Dead) yield break;
		
		bool attackSend = false;
		float roll = 0;
		bool rollActive = true;
	
		LastState = State;
		State = BossState.AttackingNear;
		PhysicsOff();
		agent.Stop();
		agent.ResetPath();
		
		while(State == BossState.AttackingNear)
		{
		
			// The player is out of reach or below the boss; the fan is allowed to finish before
			// leaving.
			if(distanceToTarget > attackNearDistance + player.GetComponent<PlayerStats>().radius ||
			   transform.position.y > (player.transform.position.y + player.GetComponent<PlayerStats>().height))
				if(!animation.IsPlaying("attackFan"))
					StartCoroutine(Search());
			
			directionToTarget = CalculateVectorToTargetHorizontalPlane(eyes, playerPosition);
			distanceToTarget = directionToTarget.magnitude;
			StartCoroutine(ApplyDynamicRotation());
			
			// At the limit the roll stops, the fan plays, and its damage is checked every sixth of
			// the clip length.
			if(currentNearAttacks == maxNearAttacksBeforeFall)
			{
				rollActive = false;
				
				if(!animation.IsPlaying("attackFan"))
				{
					animation["attackFan"].speed = 0.35f;
					attackSend = false;
					animation.CrossFade("attackFan");
				}
						
				while(animation["attackFan"].normalizedTime < specialAttackEnd)
				{
					Vector3 vectorToPlayer = CalculateVectorToTargetHorizontalPlane(physicsDummy, playerPosition);
					float distanceToPlayer = vectorToPlayer.magnitude;
					// Each tick inside the window and range deals str/3, so a long fan can hit
					// several times.
					if(animation["attackFan"].normalizedTime > specialAttackStart && distanceToPlayer < specialAttackRange)
						player.GetComponent<PlayerStats>().Damage(str/3, transform.position);
					
					yield return new WaitForSeconds(animation["attackFan"].length/6);
				}
				
				
				
				// Only a finished fan leads to Fall; break ends the loop because Fall has changed
				// State.
				if(animation["attackFan"].normalizedTime >= 0.99f)
				{
				
					animation.CrossFade("idleWalk", 0.2f);
					StartCoroutine(Fall(fallTime));
					break;
				}
			}
			
			// A new roll is drawn only at the start and after a swing ends, so each swing plays to
			// completion. Below 0.5 picks attack1, and 0.5 up to 1 picks attack2.
			if(rollActive) roll = Random.value; // se coge un valor de 0 a 1 cuando acaba de ataca
			
			if(roll >= 0 && roll < 0.5f && !animation.IsPlaying("attackFan"))
			{
				rollActive = false;
				if(!animation.IsPlaying("attack1"))
				{
					animation["attack1"].speed = Random.Range(attackLowSpeed, attackHighSpeed);	
					attackSend = false;
					animation.CrossFade("attack1");
					// Counted once per clip start.
					currentNearAttacks++;
				}
				
				// attackSend limits damage to one hit per swing, at 80 percent of attack1 (70
				// percent of attack2); it is reset when a clip restarts.
				if(animation["attack1"].normalizedTime > 0.8f && !attackSend) // inicio del ataque
				{
					attackSend = true;
					player.GetComponent<PlayerStats>().Damage(str, transform.position);
				}
				
				// At 95 percent the swing is over and a new roll is allowed.
				if(animation["attack1"].normalizedTime >= 0.95f)
				{
					animation.CrossFade("idleWalk", 0.2f);
					rollActive = true;
				}
			}
			
			if(roll >= 0.5f && roll <= 1f && !animation.IsPlaying("attackFan"))
			{
				rollActive = false;
				if(!animation.IsPlaying("attack2"))
				{
					animation["attack2"].speed = Random.Range(attackLowSpeed, attackHighSpeed);
					attackSend = false;
					animation.CrossFade("attack2");
					currentNearAttacks++;
				}
				
				if(animation["attack2"].normalizedTime > 0.7f && !attackSend)
				{
					attackSend = true;
					player.GetComponent<PlayerStats>().Damage(str, transform.position);
				}
					
				
				if(animation["attack2"].normalizedTime >= 0.95f)
				{
					animation.CrossFade("idleWalk", 0.2f);
					rollActive = true;
				}
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Resets the attack counters and watches the damage taken on the ground. Types 1 and 3 play
	/// the fall clip first, then the boss lies for time seconds and gets up if still Falling.
	/// </summary>
	public virtual IEnumerator Fall(float time)
	{
		if(State == BossState.Dead) yield break;
		
		LastState = State;
		State = BossState.Falling;
		currentNearAttacks = 0;
		currentBurstAttacks = 0;
		StartCoroutine(CheckDamageOnFall());
		
		if(enemyType == 1 || enemyType == 3) // big boss, tio tomates
		{
			animation.CrossFade("fall");
			yield return new WaitForSeconds(animation["fall"].length);
		}
		
		animation.CrossFade("onGround");
		yield return new WaitForSeconds(time);
		
		// If CheckDamageOnFall already started GetUp, State has moved on and this is skipped.
		if(State == BossState.Falling)
			StartCoroutine(GetUp());
		
	}
	
	public virtual IEnumerator CheckDamageOnFall()
	{
		while(State == BossState.Falling)
		{
			// Strictly above the limit: 55 * 0.33 = 18.15.
			if(damageOnGround > hpMax*maxDamagePercentageOnFall)
			{
				StartCoroutine(GetUp());
				break;
			}
			yield return null;
		}
	}
	
	public virtual IEnumerator CheckDamageOnLaugh()
	{
		while(State == BossState.Laugh)
		{
			// Same early exit as the fall check, but it goes straight back to Search instead of
			// GetUp. damageOnGround is cleared here, as GetUp clears it, so the next laugh starts
			// from zero.
			if(damageOnGround > hpMax*maxDamagePercentageOnFall)
			{
				damageOnGround = 0;
				StartCoroutine(Search());
				break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Clears the ground damage, plays getUp at half speed and searches once the clip reaches its
	/// end.
	/// </summary>
	public virtual IEnumerator GetUp()
	{
		if(State == BossState.Dead) yield break;
		
		LastState = State;
		State = BossState.Recovering;
		damageOnGround = 0;
		animation["getUp"].speed = 0.5f;
		animation.CrossFade("getUp");
		
		while(animation["getUp"].normalizedTime < 1)
			yield return typeof(WaitForFixedUpdate);
		
		StartCoroutine(Search());
	}
	
	/// <summary>
	/// Stops the agent and faces the player. When the burst count is reached it plays the fan and
	/// falls for half of fallTime; otherwise it shoots according to enemyType.
	/// </summary>
	public virtual IEnumerator AttackFar() // a distancia
	{
		if(State == BossState.Dead) yield break;
		
		bool attackSend = false;
		
		LastState = State;
		State = BossState.AttackingFar;
		PhysicsOff();
		agent.Stop();
		agent.ResetPath();
		
		while(State == BossState.AttackingFar)
		{
			directionToTarget = CalculateVectorToTargetHorizontalPlane(eyes, playerPosition);
			distanceToTarget = directionToTarget.magnitude;
			StartCoroutine(ApplyDynamicRotation());
			
			if(currentBurstAttacks == maxBurstBeforeFall)
			{
		
				if(!animation.IsPlaying("attackFan"))
				{
					animation["attackFan"].speed = 0.35f;
					attackSend = false;
					animation.CrossFade("attackFan");
				}
				
				while(animation["attackFan"].normalizedTime < specialAttackEnd)
				{
					Vector3 vectorToPlayer = CalculateVectorToTargetHorizontalPlane(physicsDummy, playerPosition);
					float distanceToPlayer = vectorToPlayer.magnitude;
					if(animation["attackFan"].normalizedTime > specialAttackStart && distanceToPlayer < specialAttackRange)
						player.GetComponent<PlayerStats>().Damage(str/3, transform.position);
					
					yield return new WaitForSeconds(animation["attackFan"].length/6);
				}
				
				// Threshold here is 0.95, below the near version's 0.99.
				if(animation["attackFan"].normalizedTime >= 0.95f)
				{
					animation.CrossFade("idleWalk", 0.2f);
					StartCoroutine(Fall(fallTime/2));
					break;
				}
			}
			else
			{
				Projectile projectileScript = null;

				if(enemyType == 1 || enemyType == 3) // big boss & tio tomates
				{
					if(!animation.IsPlaying("attackShoot"))
					{
						animation["attackShoot"].speed = Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("attackShoot");
					}
					
					// One projectile per clip play, at 56.6 percent of the clip.
					if(animation["attackShoot"].normalizedTime > 0.566f && !attackSend) 
					{
						attackSend = true;
						currentShootsBurst++;
						distanceWeaponProjectileInstance = (GameObject)Instantiate(distanceWeaponProjectile, 
					                                                           projectilePoint.position, 
					                                                           projectilePoint.rotation);

						projectileScript = (Projectile)distanceWeaponProjectileInstance.GetComponent("Projectile");
						
						projectileScript.damage = distanceWeaponDamage;
						projectileScript.lifeSpan = rangeOfSight/projectileScript.speed;
						
						projectileScript.FireEnemy(playerPosition.position + Random.insideUnitSphere*shootError);
					}
					
					if(animation["attackShoot"].normalizedTime >= 0.95f)
						animation.CrossFade("idleWalk", 0.2f);
		
					// Cooldown and Search end the loop after maxShootsBurst shots.
					if(currentShootsBurst == maxShootsBurst)
					{
						StartCoroutine(CoolStart());
						StartCoroutine(Search());
					}
						
					
				}
				
				// Two volleys per clip, at 82 and 95 percent, each adding one shot. With
				// maxShootsBurst 3 the first clip reaches 2 and the third shot starts the
				// cooldown.
				if(enemyType == 2) // rafaguero
				{
				
					if(!animation.IsPlaying("attackShoot"))
					{
						animation["attackShoot"].speed = Random.Range(attackLowSpeed, attackHighSpeed);
						attackSend = false;
						animation.CrossFade("attackShoot");
					}
					
					float xRot = 0;
					
					if(animation["attackShoot"].normalizedTime > 0.82f && !attackSend)
					{
						attackSend = true;
						currentShootsBurst++;
						
						// declaro primero y disparo luego: primera pistola arriba
						
						xRot = 0;
						// Muzzle 0 aims at the player. The other muzzles copy the pitch of that
						// first projectile after it was fired, then shoot one unit ahead of
						// themselves, so every gun shares its elevation.
						for(int i = 0; i < projectilePoints.Length; i++)
						{
							if(i == 0)
							{
								distanceWeaponProjectileInstance = (GameObject)Instantiate(distanceWeaponProjectile, 
							                                                           projectilePoints[i].transform.position, 
							                                                           projectilePoints[i].transform.rotation);
								
								projectileScript = (Projectile)distanceWeaponProjectileInstance.GetComponent("Projectile");
								
								projectileScript.damage = distanceWeaponDamage;
								projectileScript.lifeSpan = rangeOfSight/projectileScript.speed;
								
								projectileScript.FireEnemy(playerPosition.position + Random.insideUnitSphere*shootError);
								
								xRot = distanceWeaponProjectileInstance.transform.localRotation.eulerAngles.x;
							}
							else
							{
								distanceWeaponProjectileInstance = (GameObject)Instantiate(distanceWeaponProjectile, 
							                                                           projectilePoints[i].transform.position, 
							                                                           projectilePoints[i].transform.rotation);
																					   
								projectileScript = (Projectile)distanceWeaponProjectileInstance.GetComponent("Projectile");
								
								projectileScript.damage = distanceWeaponDamage;
								projectileScript.lifeSpan = rangeOfSight/projectileScript.speed;
								
								Quaternion temporalRotation = projectilePoints[i].transform.localRotation;
								Vector3 rotationVector = temporalRotation.eulerAngles;
								rotationVector.x = xRot; // esto arregla posibles tirones de la rotación y respeta la interpolación previa hecha con la animación
								temporalRotation.eulerAngles = rotationVector;
								projectilePoints[i].transform.localRotation = temporalRotation;
								
								// Target is one unit along the muzzle's forward plus spread.
								projectileScript.FireEnemy(projectilePoints[i].transform.position + projectilePoints[i].transform.forward + Random.insideUnitSphere*shootError);
							}
						}
						
						// Pause after each volley before the next frame of the loop.
						yield return new WaitForSeconds(0.5f);
					}
					
					if(animation["attackShoot"].normalizedTime >= 0.95f)
					{
						// disparo segunda pistola
						for(int i = 0; i < projectilePoints.Length; i++)
						{
							if(i == 0)
							{
								distanceWeaponProjectileInstance = (GameObject)Instantiate(distanceWeaponProjectile, 
							                                                           projectilePoints[i].transform.position, 
							                                                           projectilePoints[i].transform.rotation);
								
								projectileScript = (Projectile)distanceWeaponProjectileInstance.GetComponent("Projectile");
								
								projectileScript.damage = distanceWeaponDamage;
								projectileScript.lifeSpan = rangeOfSight/projectileScript.speed;
								
								projectileScript.FireEnemy(playerPosition.position + Random.insideUnitSphere*shootError);
								
								
								xRot = distanceWeaponProjectileInstance.transform.localRotation.eulerAngles.x;
							}
							else
							{
								distanceWeaponProjectileInstance = (GameObject)Instantiate(distanceWeaponProjectile, 
							                                                           projectilePoints[i].transform.position, 
							                                                           projectilePoints[i].transform.rotation);
																					   
								projectileScript = (Projectile)distanceWeaponProjectileInstance.GetComponent("Projectile");
								
								projectileScript.damage = distanceWeaponDamage;
								projectileScript.lifeSpan = rangeOfSight/projectileScript.speed;
								
								Quaternion temporalRotation = projectilePoints[i].transform.localRotation;
								Vector3 rotationVector = temporalRotation.eulerAngles;
								rotationVector.x = xRot; // esto arregla posibles tirones de la rotación y respeta la interpolación previa hecha con la animación
								temporalRotation.eulerAngles = rotationVector;
								projectilePoints[i].transform.localRotation = temporalRotation;
								
								projectileScript.FireEnemy(projectilePoints[i].transform.position + projectilePoints[i].transform.forward + Random.insideUnitSphere*shootError);
							}
						}
						
						currentShootsBurst++;
						yield return new WaitForSeconds(0.5f);
					}
					
					if(currentShootsBurst == maxShootsBurst)
					{
						StartCoroutine(CoolStart());
						StartCoroutine(Search());
					}
						
				}
			}
			
			yield return null;
		}
	}
	
	// Método de persona viva común: cooldown de ataque a distancia
	
	public virtual IEnumerator CoolStart()
	{
		currentShootsBurst = 0;
		currentBurstAttacks++;
		shootReady = false;
		yield return new WaitForSeconds(shootCoolTime);
		shootReady = true;
	}
	
	// Métodos organizativos

	public virtual bool CheckPointToPointVisibility(Vector3 start, Vector3 end)
	{
		RaycastHit hit = new RaycastHit();
		
		if(Physics.Linecast(start, end, out hit)) 
		{
			if(hit.collider.tag == "Player" || hit.collider.tag == "Enemy" || hit.collider.tag == "Item" || hit.collider.tag == "Weapon" || hit.collider.tag == "WeaponStrange") 
			{
				Debug.DrawLine(start, end, Color.green, 0.1f, false);
				return true;
			}
		}
		
		Debug.DrawLine(start, end, Color.red, 0.1f, false);
		
		return false;
	}

	/// <summary>
	/// Setting Dead ends the loops of the other coroutines. The layer, shader and smoke change
	/// once, then alpha fades each frame until it is almost zero.
	/// </summary>
	public virtual IEnumerator Dead() // rutina de muerte
	{
		float aVel = new float();
		
		LastState = State;
		State = BossState.Dead;
		gameObject.layer = LayerMask.NameToLayer("EnemyDead");
		
		if(enemyType == 1 || enemyType == 3) // big boss & tio tomates
			animation.CrossFade("fall");
		
		if(enemyType != 4) agent.enabled = false;
		
		// The material is given the alpha shader named here before its alpha is faded.
		geometry.renderer.materials[0].shader = Shader.Find("Custom V2/Simple Unlit+Alpha Cut&Blend");
		
		if(accessories.Length != 0)
			for(int i = 0; i < accessories.Length; i++)
				accessories[i].renderer.material.shader = Shader.Find("Custom V2/Simple Unlit+Alpha Cut&Blend");
			
		for(int i = 0; i < smokePoints.Length; i++)
			Destroy(smokePoints[i].gameObject);
		
		while(State == BossState.Dead)
		{
			// aVel keeps the SmoothDamp velocity between frames.
			float alpha = Mathf.SmoothDamp(geometry.renderer.materials[0].color.a, 0, ref aVel, deadFadeTime);
			Color color = geometry.renderer.materials[0].color;
			color.a = alpha;
			geometry.renderer.materials[0].color = color;
			
			if(accessories.Length != 0)
				for(int i = 0; i < accessories.Length; i++)
				{
					Color accessoryColor = accessories[i].renderer.material.color;
					accessoryColor.a = geometry.renderer.materials[0].color.a;
					accessories[i].renderer.material.color = accessoryColor;
				}
			
			// Alpha only nears zero, so 0.01 ends the fade.
			if(geometry.renderer.materials[0].color.a <= 0.01f)
			{
				// Started on StageManager so the cinematic survives destroying this object, which
				// would stop its own coroutines.
				StageManager.Instance.StartCoroutine(StageManager.Instance.StartBossEndCinematic());
				Destroy(this.gameObject);
				yield break;
			}
				
			
			yield return null;
		}
		
	}

	/// <summary>
	/// Draws the centre ray and both cone edges each frame. The sign of angle flips on every pass,
	/// so the two edges swap order between frames but both are drawn every frame.
	/// </summary>
	public virtual IEnumerator VisualizateRange(float range, float angle, Color color)
	{
		angle *= 0.5f;
		
		while(State == BossState.Searching || State == BossState.Pursuing || State == BossState.Patrolling || State == BossState.Confusing || State == BossState.StrangeObjectDetected)
		{
			Debug.DrawRay(eyes.position, transform.forward*range, color);
		
			for(int i = 0; i < 2; i++)
			{
				if(i == 1) angle = -angle;
				
				Quaternion quat = Quaternion.AngleAxis(angle, Vector3.up) ;
				Vector3 vect = transform.rotation*Vector3.forward ;
				vect = quat*vect ;
				
				Debug.DrawRay(eyes.position, vect*range, color) ;
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Watches for the player while searching or pursuing. During pursuit it also keeps
	/// distanceToTarget fresh for Pursue. Attack states are not in the loop, so Search starts a new
	/// check afterward.
	/// </summary>
	public virtual IEnumerator CheckRange()
	{
		checkingRange = true;
					
		searchStartTime = Time.time;
		
		while(State == BossState.Searching || State == BossState.Pursuing || State == BossState.Patrolling || (State == BossState.Confusing && !playerDead))
		{
			directionToTarget = CalculateVectorToTargetHorizontalPlane(eyes, playerPosition);
			distanceToTarget = directionToTarget.magnitude;
			
			if (distanceToTarget < rangeOfSight)
			{
				// Angle is measured flat: with a 55 degree cone, a player 30 degrees off is past
				// the 27.5 limit and is not seen.
				angleToTarget = Vector3.Angle(transform.forward, new Vector3(directionToTarget.x, 0, directionToTarget.z));
				
				if(angleToTarget < angleOfSight*0.5f)
				{
					Debug.DrawLine(eyes.position, playerPosition.position, Color.blue);
									
					if(State != BossState.Pursuing)
					{
						StartCoroutine(Pursue());
					}
				}
			}
			
			yield return typeof(WaitForFixedUpdate);
		}
		
		checkingRange = false;
	}

	public virtual void PlayerDead()
	{
	}

	/// <summary>
	/// Full 3D vector from a to b.
	/// </summary>
	public virtual Vector3 CalculateVectorToTarget(Transform a, Transform b)
	{
		Vector3 vectorToTarget = new Vector3(); // vector que va desde la posición actual del enemigo hacia la fuente de estímulo
		vectorToTarget = b.position - a.position; // distancia (vector) al objetivo
		
		return vectorToTarget;
	}
	
	public virtual  Vector3 CalculateVectorToTarget(Transform a, Vector3 b)
	{
		Vector3 vectorToTarget = new Vector3(); // vector que va desde la posición actual del enemigo hacia la fuente de estímulo
		vectorToTarget = b - a.position; // distancia (vector) al objetivo
		
		return vectorToTarget;
	}

	/// <summary>
	/// Y is zeroed, so magnitude is the flat distance and height is ignored.
	/// </summary>
	public virtual Vector3 CalculateVectorToTargetHorizontalPlane(Transform a, Transform b)
	{
		Vector3 vectorToTarget = new Vector3(); // vector que va desde la posición actual del enemigo hacia la fuente de estímulo
		vectorToTarget = new Vector3(b.position.x, 0, b.position.z) - new Vector3(a.position.x, 0, a.position.z); // distancia (vector) al objetivo
		
		return vectorToTarget;
		
	}

	/// <summary>
	/// Turns a fraction of deltaTime * rotationSpeedDynamic per frame toward the live
	/// directionToTarget; at 60 fps that is about 0.083 of the remaining angle. It stops when
	/// facing the target or outside pursuit and attacks.
	/// </summary>
	public virtual IEnumerator ApplyDynamicRotation()
	{
		if(rotating || transform.rotation == Quaternion.LookRotation(new Vector3(directionToTarget.x, 0, directionToTarget.z))) yield break;
		
		Quaternion rotation = new Quaternion();
		rotating = true;
		
		while(rotating && (State == BossState.Pursuing || State == BossState.AttackingNear || State == BossState.AttackingFar))
		{
			rotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0, directionToTarget.z));
			transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeedDynamic);
			
			if(transform.rotation == Quaternion.LookRotation(new Vector3(directionToTarget.x, 0, directionToTarget.z)))
					break;
			
			yield return null;
		}
		rotating = false;
	}

	public virtual IEnumerator ApplyStaticRotation()
	{
		// Physics owns the body during CheckSpeed.
		if(checkingSpeed) yield break;
		
		// Clearing rotating and waiting a frame lets a rotation already running exit its loop
		// first.
		if(rotating)
		{
			rotating = false;
			yield return null;
		}
		
		Quaternion sRotation = new Quaternion();
		float yvel = 0;
		// Overwrites the shared directionToTarget with a 3D vector; only its flat part is used.
		directionToTarget = CalculateVectorToTarget(eyes, playerPosition);
		sRotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0, directionToTarget.z));
		rotating = true;
		
		// Turns yaw only, with a 0.05 s smooth time, until within the 0.1 degree tolerance of
		// Approximately.
		while(rotating == true && (State == BossState.Damaging || State == BossState.Idle || State == BossState.CollisionDetected) && !Approximately(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y))
		{	
			float yrot = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, 0.05f);
			Quaternion newQ = transform.rotation; 
			Vector3 v3 = newQ.eulerAngles;
			v3.y = yrot;
			newQ.eulerAngles = v3;
			transform.rotation = newQ;
			
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Same as the overload above, but it turns toward a world position.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotation(Vector3 position)
	{
		if(checkingSpeed) yield break;
		
		if(rotating)
		{
			rotating = false;
			yield return null;
		}
		
		Quaternion sRotation = new Quaternion();
		float yvel = 0;
		directionToTarget = CalculateVectorToTarget(eyes, position);
		sRotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0, directionToTarget.z));
		rotating = true;
		
		while(rotating == true && (State == BossState.Damaging || State == BossState.Idle || State == BossState.CollisionDetected) && !Approximately(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y))
		{	
			float yrot = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, 0.05f);
			Quaternion newQ = transform.rotation; 
			Vector3 v3 = newQ.eulerAngles;
			v3.y = yrot;
			newQ.eulerAngles = v3;
			transform.rotation = newQ;
			
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Same turn toward a transform, only while StrangeObjectDetected.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotationToObject(Transform target)
	{
		if(checkingSpeed) yield break;
		
		if(rotating)
		{
			rotating = false;
			yield return null;
		}
		
		Quaternion sRotation = new Quaternion();
		float yvel = 0;
		directionToTarget = CalculateVectorToTarget(eyes, target);
		sRotation = Quaternion.LookRotation(new Vector3(directionToTarget.x, 0, directionToTarget.z));
		rotating = true;
		
		while(rotating == true && (State == BossState.StrangeObjectDetected || State == BossState.StrangeObjectDetected) && !Approximately(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y))
		{	
			float yrot = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, 0.05f);
			Quaternion newQ = transform.rotation; 
			Vector3 v3 = newQ.eulerAngles;
			v3.y = yrot;
			newQ.eulerAngles = v3;
			transform.rotation = newQ;
			
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Turns by angle degrees relative to the rounded current yaw, wrapped into 0 to 360. For
	/// example 350.4 + 30 gives 380 and then 20, and 10 - 50 gives 320.
	/// </summary>
	public virtual IEnumerator ApplyStaticRotation(float angle, float time)
	{		
		if(checkingSpeed || rotating) yield break;
		
		float yvel = 0;
		
		agent.Stop();
		agent.ResetPath();
		
		angle =  Mathf.Round(transform.rotation.eulerAngles.y) + angle;
		if(angle > 360) angle -= 360;
		if(angle < 0) angle += 360;
		if(angle == 360) angle = 0;
		
		rotating = true;
		
		while(rotating == true && (State == BossState.Confusing || State == BossState.Patrolling) && !Approximately(transform.rotation.eulerAngles.y, angle))
		{	
			float yrot = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, angle, ref yvel, time);
			Quaternion newQ = transform.rotation; 
			Vector3 v3 = newQ.eulerAngles;
			v3.y = yrot;
			newQ.eulerAngles = v3;
			transform.rotation = newQ;
			
			yield return null;
		}
		rotating = false;
	}
	
	/// <summary>
	/// Faces the agent's horizontal velocity. When that velocity is zero it keeps the last target
	/// rotation.
	/// </summary>
	public virtual IEnumerator VelocityRotate()
	{
		Quaternion sRotation = new Quaternion();
		float yvel = 0;
		
		while((State == BossState.Patrolling || State == BossState.Confusing || State == BossState.MovingToObjectLove) && agent.hasPath)
		{
			if(new Vector3(agent.velocity.x, 0, agent.velocity.z) != Vector3.zero)
				sRotation = Quaternion.LookRotation(new Vector3(agent.velocity.x, 0, agent.velocity.z));
			
			float yrot = Mathf.SmoothDampAngle(transform.rotation.eulerAngles.y, sRotation.eulerAngles.y, ref yvel, 0.1f);
			Quaternion newQ = transform.rotation; 
			Vector3 v3 = newQ.eulerAngles;
			v3.y = yrot;
			newQ.eulerAngles = v3;
			transform.rotation = newQ;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Patrol walk. Every timePeriod it compares progress with what speed * timePeriod should
	/// cover. At speed 1 the distance must shrink by 0.5 per second, or the boss pauses, stops and
	/// clears its path, which ends the loop.
	/// </summary>
	public virtual IEnumerator MoveTo(Vector3 destination)
	{
		float lastRemainingDistance = -1;
		float timePeriod = 1;
		
		if(agent.hasPath || movingPatrol) yield break;
		
		if(!agent.enabled) 
			PhysicsOff();
		
		// Yielding the bool only waits one frame.
		yield return agent.SetDestination(destination);
		
		movingPatrol = true;
		animation.CrossFade("walk");
		StartCoroutine(VelocityRotate());
		movingPatrol = true;
		
		while(movingPatrol && agent.hasPath && State == BossState.Patrolling && agent.enabled)
		{
			if(lastRemainingDistance != -1 && (lastRemainingDistance - agent.remainingDistance) < agent.speed*timePeriod*0.5f)
			{
				if(State == BossState.Patrolling)
					yield return new WaitForSeconds(Random.Range(0,2));
				
				if(State == BossState.Patrolling) 
					agent.Stop();
				
				if(State == BossState.Patrolling)
					agent.ResetPath();
				
				if(State == BossState.Patrolling)
					animation.CrossFade("tpose");
			}
				
			// estado de movimiento estandar y lógica de patrulla de cambio de punto de destino
			if(State == BossState.Patrolling)
			{
				lastRemainingDistance = agent.remainingDistance;
				yield return new WaitForSeconds(timePeriod);
			}
			else
				break;
		}
		movingPatrol = false;
	}


	public virtual int CalculateLayerMask(string name)
	{
		// NameToLayer gives -1 for an unknown name; C# masks the shift count, so 1 << -1 yields
		// int.MinValue.
		int layerNumber = LayerMask.NameToLayer(name);
		
		// calculo la máscara binaria de capa, es decir, la representación bitwise necesaria para Raycast y queries similares
		// ejemplo: enemyLayer es la 14, mascara: 100000000000000 (solo el 14o bit de izquierda a derecha está a 1)
		
		return 1 << layerNumber;
	}
	
	/// <summary>
	/// True when the absolute difference is below 0.1: 2.0 and 2.05 match, 2.0 and 2.25 do not.
	/// </summary>
	public virtual bool Approximately(float x, float y)
	{
		float result = 0;
		
		if(x > y)
		{
			result = x - y;
			return result < 0.1f ? true : false;
		}
		else
		{
			result = y - x;
			return result < 0.1f ? true : false;
		}
	}

	/// <summary>
	/// Each axis must be within 0.1 on its own.
	/// </summary>
	public virtual bool Approximately(Vector3 v1, Vector3 v2)
	{
		float result = 0;
		bool[] withinTolerance = new bool[3];
		
		for(int i = 0; i < 3; i++)
		{
			if(v1[i] > v2[i])
			{
				result = v1[i] - v2[i];
				if(result < 0.1f) withinTolerance[i] = true;
				else withinTolerance[i] = false;
			}
			else
			{
				result = v2[i] - v1[i];
				if(result < 0.1f) withinTolerance[i] = true;
				else withinTolerance[i] = false;
			}
		}
		
		return (withinTolerance[0] && withinTolerance[1] && withinTolerance[2]) ? true : false;
	}

	/// <summary>
	/// Hands the body to physics: the agent turns off and the dummy rigidbody becomes dynamic and
	/// awake. The physics flag makes repeated calls do nothing.
	/// </summary>
	public virtual void PhysicsOn()
	{
		if(physics == true) return;
		
		physics = true;
		agent.enabled = false;
		rigidbodyBoss.isKinematic = false;
		rigidbodyBoss.WakeUp();
	}

	/// <summary>
	/// Hands movement back to the agent and freezes the rigidbody as kinematic. Both methods use
	/// agent once past their guard.
	/// </summary>
	public virtual void PhysicsOff()
	{
		if(physics == false) return;
		
		physics = false;
		agent.enabled = true;
		rigidbodyBoss.isKinematic = true;
	}
	 
	// otros
	public virtual void Main()
	{
	}
}
