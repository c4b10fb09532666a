/*
 * Runs a flying NavMesh agent that patrols random waypoints and, while the counts of spawned items
 * or weapons are below their caps, flies to the least crowded waypoint and drops a randomly chosen
 * prefab there. StartAircraft starts Patrol and then CheckItems. CheckItems drives MoveToSpawn,
 * which sets State away from Patrolling so Patrol's loop ends after its current move, and it
 * restarts Patrol once both caps are met. The coroutines share the agent, waypointToGo, State and
 * the items and weapons counters. SortFrequencies turns the frequency arrays into running totals
 * in place, so SelectRandomItem can pick by cumulative lookup.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Professor : MonoBehaviour 
{
	[NonSerialized]
	public static Professor Instance;

	public PlaneState State;
	
	private Transform heliport;
	
	private NavMeshAgent agent;
	public float verticalShiftNavMeshAgent = 2.0f;
	public float rotateSpeed;
	public float idleTime = 1;
	
	public int numberOfWaypoints;
	public GameObject[] waypoints;
	/// <summary>
	/// Read in step with waypoints, so it must have an entry for every waypoint index that
	/// numberOfWaypoints or waypoints.Length can produce.
	/// </summary>
	public float[] waypointsSpawnRadius;
	public float[] waypointsAreaToCalculateDistribution;
	public int waypointToGo = -1;
	
	public float speed = 2, acceleration = 4;
	public int MovingToSpawnSpeedMultiplicator = 3, MovingoSpawnAccelerationMultiplicator = 9;
	public int MovingAlternativeToSpawnSpeedMultiplicator = 6, MovingAlternativeToSpawnAccelerationMultiplicator = 36;
	
	public int maxItems = 3;
	public int items;
	public int itemsToSpawn;
	
	public int maxWeapons = 3;
	public int weapons;
	public int weaponsToSpawn;
	
	public bool moving;
	public float itemOverWeaponRatio = 0.5f;
	
	public GameObject[] itemsPrefab;
	public float[] itemsFrequencies;
	public float itemsTotalFreq;
	
	public GameObject ufoRocketLauncher;
	public GameObject[] weaponsPrefab;
	public float[] weaponsFrequencies;
	public float weaponsTotalFreq;
	
	private GameObject spawnInstance;
	
	void Awake()
	{
		Instance = this;
		
		agent = GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
		
		heliport = GameObject.Find("heliport").transform;
		
		// SortFrequencies rewrites these arrays as running totals, so running it twice on the same
		// array would add them up again.
		itemsTotalFreq = SortFrequencies(itemsFrequencies);
		weaponsTotalFreq = SortFrequencies(weaponsFrequencies);
		
		
		itemsToSpawn = maxItems - items;
		weaponsToSpawn = maxWeapons - weapons;
		
		
		
		
		
	}

	/// <summary>
	/// CheckItems only works while State is Patrolling, and Patrol sets that before its first
	/// yield.
	/// </summary>
	public virtual IEnumerator StartAircraft()
	{
		StartCoroutine(Patrol());
		yield return null;
		StartCoroutine(CheckItems());


	}
	
	public virtual void SetNewFrecuencies(UnityScript.Lang.Array newItemsFrecuencies, UnityScript.Lang.Array newWeaponsFrecuencies)
	{
		itemsFrequencies = (float[]) newItemsFrecuencies.ToBuiltin(typeof(float));
		itemsTotalFreq = SortFrequencies(itemsFrequencies);
		
		weaponsFrequencies = (float[]) newWeaponsFrecuencies.ToBuiltin(typeof(float));
		weaponsTotalFreq = SortFrequencies(weaponsFrequencies);
		
	}
	
	/// <summary>
	/// Sums the weights, then stores running totals in place; for example, [1,2,3] becomes [1,3,6]
	/// and 6 is returned.
	/// </summary>
	public virtual float SortFrequencies(float[] frequencies)
	{
		float totalFrequencies;
		totalFrequencies = 0;
		
		for(int i = 0; i < frequencies.Length; i++)
		{
			totalFrequencies = totalFrequencies + frequencies[i];
		}
		
		float accum = 0;

		for(int i = 0; i < frequencies.Length; i++)
		{
			frequencies[i] = frequencies[i] + accum;
			accum = frequencies[i];
		}
		
		return totalFrequencies;
	}
	
	public virtual int SelectRandomItem(float[] frequencies, float totalFrecuencies)
	{
		// Picks the first index whose running total is at least the roll; with totals [1,3,6], a
		// roll of 2.5 selects index 1.
		float roll = UnityEngine.Random.Range(0,totalFrecuencies);
		
		int selectedItem = -1;

		for(int i = 0; i < frequencies.Length; i++)
		{
			if(roll <= frequencies[i])
			{
				selectedItem = i;
				break;
			}
		}
		
		return selectedItem;


	}
	
	public virtual IEnumerator Spawn(GameObject prefabToSpawn)
	{
		RaycastHit hit = new RaycastHit();

		yield return null;
		
		// Casts a ray 10 units down, and only a hit tagged Enemy or Scenario leads to a drop. A
		// second ray limited to the Scenario layer must also hit before the prefab is instantiated
		// and its counter raised. This branch ends the coroutine whether or not the drop happened.
		if(Physics.Raycast(transform.position, -transform.up, out hit, 10))
		{

			if(hit.collider.tag == "Enemy" || hit.collider.tag == "Scenario")
			{
				if (Physics.Raycast(transform.position, -transform.up, out hit, 10, CalculateLayerMask("Scenario")))
				{
				
				spawnInstance = (GameObject)Instantiate(prefabToSpawn, transform.position, prefabToSpawn.transform.rotation);
					
					if(prefabToSpawn.tag == "Item")
					{
					items = items + 1;
					itemsToSpawn = maxItems - items;
					}
					
					if(prefabToSpawn.tag == "Weapon")
					{
					weapons = weapons + 1;
					weaponsToSpawn = maxWeapons - weapons;
					}
				}
				
				yield break;
			}
		}

		// When the first ray misses or hits another tag, the agent flies faster to a waypoint and
		// then calls Spawn again, repeating until a drop point is found.
		State = PlaneState.MovingAlternativeToSpawn;	
		
		yield return null;
		
		agent.speed = speed * MovingAlternativeToSpawnSpeedMultiplicator;
		agent.acceleration = acceleration * MovingAlternativeToSpawnAccelerationMultiplicator;
		
		// A waypoint already chosen by MoveToSpawn or Patrol is kept, and a random one is picked
		// only when none has been chosen.
		if(waypointToGo == -1)
			waypointToGo = UnityEngine.Random.Range(0,numberOfWaypoints);
		
		yield return StartCoroutine(MoveToInertia(PositionPlusRandom2D(waypoints[waypointToGo].transform.position,waypointsSpawnRadius[waypointToGo]),2));
		
		agent.speed = speed;
		agent.acceleration = acceleration;
		
		yield return StartCoroutine(Spawn(prefabToSpawn));
		
	
	}
	
	public virtual IEnumerator Patrol()
	{
		State = PlaneState.Patrolling;
		
		yield return null;

		// State is checked only after each move finishes, so a change made by MoveToSpawn takes
		// effect at the end of the current leg.
		while (State == PlaneState.Patrolling)
		{
			waypointToGo = UnityEngine.Random.Range(0,numberOfWaypoints);
			
			yield return StartCoroutine(MoveToInertia(PositionPlusRandom2D(waypoints[waypointToGo].transform.position,waypointsSpawnRadius[waypointToGo]),2));
			
		}
	}
	
	public virtual IEnumerator MoveToSpawn(GameObject prefab)
	{
		int tempWaypointToGo = 0;
		
		State = PlaneState.MovingToSpawn;

		yield return null;
		
		// With the defaults, speed 2 becomes 6 and acceleration 4 becomes 36. Both are restored
		// after the drop.
		agent.speed = speed * MovingToSpawnSpeedMultiplicator;
		agent.acceleration = acceleration * MovingoSpawnAccelerationMultiplicator;
		
		tempWaypointToGo = SelectWaypointLessPopulated();
		
		waypointToGo = tempWaypointToGo;
		
		yield return StartCoroutine(MoveToInertia(PositionPlusRandom2D(waypoints[waypointToGo].transform.position,waypointsSpawnRadius[waypointToGo]),2));
		
		yield return StartCoroutine(Spawn(prefab));
		
		agent.speed = speed;
		agent.acceleration = acceleration;

	}
	
	public virtual IEnumerator MoveTo(Vector3 position, float verticalShift)
	{
		// Finishes once the agent no longer has a path, unlike MoveToInertia, which finishes by
		// remaining distance.
		yield return agent.SetDestination(position + (Vector3.up * verticalShift));
		
		moving = true;
		
		while (moving)
		{
			if(!agent.hasPath)
			moving = false;
			
			yield return 0;
		}
		
	}
	
	public virtual IEnumerator MoveToInertia(Vector3 position, float verticalShift)
	{
		moving = true;
		
		yield return agent.SetDestination(position + (Vector3.up * verticalShift));
		
		while (moving)
		{
			// The move counts as done within 0.5 units of the target.
			if(agent.remainingDistance < 0.5f)
			moving = false;
			
			yield return 0;
		}
		
	}
	
	/// <summary>
	/// Only x and z are randomized within the circle, and y is left at 0, so callers supply height
	/// through verticalShift.
	/// </summary>
	public virtual Vector3 PositionPlusRandom2D(Vector3 position, float range)
	{
		
		Vector2 random = new Vector2();
		
		Vector3 finalPosition = new Vector3();

		random = UnityEngine.Random.insideUnitCircle * range;
		
		finalPosition.x = position.x + random.x;
		finalPosition.z = position.z + random.y;
		
		return finalPosition;
		
	}
	

	
	public virtual IEnumerator CheckItems()
	{

		itemsToSpawn = maxItems - items;
		weaponsToSpawn = maxWeapons - weapons;
		
		if(State == PlaneState.Patrolling)
		{

			
			// Each pass waits for a whole fly-and-drop, and only Spawn raises the counters. When
			// both are below cap, a roll picks items with probability itemOverWeaponRatio, half
			// the time with the default 0.5. Otherwise the kind still below its cap is chosen.
			while(items < maxItems || weapons < maxWeapons)
			{
				
				if(items < maxItems && weapons < maxWeapons)
				{
					
					float roll;
					
					roll = UnityEngine.Random.value;
					
					if(roll < itemOverWeaponRatio)
						yield return StartCoroutine(MoveToSpawn(itemsPrefab[SelectRandomItem(itemsFrequencies, itemsTotalFreq)]));
					else
						yield return StartCoroutine(MoveToSpawn(weaponsPrefab[SelectRandomItem(weaponsFrequencies, weaponsTotalFreq)]));
						
					
				}
				
				if(items == maxItems && weapons < maxWeapons)
					yield return StartCoroutine(MoveToSpawn(weaponsPrefab[SelectRandomItem(weaponsFrequencies, weaponsTotalFreq)]));
				
				if(items < maxItems && weapons == maxWeapons)
					yield return StartCoroutine(MoveToSpawn(itemsPrefab[SelectRandomItem(itemsFrequencies, itemsTotalFreq)]));


			}
			
			StartCoroutine(Patrol());
			
		}
		
		
	}
	
	public virtual int SelectWaypointLessPopulated()
	{
		
		int selectedWaypoint = 0;
		
		// The starting threshold is a density of maxItems plus maxWeapons, 6 by default, so any
		// waypoint with a lower density replaces it.
		float leastPopulated = maxItems + maxWeapons;
			
		// Scanning starts at a random index and wraps around. The strict less-than means that
		// among equal densities the first one scanned wins, which spreads ties randomly.
		int startingPoint = UnityEngine.Random.Range(0,numberOfWaypoints);

		int currentWaypointEvaluated = 0;
		
		currentWaypointEvaluated = currentWaypointEvaluated + startingPoint;

		for(int i = 0; i < waypoints.Length; i++)
		{

			if(currentWaypointEvaluated >= waypoints.Length)
				currentWaypointEvaluated = currentWaypointEvaluated - waypoints.Length;
				
				
				
			float radiusToEvaluate;
			radiusToEvaluate = 0;
			
			float numberOfItems;
			numberOfItems = 0;
			
			radiusToEvaluate = waypointsSpawnRadius[currentWaypointEvaluated];
			

			// Counts Item-layer colliders in two spheres, one at the waypoint and one 2 units
			// along its up axis, then divides the total by πr². For example, 3 items with r = 2
			// give 3/12.57, about 0.24.
			Collider[] itemsAround = Physics.OverlapSphere(waypoints[currentWaypointEvaluated].transform.position, radiusToEvaluate, CalculateLayerMask("Item"));
			 
			numberOfItems = itemsAround.Length;


			itemsAround = Physics.OverlapSphere(waypoints[currentWaypointEvaluated].transform.position + (waypoints[currentWaypointEvaluated].transform.up * 2), radiusToEvaluate, CalculateLayerMask("Item"));
			
			numberOfItems = numberOfItems + itemsAround.Length;
			
			
			
			if((numberOfItems / (Mathf.PI *  Mathf.Pow(radiusToEvaluate,2))) < leastPopulated)
			{
				leastPopulated = numberOfItems / (Mathf.PI *  Mathf.Pow(waypointsSpawnRadius[currentWaypointEvaluated],2));
				selectedWaypoint = currentWaypointEvaluated;
			}
				
			currentWaypointEvaluated++;
			
			
		}
		
		return selectedWaypoint;
	}
	
	public virtual void SpawnUfoRocketLauncher()
	{
		// The launcher appears above the heliport at twice verticalShiftNavMeshAgent, which is 4
		// units by default.
		Instantiate(ufoRocketLauncher, heliport.position + (Vector3.up * verticalShiftNavMeshAgent * 2), Quaternion.identity);
	}
	
	public virtual int CalculateLayerMask(string name)
	{
		int layerMask;
		
		layerMask = LayerMask.NameToLayer(name);
		
		// Turns the layer index into a single-bit mask; for example, layer 8 becomes 256.
		layerMask = 1 << layerMask;
		
		return layerMask;
	}
	
	/// <summary>
	/// Returns true when the two values differ by less than 0.01 in either direction.
	/// </summary>
	public virtual bool Approximately(float x, float y)
	{
	float resta = 0;
		
		if(x <= y)
		{
			resta = y - x;
			if(resta < 0.01f)
				return true;
			else
				return false;
		}
		
		else
		{
			resta = x - y;
			if(resta < 0.01f)
			return true;
		else
			return false;
		}
	}

	public virtual void Main()
	{
	}
}
