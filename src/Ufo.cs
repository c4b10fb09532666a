/*
 * Drives a flying spawner that wanders between random waypoints on a NavMeshAgent and keeps a
 * quota of enemies in play. StartUfo launches the Patrol, CheckNumberOfEnemies and Rotate
 * coroutines. When enemies falls below maxEnemies, or a special spawn is queued,
 * CheckNumberOfEnemies halts the patrol and loops MoveToSpawn then Spawn, and then restarts
 * Patrol. Spawn flies to the least crowded waypoint, lowers and grows a new enemy onto the ground
 * below, and counts it. The State field and the checkingEnemies and moving flags are shared by all
 * these coroutines and decide which of them proceed. Enemy weights are turned into a cumulative
 * table before SelectRandomItem draws from it.
 */
using UnityEngine;
using System.Collections;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System;
using Object = UnityEngine.Object;

[Serializable]
public class Ufo : MonoBehaviour {
	public bool moving;

	public bool blocked;

	/// <summary>
	/// Set when a Player-layer collider already overlaps the landing spot as the drop begins; the
	/// player is pushed away only while this and blocked are both true.
	/// </summary>
	public bool initialBlocked;

	public bool spawning;

	public GameObject areaBlockerInstance;

	public GameObject areaBlockerPrefab;

	/// <summary>
	/// Guard that makes a second CheckNumberOfEnemies return at once while one is already running
	/// its spawn loop.
	/// </summary>
	public bool checkingEnemies;

	/// <summary>
	/// Pending request for a large (state 1) spawn, consumed by the CheckNumberOfEnemies loop.
	/// </summary>
	public bool specialQueue;

	/// <summary>
	/// Sum of the raw weights, used as the upper bound of the random draw in SelectRandomItem.
	/// </summary>
	public float enemiesTotalFreq;

	/// <summary>
	/// Parallel to enemiesPrefab; after Awake or SetNewEnemiesFrecuencies it holds cumulative
	/// values, not raw weights.
	/// </summary>
	public float[] enemiesFrequencies;

	public GameObject[] enemiesPrefab;

	public int enemiesToSpawn;

	/// <summary>
	/// Incremented by Spawn each time an enemy lands; compared with maxEnemies to decide whether
	/// more are needed.
	/// </summary>
	public int enemies;

	public int maxEnemies;

	/// <summary>
	/// Index into waypoints and the three parallel per-waypoint arrays; -1 until a waypoint is
	/// first chosen.
	/// </summary>
	public int waypointToGo;

	public float[] waypointsAreaToCalculateDistribution;

	public float[] waypointsRadiusToCheck;

	public float[] waypointsSpawnRadius;

	public GameObject[] waypoints;

	public int numberOfWaypoints;

	public float idleTime;

	public float rotationSpeed;

	public NavMeshAgent agent;

	public Transform playerPosition;

	public int hits;

	public int maxHits;

	public bool staticRotation;

	[NonSerialized]
	public static Ufo Instance;

	public UfoState State;

	public UfoState LastState;

	public float verticalShiftNavMeshAgent;

	public float speed;

	public float acceleration;

	public int MovingToSpawnSpeedMultiplicator;

	public int MovingoSpawnAccelerationMultiplicator;

	public int MovingAlternativeToSpawnSpeedMultiplicator;

	public int MovingAlternativeToSpawnAccelerationMultiplicator;

	public float radiusSpawn;

	public float repulsion;

	public float spawnTime;

	/// <summary>
	/// Smoothing time passed to SmoothDamp during a drop, recomputed by CalculateSpawnTime before
	/// every Spawn.
	/// </summary>
	public float spawnTimeCalculated;

	public Transform[] smokePoints;

	public GameObject smokePrefab;

	private GameObject smokeInstance;

	private GameObject spawnInstance;

	public Ufo()
	{
		// Field defaults; values serialized on the component in the scene replace these when Unity
		// loads it.
		this.maxHits = 3;
		this.verticalShiftNavMeshAgent = 2f;
		this.idleTime = 1f;
		this.waypointToGo = -1;
		this.speed = 2f;
		this.acceleration = 4f;
		this.MovingToSpawnSpeedMultiplicator = 3;
		this.MovingoSpawnAccelerationMultiplicator = 9;
		this.MovingAlternativeToSpawnSpeedMultiplicator = 6;
		this.MovingAlternativeToSpawnAccelerationMultiplicator = 36;
		this.maxEnemies = 3;
		this.radiusSpawn = 0.4f;
		this.repulsion = 0.75f;
		this.spawnTime = 1f;
	}

