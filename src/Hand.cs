/*
 * Controls an enemy hand through a small state machine built from coroutines. Awake finds the
 * look-at target and the player, then starts Search. Search sets State to Searching and starts
 * CheckRange, which polls on each fixed update. When the player is within reach and inside the
 * view cone on the horizontal plane, CheckRange starts AttackNear. AttackNear switches State,
 * which ends the CheckRange loop, and it repeats randomly chosen palm or punch attacks until the
 * target leaves and a recovery clip is nearly done. At that point it calls Search again.
 */
using System;
using UnityEngine;
using System.Collections;

[Serializable]

public class Hand : MonoBehaviour
{
	/// <summary>
	/// Damage passed to PlayerStats.Damage for each hit that lands.
	/// </summary>
	public int str = 20;
	//select time and interval of attacks
	public float attackNearDistance = 1.0f;
	
	public HandState State;
	public HandState LastState;
	
	/// <summary>
	/// The playback speed of each attack clip is drawn at random between these two values.
	/// </summary>
	public float attackLowSpeed = 0.8f;
	public float attackHighSpeed = 1.2f;
	
	//Search
	public float rangeOfSight = 10f;
	/// <summary>
	/// This is the full width of the cone, and the target must lie within half of it on either side
	/// of forward, so 180 allows up to 90 degrees.
	/// </summary>
	public float angleOfSight = 180f;
	public bool checkingRange = false;
	
	private Vector3 directionToTarget;
	private float angleToTarget;
	private float distanceToTarget;
	
	private Transform playerPosition;
	private GameObject player;
	
	public virtual void Awake ()
	{
		playerPosition = GameObject.Find("targetLookAt").transform;
		// The player is looked up by the selected player's name followed by "(Clone)".
		player = GameObject.Find(GameManager.Instance.selectedPlayer.name + "(Clone)");

		StartCoroutine(Search());
	}
	
	public virtual IEnumerator Search()
	{
		LastState = State;
		State = HandState.Searching;
		
		StartCoroutine(CheckRange());
		
		yield break;
	}
	
	public virtual IEnumerator CheckRange()
	{
		// Stays true while this loop runs and is reset once State leaves Searching.
		checkingRange = true;
		
		animation["idle"].speed = 0.33f;
		animation.CrossFade("idle", 0.66f);
		
		while(State == HandState.Searching)
		{
			directionToTarget = CalculateVectorToTargetHorizontalPlane(this.transform, playerPosition);
			distanceToTarget = directionToTarget.magnitude;
			angleToTarget = Vector3.Angle(this.transform.forward, new Vector3(directionToTarget.x, 0, directionToTarget.z));
			
			// Reach is attackNearDistance plus the player's radius, so a radius of 0.5 gives a
			// reach of 1.5 units.
			if(distanceToTarget <= attackNearDistance + player.GetComponent<PlayerStats>().radius && angleToTarget < angleOfSight * 0.5f && State != HandState.AttackingNear)
			{
				StartCoroutine(AttackNear());
			}
			
			yield return new WaitForFixedUpdate();
		}
			
		checkingRange = false;
	}
	
