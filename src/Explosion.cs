using UnityEngine;
using System.Collections;

// < summary > 
// < Class: Explosion >
// 
// < description > 
// This class controls the explosion particles and calculates the damage done to player and enemys.
// It also triggers for a random audio track to be played when it explodes
// </ summary > 
[System.Serializable]
public class Explosion : MonoBehaviour {
	
	//Variables
	public float damage;						// The damage to apply in the area when it explodes
	public float radius;						// The radius of the explosion
	public float playerDistanceReduction = 0.50f;// Reducing the radius  of the explosion to give the player a better way to disarm a bomb
	public float playerDamageReduction = 0.25f;	// Reducing the damage until of the explosion to give the player a better way to disarm a bomb
	
	public ParticleSystem particleSys; 			// For the display of particles
	
	private AudioSource audioSource;			// For the audio source
	// These are the audio clips. They're seemless tracks that are selected 
	// randomly when the explosion is played
	public AudioClip[] audioExplosions = new AudioClip[6]; 
	

	// < summary > 
	// Function: Awake
	//
	// < description > 
	// This functions initialized the audio source
	// </ summary > 
	//
	// < param name="none">none</param> none
	//
	// < returns > None </returns>	
	public virtual void Awake() {
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
	}
	
	// < summary > 
	// Function: Explode
	//
	// < description > 
	// This function blows up the bomb, calculates the damage for the collided enemys and player and triggers the uo stat damages
	// to the enemy or player if they are to be damaged. During the explosion it checks for linecast collisions to determine if there
	// are objects between the blast and the collision (we don't want the player or the enemys to be hit through a wall
	// </ summary > 
	//
	// < param name="damage">The damage of the explosion</param> damage
	// < param name="radius">The given radius of the explosion</param> radius
	//
	// < returns > None </returns>	
	