	public virtual void Awake()
	{
		Ufo.Instance = this;
		this.agent = (NavMeshAgent)this.gameObject.GetComponent(typeof(NavMeshAgent));
		// The player is located by the name Unity gives an instantiated copy of the selected
		// player prefab.
		this.playerPosition = GameObject.Find(GameManager.Instance.selectedPlayer.name + "(Clone)").transform;
		// Converts the inspector weights in place into a cumulative table and keeps their total.
		this.enemiesTotalFreq = this.SortFrequencies(this.enemiesFrequencies);
		this.enemiesToSpawn = this.maxEnemies - this.enemies;
		this.spawnTimeCalculated = this.spawnTime;
		if (!this.staticRotation)
		{
			// Stops the agent from turning the UFO, so that the Rotate coroutine can spin it
			// freely.
			this.agent.updateRotation = false;
		}
	}

	/// <summary>
	/// Starts patrolling at once, then after half a second starts the enemy-count check and the
	/// spin.
	/// </summary>
	public virtual IEnumerator StartUfo()
	{
		this.StartCoroutine(this.Patrol());
		yield return new WaitForSeconds(0.5f);
		this.StartCoroutine(this.CheckNumberOfEnemies());
		this.StartCoroutine(this.Rotate());
	}

	/// <summary>
	/// Spins about the up axis at rotationSpeed degrees per second, one step per frame; it ends
	/// once staticRotation is true.
	/// </summary>
	public virtual IEnumerator Rotate()
	{
		while (!this.staticRotation)
		{
			this.transform.Rotate(Vector3.up * Time.deltaTime * this.rotationSpeed);
			yield return null;
		}
	}

	/// <summary>
	/// The new values must be raw weights, because SortFrequencies accumulates them again.
	/// </summary>
	public virtual void SetNewEnemiesFrecuencies(UnityScript.Lang.Array newEnemiesFrecuencies)
	{
		this.enemiesFrequencies = (float[])newEnemiesFrecuencies.ToBuiltin(typeof(float));
		this.enemiesTotalFreq = this.SortFrequencies(this.enemiesFrequencies);
	}

	/// <summary>
	/// Example: weights [2,1,1] become [2,3,4] in place and the method returns 4, so each slot's
	/// share of the range equals its weight.
	/// </summary>
	public virtual float SortFrequencies(float[] frequencies)
	{
		float total = default(float);
		for (int i = 0; i < frequencies.Length; i++)
		{
			total += frequencies[i];
		}
		float accum = 0f;
		for (int i = 0; i < frequencies.Length; i++)
		{
			frequencies[i] = frequencies[i] + accum;
			accum = frequencies[i];
		}
		return total;
	}

	/// <summary>
	/// Draws a float in [0, total] and returns the first index whose cumulative value is at least
	/// the draw. With [2,3,4] a draw of 2.5 gives index 1. An empty array gives -1.
	/// </summary>
	public virtual int SelectRandomItem(float[] frequencies, float totalFrecuencies)
	{
		float rand = UnityEngine.Random.Range(0f, totalFrecuencies);
		int item = -1;
		for (int i = 0; i < frequencies.Length; i++)
		{
			if (!(rand > frequencies[i]))
			{
				item = i;
				break;
			}
		}
		return item;
	}

	/// <summary>
	/// Records the hit count and makes sure each of the first number smoke points carries one smoke
	/// instance; the child-name check keeps repeat calls from stacking copies. number must not
	/// exceed smokePoints.Length.
	/// </summary>
	public virtual void SetHits(int number)
	{
		this.hits = number;
		for (int i = 0; i < number; i++)
		{
			if (this.smokePoints[i].FindChild("smokeBoss(Clone)") == null)
			{
				this.smokeInstance = (GameObject)UnityEngine.Object.Instantiate(this.smokePrefab, this.smokePoints[i].position, this.smokePoints[i].rotation);
				this.smokeInstance.transform.parent = this.smokePoints[i];
			}
		}
	}

	public virtual void Hit()
	{
		this.hits++;
		// Uses ==, so the cinematic starts only on the hit that reaches maxHits exactly, and only
		// while the player is not dead.
		if (this.hits == this.maxHits && MIRODEX_Animator.Instance.State != CharacterState.Dead)
		{
			StageManager.Instance.StartCoroutine(StageManager.Instance.StartBossCinematic());
		}
		// Every hit also requests a large spawn, either at once or queued.
		this.StartCoroutine(this.SpawnSpecial());
	}

