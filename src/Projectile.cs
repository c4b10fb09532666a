/*
 * Moves a fired shot by casting a short ray ahead of it every step and reacting to what the ray
 * hits, while a separate lifespan coroutine destroys the shot if it hits nothing in time. Fire
 * starts the player loop (Flight); FireEnemy starts the enemy loop (FlightEnemy), which can also
 * hit the player and can home on a target. The loops and the timer share the flight and
 * checkingLifeSpan flags, and clearing those flags stops them. On a hit, the game object's name
 * decides the damage, the explosion and when the shot is destroyed.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Projectile : MonoBehaviour 
{
	public string projectileName;
	public float 	speed = 0.0f;
	public float	acceleration = 0.0f;
	public float 	damage = 0.0f;
	/// <summary>
	/// Used only when an enemy's shot hits an enemy: the default 0.5 turns 40 damage into 20.
	/// </summary>
	public float 	damageFromEnemyToEnemyMultiplier = 0.5f;
	public float 	applyForce = 0.0f;
	public float 	lifeSpan = 5;
	/// <summary>
	/// This is how far the ray origin is pulled back behind the shot; Fire scales it by
	/// localScale.z.
	/// </summary>
	public float 	shiftBack = 0.0f;
	public float 	rayLenghtFactor = 0.04f;
	public float 	rayLenght = 0.0f;
	public bool 	searcher = false;
	public bool 	toRoot = true; //Looks target's root or target's current position
	public Transform target = null; // to follow
	public float 	rotationSpeed = 0.0f;
	public float	rotationAccelereation = 0.0f;
	private Vector3 directionToTarget = Vector3.zero;
	private Vector3 directionToRotate = Vector3.zero;
	
	public bool 	flight = false;
	public bool 	checkingLifeSpan = false;
	
	public bool 	trailEnable = true;
	public TrailRenderer 	trail;
	public Material 		trailMaterial;
	public float 			trailTime = 0;
	public float 			trailStart = 0;
	public float 			trailEnd = 0;
	
	//impact variables
	public RaycastHit hit;
	/// <summary>
	/// MoveProjectileToContactPoint fills these with the vector and the distance from the ray
	/// origin to the hit point.
	/// </summary>
	public Vector3 pointToPoint = Vector3.zero;
	public float realLength = 0.0f;
	
	public GameObject explosionPrefab=null;
	public GameObject explosionInstance;
	
	
	
	// Use this for initialization
	public void Awake() 
	{
		// The hit handlers compare this name against prefab names. Instantiate appends "(Clone)"
		// to copies, which is why every compared name ends with it.
		projectileName = gameObject.name;
		// A searcher locks on once, here, to the object named targetLookAt, or to its root when
		// toRoot is set; otherwise target stays unassigned.
		if(searcher)
			if(toRoot)
				target = GameObject.Find("targetLookAt").transform.root;
			else
				target = GameObject.Find("targetLookAt").transform;
	}
	
	public void Fire(Vector3 targetPosition)
	{
		// With speed 100, factor 0.04 and scale 1, the probe ray is 4 units long.
		rayLenght = speed * rayLenghtFactor * transform.localScale.z;
		// This multiplies in place, so each call to Fire or FireEnemy scales shiftBack again.
		shiftBack *= transform.localScale.z;
		
		// Unparenting makes later world-space moves independent of the shooter, and LookAt points
		// the forward axis at the aim point.
		transform.parent = null;
		transform.LookAt(targetPosition);
		
		// Each coroutine checks its own flag, so a repeated call does not start a second loop.
		StartCoroutine(CheckLifeSpan());
		StartCoroutine(Flight());
	}
	
	public void FireEnemy(Vector3 targetPosition)
	{
		rayLenght = speed * rayLenghtFactor * transform.localScale.z;
		shiftBack *= transform.localScale.z;
		
		transform.parent = null;
		transform.LookAt(targetPosition);
		
		StartCoroutine(CheckLifeSpan());
		StartCoroutine(FlightEnemy());
	}
	
	//Launch the bullet
	public IEnumerator Flight()
	{
		
		if(flight == true)
			yield break;
		
		//trail creation
		if(trailEnable)
		{
			// trail.time is trailTime * 60 * deltaTime, so at 60 fps (deltaTime about 0.0167) the
			// trail lasts about trailTime seconds.
			this.gameObject.AddComponent(typeof(TrailRenderer));
			
			trail = (TrailRenderer)GetComponent(typeof(TrailRenderer));
			
			trail.material = trailMaterial;
			trail.time = trailTime * 60 * Time.deltaTime;
			trail.startWidth = trailStart;
			trail.endWidth = trailEnd;
			
			trail.enabled = true;
		}
		
		
		float launchTime = Time.time;
		
		flight = true;
		
		if(projectileName == "bazookaRocket(Clone)")
		{
			AudioSource audioSource = (AudioSource) GetComponent("AudioSource");
			audioSource.Play();
		}
			
		
		while(flight)
		{
			if(acceleration != 0)
				speed += acceleration * Time.deltaTime * Time.timeScale;
			
			rayLenght = speed * rayLenghtFactor * transform.localScale.z;
			// A minimum of 0.05 keeps the probe working when the speed is zero or negative.
			if (rayLenght <= 0)
				rayLenght = 0.05f;
			
			//if it collides
			if(Physics.Raycast (transform.position - transform.forward * shiftBack, transform.forward, out hit, rayLenght))
			{
				//scenario special
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Scenario") || hit.collider.gameObject.layer == LayerMask.NameToLayer("Atrezo"))
				{
					//to be shure it doesn't collide with any scenario GameObject wanted, fails on long shoots
					if(hit.collider.name != "maceteroLargo"
					   && hit.collider.name != "bridge"
					   && hit.collider.name != "barandaRecta"
					   && hit.collider.name != "barandaDiagonal")
					{
						MoveProjectileToContactPoint();
						
						HitOnNonEnemy();
						
						break;
					}
				}
				
				//enemy
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Enemy")
					|| hit.collider.gameObject.layer == LayerMask.NameToLayer("Boss"))
				{
					MoveProjectileToContactPoint();
					
					HitOnEnemy();
					
					break;
				}
			}
			
			//movement to infinity and beyond
			if(!GameManager.Instance.pause)
				transform.Translate(transform.forward * speed * Time.deltaTime / Time.timeScale, Space.World);
			
			yield return null;
		}
	}
	
	//Launch the bullet
	public IEnumerator FlightEnemy()
	{
		if(flight == true)
			yield break;
			
		//trail creation
		if(trailEnable)
		{
			this.gameObject.AddComponent(typeof(TrailRenderer));
			
			trail = (TrailRenderer)GetComponent(typeof(TrailRenderer));
			
			trail.material = trailMaterial;
			trail.time = trailTime * 60 * Time.deltaTime;
			trail.startWidth = trailStart;
			trail.endWidth = trailEnd;
			
			trail.enabled = true;
		}
		
		float launchTime = Time.time;
		
		flight = true;
		
		//rocket
		if(projectileName == "bazookaRocketEnemy(Clone)"
			|| projectileName == "bazookaRocketBoss2(Clone)"
			|| projectileName == "bazookaRocketBoss3(Clone)"
			|| projectileName == "bazookaRocketBoss4(Clone)")
		{
			AudioSource audioSource = (AudioSource) GetComponent("AudioSource");
			audioSource.Play();
		}

		while(flight)
		{
			if(acceleration != 0)
				speed += acceleration * Time.deltaTime * Time.timeScale;
			
			//RayLenght update
			rayLenght = speed * rayLenghtFactor * transform.localScale.z;
			if (rayLenght <= 0)
				rayLenght = 0.05f;
			
			//rotationSpeed update
			if((searcher) && (rotationSpeed !=0 ) && (rotationSpeed > 0))
				rotationSpeed += rotationAccelereation * Time.deltaTime;
				
			
			//if it collides
			if(Physics.Raycast (transform.position - transform.forward * shiftBack, transform.forward, out hit, rayLenght))
			{
				//scenario special
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Scenario") || hit.collider.gameObject.layer == LayerMask.NameToLayer("Atrezo"))
				{
					//to be shure it doesn't collide with any scenario GameObject wanted, fails on long shoots
					if(hit.collider.name != "maceteroLargo"
					   && hit.collider.name != "barandaRecta"
					   && hit.collider.name != "barandaDiagonal")
					{
						MoveProjectileToContactPoint();
						
						HitOnNonEnemy();
						
						break;
					}
				}
				
				//enemy
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Enemy"))
				{
					MoveProjectileToContactPoint();
					
					HitOnEnemy();
					
					break;
				}
				
				//player
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Player"))
				{	
					HitOnPlayer();
					
					break;
				}
			}
			
			//movement to infinity and beyond
			if(!GameManager.Instance.pause && Time.timeScale != 0.01f)
			{
				// This uses the fixed step because the loop waits on WaitForFixedUpdate, and it
				// divides by timeScale as Flight does.
				transform.Translate(transform.forward * speed * Time.fixedDeltaTime / Time.timeScale, Space.World);	//world is forward to space
				
				//To follow to target with a minimal bezier's curve for a rocket
				if(searcher) 
				{	
					// Each step Slerp turns by the fraction rotationSpeed * deltaTime * timeScale
					// toward the target (for example 2 * 0.02 = 0.04), which bends the path; a
					// second forward move then follows along the new heading.
					directionToTarget = target.position - transform.position;
					transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(directionToTarget), rotationSpeed * Time.deltaTime * Time.timeScale);
					
					transform.Translate(transform.forward * speed * Time.deltaTime / Time.timeScale, Space.World);
				}
			}
			
			// Each pass moves by the fixed time step, so it waits for the next fixed update.
			yield return new WaitForFixedUpdate();
		}
	}
	
	public IEnumerator CheckLifeSpan()
	{
		if(checkingLifeSpan == true)
			yield break;
		
		float launchTime = Time.time;
		
		checkingLifeSpan = true;
			
		while(checkingLifeSpan)
		{
			
			// The shot expires lifeSpan seconds after this coroutine starts. Clearing flight also
			// ends the flight loop before EndOfLife destroys the object.
			if(Time.time > launchTime + lifeSpan)
			{
				flight = false;
				
				checkingLifeSpan = false;
				
				EndOfLife();
			}
			
			yield return typeof(WaitForFixedUpdate);
		}
	}
	
	
	/*------------------------------
	 * HIT FUNCTIONS
	 * ----------------------------*/
	
	//Manage what to do when a projectile collides with an enemy
	public void HitOnEnemy()
	{	
		// trail is assigned only when trailEnable is set, so it is only touched then.
		if(trailEnable)
			trail.enabled = false;
		
		EnemyIA enemyIA = null;
		// The tag decides which AI is looked up; the other variable stays null.
		if(hit.collider.tag == "Enemy")
			enemyIA = (EnemyIA) hit.collider.GetComponent(typeof(EnemyIA));
	
		BossIA bossIA = null;
		if(hit.collider.tag == "Boss")
		{
			bossIA = null;
			// The BossIA sits two parents above the struck collider, or three on stage 4.
			if(StageManager.Instance.stage!=4)
				bossIA = (BossIA) hit.transform.parent.transform.parent.GetComponent(typeof(BossIA));
			else
				bossIA = (BossIA) hit.transform.parent.transform.parent.transform.parent.GetComponent(typeof(BossIA));
		}
		
		// Only one name block matches a given shot. An arrow stays parented to its target for 0.25
		// s before it is destroyed.
		if(projectileName == "crossbowArrow(Clone)")
		{
			//Dies
			if(hit.collider.tag == "Enemy")
				enemyIA.StartCoroutine(enemyIA.Damage((int)damage, transform.position, applyForce, 2));
			if(hit.collider.tag == "Boss")
				bossIA.Damage((int)damage, transform.position, applyForce);
			
			Destroy(this.gameObject, 0.25f);
		}
		
		if(projectileName == "bazookaRocket(Clone)")
		{
			// The explosion radius is damage / 40, so 200 damage gives a 5 unit radius.
			explosionInstance = (GameObject) Instantiate(explosionPrefab, transform.position, transform.rotation);
			
			((Explosion) explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion) explosionInstance.GetComponent(typeof(Explosion))).Explode(damage, damage / 40));
			
			Destroy(this.gameObject);
		}
		
		if(projectileName == "sniperBullet(Clone)")
		{
			if(hit.collider.tag == "Enemy")
				enemyIA.StartCoroutine(enemyIA.Damage((int)damage, transform.position, applyForce, 2));
			if(hit.collider.tag == "Boss")
				bossIA.Damage((int)damage, transform.position, applyForce);
			
			Destroy(this.gameObject);
		}
		
		//for enemies hit, in-game adjusted
		if(projectileName == "crossbowArrowEnemy(Clone)")
		{
			//Dies
			enemyIA.StartCoroutine(enemyIA.Damage((int)(damage * damageFromEnemyToEnemyMultiplier), transform.position, applyForce, 2));
			
			Destroy(this.gameObject, 0.25f);
		}
		
		if(projectileName == "sniperBulletEnemy(Clone)")
		{
			enemyIA.StartCoroutine(enemyIA.Damage((int)(damage * damageFromEnemyToEnemyMultiplier), transform.position, applyForce, 2));
			
			Destroy(this.gameObject);
		}
		
		if(projectileName == "bazookaRocketEnemy(Clone)"
			|| projectileName == "bazookaRocketBoss2(Clone)"
			|| projectileName == "bazookaRocketBoss3(Clone)"
			|| projectileName == "bazookaRocketBoss4(Clone)")
		{
			// Enemy rockets use a radius of damage / 20, so 200 damage gives 10 units, and their
			// damage is reduced by the multiplier.
			explosionInstance = (GameObject) Instantiate(explosionPrefab, transform.position, transform.rotation);
			
			
			//damage from Enemy is adjusted
			((Explosion) explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion) explosionInstance.GetComponent(typeof(Explosion))).ExplodeFromEnemy(damage * damageFromEnemyToEnemyMultiplier, damage / 20, 1));
			
			Destroy(this.gameObject);
		}
	}
	
	//Non-enemy hits
	public void HitOnNonEnemy()
	{	
		if(trailEnable)
			trail.enabled = false;
		
		// On scenery, arrows and enemy sniper bullets stay for 1 s, player sniper bullets vanish
		// at once, and rockets explode at full damage.
		if(projectileName == "crossbowArrow(Clone)")
		{
			Destroy(this.gameObject, 1);
		}
		
		if(projectileName == "bazookaRocket(Clone)")
		{
			explosionInstance = (GameObject) Instantiate(explosionPrefab, transform.position, transform.rotation);
			
			((Explosion) explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion) explosionInstance.GetComponent(typeof(Explosion))).Explode(damage, damage / 40));
			
			Destroy(this.gameObject);
		}
		
		if(projectileName == "sniperBullet(Clone)")
		{
			Destroy(this.gameObject);
		}
		
		//for enemies
		if(projectileName == "crossbowArrowEnemy(Clone)")
		{
			Destroy(this.gameObject, 1);
		}
		
		if(projectileName == "sniperBulletEnemy(Clone)")
		{
			Destroy(this.gameObject, 1);
		}
		
		if(projectileName == "bazookaRocketEnemy(Clone)"
			|| projectileName == "bazookaRocketBoss2(Clone)"
			|| projectileName == "bazookaRocketBoss3(Clone)"
			|| projectileName == "bazookaRocketBoss4(Clone)")
		{
			explosionInstance = (GameObject) Instantiate(explosionPrefab, transform.position, transform.rotation);
			
			((Explosion) explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion) explosionInstance.GetComponent(typeof(Explosion))).ExplodeFromEnemy(damage, damage / 20, 1));
			
			Destroy(this.gameObject);
		}
	}
	
	//Player hits
	public void HitOnPlayer()
	{	
		if(trailEnable)
			trail.enabled = false;
		
		// Damage to the player is not reduced by the multiplier. The shot was not moved to the
		// contact point, so effects happen at its current position.
		if(projectileName == "crossbowArrowEnemy(Clone)")
		{
			PlayerStats.Instance.Damage((int)damage, transform.position);
			
			Destroy(this.gameObject);
		}
		
		if(projectileName == "sniperBulletEnemy(Clone)")
		{
			PlayerStats.Instance.Damage((int)damage, transform.position);
			
			Destroy(this.gameObject);
		}
		
		if(projectileName == "bazookaRocketEnemy(Clone)"
			|| projectileName == "bazookaRocketBoss2(Clone)"
			|| projectileName == "bazookaRocketBoss3(Clone)"
			|| projectileName == "bazookaRocketBoss4(Clone)")
		{
			explosionInstance = (GameObject) Instantiate(explosionPrefab, transform.position, transform.rotation);
			
			((Explosion) explosionInstance.GetComponent(typeof(Explosion))).StartCoroutine(((Explosion) explosionInstance.GetComponent(typeof(Explosion))).ExplodeFromEnemy(damage, damage / 20, 1));
			
			Destroy(this.gameObject);
		}
	}
	
	//Triggered when the lifeSpan has expired
	public void EndOfLife()
	{
		// CheckLifeSpan is the only caller in this class.
		Destroy(this.gameObject);
	}
	
	//If a collision has been detected, the projectile has to 'translate' until the hit.point
	public void MoveProjectileToContactPoint()
	{
		// Clearing both flags ends the flight loop and the lifespan loop, so the timer cannot
		// destroy the shot before the hit handler does.
		checkingLifeSpan = false;
			
		flight = false;
		
		// With shiftBack 0.5 and the hit 2 units from the ray origin, rayLenght drops from 4 to 2
		// and the shot moves 2 - 0.5 = 1.5 units, which puts it on the hit point.
		pointToPoint = hit.point - (transform.position - transform.forward * shiftBack);
		
		realLength = pointToPoint.magnitude;
		
		if(realLength < rayLenght)	//in case that distance to point would not be exact
			rayLenght = realLength;
		
		//translate to positon
		transform.Translate(transform.forward * rayLenght - transform.forward * shiftBack, Space.World);
		
		//the hits object is the projectile's parent
		transform.parent = hit.transform;	
	}
	
	
	/*------------------------------
	 * UTIL FUNCTIONS
	 * ----------------------------*/
	
	//Returns the layer mask of the layer called name using the old way
	public int CalculateLayerMask(string name)
	{
		// This turns a layer index into a single bit: layer 8 gives 1 << 8 = 256.
		int layer = LayerMask.NameToLayer(name);
    	return 1 << layer;
	}
	
	//Merges two layerMask in one using the old way
	public int CalculateLayerMask(string name1, string name2)
	{
		int layerMask1 = LayerMask.NameToLayer(name1);
    	int layerMask2 = LayerMask.NameToLayer(name2);
		
		// Layers 8 and 9 give 256 | 512 = 768.
		layerMask1 = 1 << layerMask1;
    	layerMask2 = 1 << layerMask2;
		
		return layerMask1 | layerMask2;			//returns merged
	}
}