	public virtual IEnumerator AttackNear()
	{
		bool attackSend = false;
		float roll = 0;
		bool rollActive = true;
		bool recovering = false;
		
		LastState = State;
		State = HandState.AttackingNear;

		while(State == HandState.AttackingNear)
		{
			directionToTarget = CalculateVectorToTargetHorizontalPlane(this.transform, playerPosition);
			distanceToTarget = directionToTarget.magnitude;
			angleToTarget = Vector3.Angle(this.transform.forward, new Vector3(directionToTarget.x, 0, directionToTarget.z));
			
			// Leaving reach only ends the attack once the palm or punch recovery clip is nearly done.
			if((distanceToTarget >=
			   attackNearDistance + player.GetComponent<PlayerStats>().radius || angleToTarget >
			   angleOfSight * 0.5f) && (animation["recoveryFloorPalm"].normalizedTime >= 0.95f || animation["recoveryFloorPunch"].normalizedTime >= 0.95f))
			{
				// Search sets State back to Searching at once, which ends this loop on its next
				// check and starts a fresh CheckRange.
				StartCoroutine(Search());
			}
			
			// The roll is redrawn only after a recovery clip frees it, so each attack stays in one
			// branch from start to finish.
			if(rollActive) roll = UnityEngine.Random.value;
			
			// Random.value lies between 0 and 1, so values below 0.5 choose the palm attack and
			// the rest choose the punch.
			if(roll >= 0 && roll < 0.5f)
			{
				rollActive = false;
				
				// Starting a clip also resets attackSend, so each swing can deal damage at most
				// once.
				if(!animation.IsPlaying("floorPalm") && !recovering)
				{
					animation["floorPalm"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
					attackSend = false;
					animation.CrossFade("floorPalm");
				}
				
				// The hit is applied past 90% of the clip, and only if the target is still within
				// reach and inside the cone at that moment.
				if(animation["floorPalm"].normalizedTime > 0.9f && !attackSend)
				{
					attackSend = true;
					
					if(distanceToTarget <= attackNearDistance + player.GetComponent<PlayerStats>().radius && angleToTarget < angleOfSight * 0.5f)
					{
						player.GetComponent<PlayerStats>().Damage(str, transform.position);
					}
				}
				
				// Once the clip is 95% done it blends into its recovery clip, and recovering
				// blocks a restart until that clip is nearly over.
				if(animation["floorPalm"].normalizedTime >= 0.95f)
				{
					recovering = true;
					
					animation.CrossFade("recoveryFloorPalm");
				}
				
				// A nearly finished recovery frees the roll, so the next frame picks a new attack.
				if(animation["recoveryFloorPalm"].normalizedTime >= 0.95f)
				{
					recovering = false;
					
					rollActive = true;
				}
			}
			
			if(roll >= 0.5f && roll <= 1)
			{
				rollActive = false;
				
				if(!animation.IsPlaying("floorPunch") && !recovering)
				{
					animation["floorPunch"].speed = UnityEngine.Random.Range(attackLowSpeed, attackHighSpeed);
					attackSend = false;
					animation.CrossFade("floorPunch");
				}
				
				if(animation["floorPunch"].normalizedTime > 0.9f && !attackSend)
				{
					attackSend = true;
					
					if(distanceToTarget <= attackNearDistance + player.GetComponent<PlayerStats>().radius && angleToTarget < angleOfSight * 0.5f)
					{
						player.GetComponent<PlayerStats>().Damage(str, transform.position);
					}
				}
				
				if(animation["floorPunch"].normalizedTime >= 0.95f)
				{
					recovering = true;
					
					animation.CrossFade("recoveryFloorPunch");
				}
				
				if(animation["recoveryFloorPunch"].normalizedTime >= 0.95f)
				{
					recovering = false;
					
					rollActive = true;
				}
			}
			
			yield return null;
		}
	}
	
	public virtual Vector3 CalculateVectorToTarget(Transform a, Transform b) //A = source b  = target
	{
		Vector3 returnValue = new Vector3();
		
		returnValue = b.position - a.position;
		
		return returnValue;
	}
	
	public virtual Vector3 CalculateVectorToTarget(Transform a, Vector3 b) //A = source b  = target
	{
		Vector3 returnValue = new Vector3();
		
		returnValue = b - a.position;
		
		return returnValue;
	}
	
	/// <summary>
	/// Both heights are set to zero, so the distance and angle checks that use this ignore any
	/// vertical offset.
	/// </summary>
	public virtual Vector3 CalculateVectorToTargetHorizontalPlane(Transform a, Transform b) //A = source b  = target
	{
		Vector3 returnValue = new Vector3();
		
		returnValue = new Vector3(b.position.x, 0, b.position.z) - new Vector3(a.position.x, 0, a.position.z);
		
		return returnValue;
	}
	
	public virtual void Main ()
	{
	}
}