	public virtual IEnumerator Idle()
	{
		if (this.State == UfoState.Dead)
		{
			yield break;
		}
		float idleStartTime = Time.time;
		this.State = UfoState.Idle;
		while (this.State == UfoState.Idle)
		{
			// Once idleTime has passed, a check is started on every frame. CheckNumberOfEnemies
			// acts only while State is Patrolling.
			if (Time.time > idleStartTime + this.idleTime && this.State != UfoState.Spawning)
			{
				this.StartCoroutine(this.CheckNumberOfEnemies());
			}
			yield return null;
		}
	}

	public virtual IEnumerator Spawn(GameObject prefabToSpawn, int state)
	{
		RaycastHit hit = default(RaycastHit);
		float downSpeed = default(float);
		float scaleSpeed = default(float);
		// Runs before the Spawning guard, so a call that returns early still updates the drop
		// time.
		this.CalculateSpawnTime();
		if (this.State == UfoState.Spawning)
		{
			yield break;
		}
		this.State = UfoState.Spawning;
		// Looks up to 10 units straight down from the UFO for a landing spot.
		if (Physics.Raycast(this.transform.position, -this.transform.up, out hit, 10f))
		{
			if (hit.collider.tag == "Enemy" || hit.collider.tag == "Scenario" || hit.collider.tag == "Item" || hit.collider.tag == "Weapon" || hit.collider.tag == "WeaponStrange")
			{
				// A second ray limited to the Scenario layer finds the ground point itself,
				// ignoring enemies and items in the way.
				if (Physics.Raycast(this.transform.position, -this.transform.up, out hit, 10f, CalculateLayerMask("Scenario")))
				{
					// A temporary blocker of radius radiusSpawn marks the landing spot and is
					// destroyed when the enemy lands.
					this.areaBlockerInstance = (GameObject)UnityEngine.Object.Instantiate(this.areaBlockerPrefab, hit.point, Quaternion.identity);
					((CapsuleCollider)this.areaBlockerInstance.GetComponent(typeof(CapsuleCollider))).radius = this.radiusSpawn;
					// The enemy appears half a unit below the UFO at a tenth of its size, facing
					// -Z.
					this.spawnInstance = (GameObject)UnityEngine.Object.Instantiate(prefabToSpawn, this.transform.position - this.transform.up * 0.5f, Quaternion.LookRotation(new Vector3(0, 0, -1)));
					this.spawnInstance.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
					float spawnShiftY = ((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).spawnShiftY;
					// Only Player-layer colliders within 1.1 times the spawn radius are counted.
					// The array is refreshed only inside the push branch, so a player who walks in
					// after the drop starts is not pushed.
					Collider[] colliders = Physics.OverlapSphere(hit.point, this.radiusSpawn * 1.1f, CalculateLayerMask("Player"));
					if (colliders.Length > 0)
					{
						this.initialBlocked = true;
					}
					this.spawning = true;
					while (this.spawning)
					{
						if (colliders.Length == 0)
						{
							this.blocked = false;
						}
						else
						{
							this.blocked = true;
						}
						if (this.initialBlocked && this.blocked)
						{
							colliders = Physics.OverlapSphere(hit.point, this.radiusSpawn * 1.1f, CalculateLayerMask("Player"));
							foreach (Collider col in colliders)
							{
								// Horizontal unit vector from the landing point toward the player,
								// scaled to repulsion units per second; it is applied once per
								// overlapping collider.
								Vector3 moveVector = this.playerPosition.position - hit.point;
								moveVector.y = 0;
								moveVector = Vector3.Normalize(moveVector);
								moveVector *= this.repulsion;
								if (MIRODEX_Animator.Instance.State != CharacterState.Falling)
								{
									MIRODEX_Controller.CharacterController.Move(moveVector * Time.deltaTime);
								}
							}
						}
						// State 0 lands a normal enemy at spawnShiftY with scale 1. Any other
						// value lands a large one at 2.5 times that height with scale 2.5.
						switch (state)
						{
						case 0:
						{
							float newPosY = Mathf.SmoothDamp(spawnInstance.transform.position.y, hit.point.y + spawnShiftY, ref downSpeed, this.spawnTimeCalculated);
							Vector3 spawnPosition = this.spawnInstance.transform.position;
							spawnPosition.y = newPosY;
							this.spawnInstance.transform.position = spawnPosition;
							float newScale = Mathf.SmoothDamp(spawnInstance.transform.localScale.x, 1f, ref scaleSpeed, this.spawnTimeCalculated);
							Vector3 spawnScale = this.spawnInstance.transform.localScale;
							spawnScale.x = newScale;
							this.spawnInstance.transform.localScale = spawnScale;
							break;
						}
						default:
						{
							float newPosY = Mathf.SmoothDamp(spawnInstance.transform.position.y, hit.point.y + spawnShiftY * 2.5f, ref downSpeed, this.spawnTimeCalculated);
							Vector3 spawnPosition = this.spawnInstance.transform.position;
							spawnPosition.y = newPosY;
							this.spawnInstance.transform.position = spawnPosition;
							float newScale = Mathf.SmoothDamp(spawnInstance.transform.localScale.x, 2.5f, ref scaleSpeed, this.spawnTimeCalculated);
							Vector3 spawnScale = this.spawnInstance.transform.localScale;
							spawnScale.x = newScale;
							this.spawnInstance.transform.localScale = spawnScale;
							break;
						}
						}
						// Only x is smoothed; copying it to y and z keeps the scale uniform.
						float scaleForY = this.spawnInstance.transform.localScale.x;
						Vector3 scaleWithY = this.spawnInstance.transform.localScale;
						scaleWithY.y = scaleForY;
						this.spawnInstance.transform.localScale = scaleWithY;
						float scaleForZ = this.spawnInstance.transform.localScale.x;
						Vector3 scaleWithZ = this.spawnInstance.transform.localScale;
						scaleWithZ.z = scaleForZ;
						this.spawnInstance.transform.localScale = scaleWithZ;
						// The landing height is the one the drop heads for: 2.5 times spawnShiftY for a special enemy.
						if (Approximately(spawnInstance.transform.position.y, hit.point.y + spawnShiftY * (state == 0 ? 1f : 2.5f)))
						{
							// Snapping the position and scale afterwards removes the gap of up to
							// 0.01 that Approximately leaves.
							UnityEngine.Object.Destroy(this.areaBlockerInstance);
							this.initialBlocked = false;
							this.blocked = false;
							if (state == 0)
							{
								Vector3 landedPosition = this.spawnInstance.transform.position;
								landedPosition.y = hit.point.y + spawnShiftY;
								this.spawnInstance.transform.position = landedPosition;
								this.spawnInstance.transform.localScale = new Vector3(1, 1, 1);
								((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).StartCoroutine(((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).SpawnConfigurationOff(0));
								if (GameManager.Instance.survivalMode)
								{
									((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).maxSleepTime = 0.1f;
									((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).patrolToPlayerProb = 0.8f;
									((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).patrolMoveable = true;
								}
							}
							else
							{
								Vector3 landedPosition = this.spawnInstance.transform.position;
								landedPosition.y = hit.point.y + spawnShiftY * 2.5f;
								this.spawnInstance.transform.position = landedPosition;
								this.spawnInstance.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
								((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).StartCoroutine(((EnemyIA)spawnInstance.GetComponent(typeof(EnemyIA))).SpawnConfigurationOff(1));
							}
							this.spawnInstance = null;
							this.enemies = this.enemies + 1;
							this.enemiesToSpawn = this.maxEnemies - this.enemies;
							this.spawning = false;
							// Setting Patrolling lets the next CheckNumberOfEnemies proceed, and
							// lets Spawn start again when called.
							this.State = UfoState.Patrolling;
						}
						yield return null;
					}
					yield break;
				}
			}
		}
		// This point is reached when nothing is below the UFO, when the ray hit something without
		// one of the listed tags, or when no Scenario ground lies below it. The UFO flies fast to
		// the least crowded waypoint and tries again.
		this.State = UfoState.MovingAlternativeToSpawn;
		this.agent.speed = this.speed * this.MovingAlternativeToSpawnSpeedMultiplicator;
		this.agent.acceleration = this.acceleration * this.MovingAlternativeToSpawnAccelerationMultiplicator;
		this.waypointToGo = this.SelectWaypointLessPopulated();
		// MoveTo ends only when the agent has no path, which is a stricter arrival test than
		// MoveToInertia's.
		yield return this.StartCoroutine(this.MoveTo(this.PositionPlusRandom2D(this.waypoints[this.waypointToGo].transform.position, this.waypointsSpawnRadius[this.waypointToGo]), 2));
		this.agent.speed = this.speed;
		this.agent.acceleration = this.acceleration;
		// Retries from the new spot. Because State is no longer Spawning, the guard passes, and
		// the retries repeat until Scenario ground is found.
		yield return this.StartCoroutine(this.Spawn(prefabToSpawn, state));
	}

	public virtual IEnumerator Patrol()
	{
		this.State = UfoState.Patrolling;
		while (this.State == UfoState.Patrolling)
		{
			// numberOfWaypoints sets the draw range and must not exceed waypoints.Length.
			this.waypointToGo = UnityEngine.Random.Range(0, this.numberOfWaypoints);
			// State is checked only between legs, so a change made during a leg ends the patrol
			// when that leg finishes.
			yield return this.StartCoroutine(this.MoveToInertia(this.PositionPlusRandom2D(this.waypoints[this.waypointToGo].transform.position, this.waypointsSpawnRadius[this.waypointToGo]), 2));
		}
	}

	public virtual IEnumerator MoveToSpawn(GameObject prefab, int state)
	{
		this.State = UfoState.MovingToSpawn;
		this.agent.speed = this.speed * this.MovingToSpawnSpeedMultiplicator;
		this.agent.acceleration = this.acceleration * this.MovingoSpawnAccelerationMultiplicator;
		// A large spawn never uses the prefab named enemy10; it redraws once per frame until it
		// gets another.
		while (prefab.name == "enemy10" && state == 1)
		{
			prefab = this.enemiesPrefab[this.SelectRandomItem(this.enemiesFrequencies, this.enemiesTotalFreq)];
			yield return null;
		}
		this.waypointToGo = this.SelectWaypointLessPopulated();
		yield return this.StartCoroutine(this.MoveToInertia(this.PositionPlusRandom2D(this.waypoints[this.waypointToGo].transform.position, this.waypointsSpawnRadius[this.waypointToGo]), 2));
		yield return this.StartCoroutine(this.Spawn(prefab, state));
		// Restores the normal agent speed only after Spawn, including any retries, has finished.
		this.agent.speed = this.speed;
		this.agent.acceleration = this.acceleration;
	}

	public virtual IEnumerator MoveTo(Vector3 position, float verticalShift)
	{
		// Yielding the bool returned by SetDestination just waits one frame.
		yield return this.agent.SetDestination(position + Vector3.up * verticalShift);
		this.moving = true;
		while (this.moving)
		{
			if (!this.agent.hasPath)
			{
				this.moving = false;
			}
			yield return default(bool);
		}
	}

	/// <summary>
	/// moving is one shared flag, so this loop, and any MoveTo loop running at the same time, ends
	/// whenever any of them clears it.
	/// </summary>
	public virtual IEnumerator MoveToInertia(Vector3 position, float verticalShift)
	{
		this.moving = true;
		yield return this.agent.SetDestination(position + Vector3.up * verticalShift);
		while (this.moving)
		{
			// Counts as arrived when under 0.5 units remain, so the next leg starts while the
			// agent is still gliding.
			if (!(this.agent.remainingDistance >= 0.5f))
			{
				this.moving = false;
			}
			yield return default(bool);
		}
	}

	/// <summary>
	/// Returns a point within range of position on the XZ plane. Its y is always 0, and callers add
	/// a vertical shift of 2. Example: (5,3,5) with range 1 gives x and z within 1 of 5 and y 0.
	/// </summary>
	public virtual Vector3 PositionPlusRandom2D(Vector3 position, float range)
	{
		Vector2 rand = default(Vector2);
		Vector3 pos = default(Vector3);
		rand = UnityEngine.Random.insideUnitCircle * range;
		pos.x = position.x + rand.x;
		pos.z = position.z + rand.y;
		return pos;
	}

	public virtual IEnumerator CheckNumberOfEnemies()
	{
		this.enemiesToSpawn = this.maxEnemies - this.enemies;
		if (this.checkingEnemies)
		{
			yield break;
		}
		if (this.State == UfoState.Patrolling)
		{
			this.checkingEnemies = true;
			// Halts the agent and clears its path so the UFO stops before choosing a spawn
			// waypoint.
			this.agent.Stop();
			this.agent.ResetPath();
			this.agent.velocity = Vector3.zero;
			// Keeps spawning until the quota is full and no large spawn is pending; a queued large
			// spawn still runs when the quota is already full.
			while (this.enemies < this.maxEnemies || this.specialQueue)
			{
				if (GameManager.Instance.survivalMode)
				{
					// In survival mode each pass has a 10% chance to queue a large spawn.
					float roll = UnityEngine.Random.value;
					if (!(roll > 0.1f))
					{
						this.specialQueue = true;
					}
				}
				if (this.specialQueue)
				{
					if (this.State != UfoState.Spawning)
					{
						yield return this.StartCoroutine(this.MoveToSpawn(this.enemiesPrefab[this.SelectRandomItem(this.enemiesFrequencies, this.enemiesTotalFreq)], 1));
						this.specialQueue = false;
					}
				}
				else
				{
					if (this.State != UfoState.Spawning)
					{
						yield return this.StartCoroutine(this.MoveToSpawn(this.enemiesPrefab[this.SelectRandomItem(this.enemiesFrequencies, this.enemiesTotalFreq)], 0));
					}
				}
				// Waits one frame per pass, so a pass that skips spawning because State is
				// Spawning does not spin within one frame.
				yield return null;
			}
			this.StartCoroutine(this.Patrol());
		}
		// Also reached when State was not Patrolling, so the guard is released without any
		// spawning.
		this.checkingEnemies = false;
	}

	public virtual IEnumerator SpawnSpecial()
	{
		// Outside patrol the request is only queued; the next CheckNumberOfEnemies loop runs it.
		if (this.State == UfoState.Patrolling)
		{
			this.agent.Stop();
			this.agent.ResetPath();
			yield return this.StartCoroutine(this.MoveToSpawn(this.enemiesPrefab[this.SelectRandomItem(this.enemiesFrequencies, this.enemiesTotalFreq)], 1));
			this.StartCoroutine(this.CheckNumberOfEnemies());
		}
		else
		{
			this.specialQueue = true;
		}
	}

	public virtual void CalculateSpawnTime()
	{
		// The drop time grows with the share of the quota in play. With spawnTime 1, for 1 of 3
		// enemies it is about 0.333, and for 0 enemies it is 0, which is raised to 0.1.
		this.spawnTimeCalculated = this.spawnTime * (UnityBuiltins.parseFloat(this.enemies) / UnityBuiltins.parseFloat(this.maxEnemies));
		if (!(this.spawnTimeCalculated >= 0.1f))
		{
			this.spawnTimeCalculated = 0.1f;
		}
	}

	public virtual int SelectWaypointLessPopulated()
	{
		int newWaypoint = default(int);
		// Starting at maxEnemies means that, if no waypoint's density is below it, the default
		// index 0 is returned.
		float lowestDensity = this.maxEnemies;
		// The scan starts at a random index and wraps round, visiting each waypoint once, so ties,
		// kept by the strict comparison, go to a random waypoint.
		int waypointIndex = UnityEngine.Random.Range(0, this.numberOfWaypoints);
		for (int i = 0; i < this.waypoints.Length; i++)
		{
			if (waypointIndex >= this.waypoints.Length)
			{
				waypointIndex -= this.waypoints.Length;
			}
			Collider[] localColliders = Physics.OverlapSphere(this.waypoints[waypointIndex].transform.position, this.waypointsRadiusToCheck[waypointIndex], CalculateLayerMask("Enemy"));
			float enemiesInWaypoint = localColliders.Length;
			if (enemiesInWaypoint == 0)
			{
				// An empty waypoint counts as 1e-6 enemies, so its area still ranks it against
				// other empty ones. Example: 2 enemies in area 4 gives density 0.5.
				enemiesInWaypoint = 1E-06f;
			}
			if (!(enemiesInWaypoint / this.waypointsAreaToCalculateDistribution[waypointIndex] >= lowestDensity))
			{
				lowestDensity = enemiesInWaypoint / this.waypointsAreaToCalculateDistribution[waypointIndex];
				newWaypoint = waypointIndex;
			}
			waypointIndex++;
		}
		return newWaypoint;
	}

	public virtual int CalculateLayerMask(string name)
	{
		int layerNumber = LayerMask.NameToLayer(name);
		// Bit mask that selects only the named layer, for use in the Physics queries.
		return 1 << layerNumber;
	}

	/// <summary>
	/// True when x and y differ by less than 0.01 in either direction. Example: 1.005 and 1.0 give
	/// true, while 1.02 and 1.0 give false.
	/// </summary>
	public virtual bool Approximately(float x, float y)
	{
		float difference;
		if (!(x <= y))
		{
			difference = x - y;
			return difference >= 0.01f ? false : true;
		}
		else
		{
			difference = y - x;
			return difference >= 0.01f ? false : true;
		}
	}
}