	public virtual IEnumerator Explode(float damage,float radius) {
		// The same hit struct is reused by every linecast below, so each test reads only the
		// result of its own cast.
		var hit= new RaycastHit();
		particleSys = (ParticleSystem)GetComponent(typeof(ParticleSystem));
		// Speed and size scale linearly with damage, so damage 60 keeps the prefab values and
		// damage 120 doubles them. The change is kept on the component, so an object that explodes
		// more than once compounds it.
		particleSys.particleSystem.startSpeed = particleSys.particleSystem.startSpeed *  (damage/60);
		particleSys.particleSystem.startSize = particleSys.particleSystem.startSize * (damage/60);
		particleSys.Play();
		
		PlayAudio(audioExplosions);
		
		//Calculating damages of the enemy and the player--------------
		Collider[] surroundingColliders = Physics.OverlapSphere(transform.position, radius, (CalculateLayerMask("Enemy","Boss")));
		
		if(surroundingColliders.Length !=0)
		{
			foreach(Collider hitCollider in surroundingColliders)
			{
				Transform hitTransform =null;
				if(hitCollider.collider.tag=="Enemy")
					hitTransform = hitCollider.collider.transform.FindChild("eyesPosition");
				
				if(hitCollider.collider.tag=="Boss")
					if(StageManager.Instance.stage!=4)
						hitTransform = hitCollider.transform.parent.transform.parent.transform.FindChild("eyesPosition");
					else
						hitTransform = hitCollider.transform.parent.transform.parent.transform.parent.transform.FindChild("eyesPosition");
				
				// Checking linecast collision
				if((Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit) 
					&& (hit.collider.tag == "Enemy" || hit.collider.tag == "Boss" ))
					|| !Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit))
				{
					float distance = (hitCollider.transform.position-transform.position).magnitude;
					float distanceEyes = (hitTransform.position-transform.position).magnitude;
					// This is the slope of a linear falloff from full damage at the centre to zero
					// at the radius. With damage 60 and radius 3, a target at distance 1.5 takes
					// 30.
					float slope = -damage/radius;
					float damageCalculation = 0;
					
					//Enemy damage and stunt calculation
					if(hitCollider.collider.tag == "Enemy")
					{
						EnemyIA enemyIA= (EnemyIA)hitCollider.GetComponent(typeof(EnemyIA));
							
						// A target is treated as standing in the blast only when both its pivot
						// and its eyes are within 1.1 of its own radius. Otherwise the falloff
						// applies, clamped between 5 and the full damage.
						if(distance > enemyIA.radius*1.1f && distanceEyes > enemyIA.radius*1.1f)
							damageCalculation = Mathf.Clamp(slope*distance + damage, 5f, damage);
						else
							damageCalculation = damage;
						
						// The hit point is placed one unit below the blast, and the last argument
						// stays a tenth of the damage dealt, so damage 40 gives 4.
						enemyIA.StartCoroutine(enemyIA.Damage((int)damageCalculation,this.transform.position - (Vector3.up*1), damageCalculation/10,3));
					}
					//Boss damage and stunt calculation
					if(hitCollider.collider.tag == "Boss")
					{
						BossIA bossIA = null;
		
						if(StageManager.Instance.stage!=4)
							bossIA = (BossIA)hitCollider.transform.parent.transform.parent.GetComponent(typeof(BossIA));
						else
							bossIA = (BossIA)hitCollider.transform.parent.transform.parent.transform.parent.GetComponent(typeof(BossIA));
							
						// Bosses use a wider full-damage zone of 1.5 times their radius, compared
						// with 1.1 for enemies and the player.
						if(distance > bossIA.radius*1.5f && distanceEyes > bossIA.radius*1.5f)
							damageCalculation = Mathf.Clamp(slope*distance + damage, 5f, damage);
						else
							damageCalculation = damage;
							
						bossIA.Damage((int)damageCalculation,this.transform.position - (Vector3.up*1), damageCalculation/10);
					}
					
				}
				
			}
		}
		
		//Setting off nearby bombs-------------------------------------
		surroundingColliders = Physics.OverlapSphere(transform.position, radius, (CalculateLayerMask("Weapon")));
		Collider bombCollider =null;
		float distanceCheck = 0;
		// The search starts at twice the radius, so every bomb found by the overlap qualifies as a
		// candidate for the nearest one.
		float minDistance = radius*2;
		
		if(surroundingColliders.Length !=0){
			foreach(Collider hitCollider in surroundingColliders)
				if(hitCollider.collider.name == "bomb(Clone)" && hitCollider.collider.transform != this.transform && !((Bomb)hitCollider.GetComponent(typeof(Bomb))).exploded)
				{
					distanceCheck = Vector3.Magnitude(hitCollider.transform.position - this.transform.position);
					// A bomb closer than 0.28 is taken without a line-of-sight test. The loop
					// still runs on, so a later bomb in the list can replace it.
					if(distanceCheck < 0.28f)
						bombCollider = hitCollider.collider;
					else if(distanceCheck < minDistance)
						if(Physics.Linecast(transform.position+ transform.up*0.2f, hitCollider.collider.transform.position+hitCollider.collider.transform.up*0.2f, out hit))
							if(hit.collider.name == "bomb(Clone)"){
								// A farther bomb counts only when the first collider on the line
								// to it is a bomb, so bombs behind walls are skipped. Only the one
								// chosen bomb is set off, and that blast in turn triggers the next
								// one in the chain.
								minDistance = distanceCheck;
								bombCollider = hitCollider.collider;
							}
				}
			if(bombCollider != null)	
				((Bomb)bombCollider.GetComponent(typeof(Bomb))).ExplodeBomb();
			
		}	
		//Calculating damages of the Player--------------		
		radius = radius*playerDistanceReduction;
		damage = damage*playerDamageReduction;
		surroundingColliders = Physics.OverlapSphere(transform.position, radius, (CalculateLayerMask("Player")));
		
		if(surroundingColliders.Length !=0)
		{
			foreach(Collider hitCollider in surroundingColliders)
			{
				// Finding the target for the linecast (to check if there is a obstacle between it and the explosion)
				Transform hitTransform = hitCollider.collider.transform.FindChild("targetLookAt");
				if((Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit) 
					&& hit.collider.tag == "Player")
					|| !Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit))
				{
					float distance = (hitCollider.transform.position-transform.position).magnitude;
					float distanceEyes = (hitTransform.position-transform.position).magnitude;
					float slope = -damage/radius;
					float damageCalculation = 0;
					
					if(distance > PlayerStats.Instance.radius*1.1f && distanceEyes > PlayerStats.Instance.radius*1.1f)
						damageCalculation = Mathf.Clamp(slope*distance + damage, 5f, damage);
					else
						damageCalculation = damage;
					
					PlayerStats.Instance.Damage((int)damageCalculation,transform.position);
				}
					
			}
		}
		
		// The object is removed after 1.5 seconds, which leaves the particles and sound time to
		// finish.
		Destroy(this.gameObject,1.5f);
		
		// The whole method runs at once, and the empty enumerator is returned only to fit the
		// coroutine signature.
		return new object[0].GetEnumerator(); 
	}
	
	
	
	// < summary > 
	// Function: ExplodeFromEnemy
	//
	// < description > 
	// This function blows up the bomb, calculates the damage for the collided enemys and player and triggers the uo stat damages
	// to the enemy or player if they are to be damaged. During the explosion it checks for linecast collisions to determine if there
	// are objects between the blast and the collision (we don't want the player or the enemys to be hit through a wall
	// </ summary > 
	//
	// < param name="damage">The damage of the explosion</param> damage
	// < param name="radius">The given radius of the explosion</param> radius
	// < param name="size">The size of the explosion when it is started</param> size
	//
	// < returns > None </returns>	
	public virtual IEnumerator ExplodeFromEnemy(float damage, float radius, float size) {
		var hit= new RaycastHit();
		particleSys = (ParticleSystem)GetComponent(typeof(ParticleSystem));
		// Here the effect is scaled directly by the size argument rather than derived from the
		// damage.
		particleSys.particleSystem.startSpeed = particleSys.particleSystem.startSpeed *  size;
		particleSys.particleSystem.startSize = particleSys.particleSystem.startSize * size;
		particleSys.Play();
		
		PlayAudio(audioExplosions);
		
		//Calculating damages of the enemy and the player--------------
		Collider[] surroundingColliders = Physics.OverlapSphere(transform.position, radius, (CalculateLayerMask("Enemy")));
		
		if(surroundingColliders.Length !=0)
		{
			foreach(Collider hitCollider in surroundingColliders)
			{
				Transform hitTransform = hitCollider.collider.transform.FindChild("eyesPosition");
				
				// Checking linecast collision
				if((Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit) 
					&& hit.collider.tag == "Enemy" )
					|| !Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit))
				{
					float distance = (hitCollider.transform.position-transform.position).magnitude;
					float distanceEyes = (hitTransform.position-transform.position).magnitude;
					float slope = -damage/radius;
					EnemyIA enemyIA = (EnemyIA)hitCollider.GetComponent(typeof(EnemyIA));
					float damageCalculation = 0;
					
					if(distance > enemyIA.radius*1.1f && distanceEyes > enemyIA.radius*1.1f)
						damageCalculation = Mathf.Clamp(slope*distance + damage, 5f, damage);
					else
						damageCalculation = damage;
					
					enemyIA.StartCoroutine(enemyIA.Damage((int)damageCalculation,this.transform.position - (Vector3.up*1), damageCalculation/10,3));
				}
				
			}
		}
		
		//Setting off nearby bombs-------------------------------------
		surroundingColliders = Physics.OverlapSphere(transform.position, radius, (CalculateLayerMask("Weapon")));
		Collider bombCollider = null;
		float distanceCheck = 0;
		float minDistance = radius*2;
		
		if(surroundingColliders.Length !=0){
			foreach(Collider hitCollider in surroundingColliders)
				if(hitCollider.collider.name == "bomb(Clone)" && hitCollider.collider.transform != this.transform && !((Bomb)hitCollider.GetComponent(typeof(Bomb))).exploded)
				{
					distanceCheck = Vector3.Magnitude(hitCollider.transform.position - this.transform.position);
					if(distanceCheck < 0.28f)
						bombCollider = hitCollider.collider;
					else if(distanceCheck < minDistance)
						if(Physics.Linecast(transform.position+ transform.up*0.2f, hitCollider.collider.transform.position+hitCollider.collider.transform.up*0.2f, out hit))
							if(hit.collider.name == "bomb(Clone)"){
								minDistance = distanceCheck;
								bombCollider = hitCollider.collider;
							}
				}
			if(bombCollider != null)
				((Bomb)bombCollider.GetComponent(typeof(Bomb))).ExplodeBomb();
		}	
		//Calculating damages of the Player--------------		
		surroundingColliders = Physics.OverlapSphere(transform.position, radius, (CalculateLayerMask("Player")));
		
		if(surroundingColliders.Length !=0)
		{
			foreach(Collider hitCollider in surroundingColliders)
			{
				// Finding the target for the linecast (to check if there is a obstacle between it and the explosion)
				Transform hitTransform = hitCollider.collider.transform.FindChild("targetLookAt");
				if((Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit) 
					&& hit.collider.tag == "Player")
					|| !Physics.Linecast(transform.position+ transform.up*0.2f, hitTransform.position, out hit))
				{
					float distance = (hitCollider.transform.position-transform.position).magnitude;
					float distanceEyes = (hitTransform.position-transform.position).magnitude;
					float slope = -damage/radius;
					float damageCalculation = 0;
					
					if(distance > PlayerStats.Instance.radius*1.1f && distanceEyes > PlayerStats.Instance.radius*1.1f)
						damageCalculation = Mathf.Clamp(slope*distance + damage, 5f, damage);
					else
						damageCalculation = damage;
					
					PlayerStats.Instance.Damage((int)damageCalculation,transform.position);
				}
					
			}
		}
		
		Destroy(this.gameObject,1.5f);
		
		return new object[0].GetEnumerator(); 
	}
	
	// < summary > 
	// Function: CalculateLayerMask
	//
	// < description > 
	// This function receives a string and uses the LayerMask.NameToLayer to convert
	// the mask to an integer to be used for a collider 
	// </ summary > 
	//
	// < param name="name">Receives a string of the name of the mask</param> name
	//
	// < returns > An integer with the received convert mask </returns>	
	public virtual int CalculateLayerMask(string name) {
		int layerMask = LayerMask.NameToLayer(name);
		// The layer index is turned into a single bit for use as a physics mask. A name with no
		// matching layer gives -1, which does not produce a valid bit.
		layerMask = 1 << layerMask;
		return layerMask;
	}
	
	// < summary > 
	// Function: CalculateLayerMask
	// Overloading the function so it can receive two names and add them together for the final _layerMask
	// </ summary > 
	// < param name="name1">Receives a string of the name of the first mask</param> name1
	// < param name="name2">Receives a string of the name of the second mask</param> name2
	//
	// < returns > An integer with the received convert mask </returns>	
	
	public virtual int CalculateLayerMask(string name1, string name2) {
		int layerMask = LayerMask.NameToLayer(name1);
		layerMask = 1 << layerMask;

		int layerMask2 = LayerMask.NameToLayer(name2);
		layerMask2 = 1 << layerMask2;

		// The two bits are OR-ed together, so the overlap query matches either layer.
		return layerMask | layerMask2;
	}
	
	// < summary > 
	// Function: PlayAudio
	//
	// < description > 
	// This function plays audio once based on the the array electionated
	// </ summary > 
	// < param name="audio">Receives the audio array to randonmly select the track to be played</param> audio
	//
	// < returns > None </returns>	
	public virtual void PlayAudio(AudioClip[] audio) {
		// Random.Range with ints excludes the upper bound, so any index in the array can be
		// chosen. An empty array throws.
		audioSource.clip = audio[Random.Range(0,audio.Length)];
		audioSource.Play();
	}
}
