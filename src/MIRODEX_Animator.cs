/*
 * Drives the player character's legacy Animation clips from a per-frame state machine. Update
 * first picks a CharacterState from grounding and MoveDirection, then runs that state's handler.
 * Idle, walk and run handlers cross-fade clips by active weapon type, while attack, charge, damage
 * and death handlers watch each clip's normalizedTime to decide when to call Weapon and when to
 * return to Idle. Other code calls entry points such as Attack, Charge, ReleaseCharge, Damage and
 * Dead to switch State and start clips. The flags attackSend, nextAttackQueue, chargeQueue,
 * charging and charged carry intent between those calls and later frames, and the moveInAnimation
 * coroutine takes over MIRODEX_Motor's speed during a window of a clip.
 */
using System;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MIRODEX_Animator : MonoBehaviour {
	/// <summary>
	/// Set in Awake so other classes can reach this component without a reference; if several
	/// instances wake, the last one wins.
	/// </summary>
	[NonSerialized]public static MIRODEX_Animator Instance;
	//LOCAL VARS
	public Direction MoveDirection = Direction.Stationary;
	public CharacterState State = CharacterState.Idle;
	/// <summary>
	/// Holds the state that was active when Fall switched to Falling.
	/// </summary>
	private CharacterState lastState;
	/// <summary>
	/// Stays true after the first Idle frame, so StageManager.CharacterReady is reported once per
	/// component.
	/// </summary>
	public bool firstIdle = false;

	//ANIMATION RUN TRESHOLD
	public float walkAnimationTreshold = 0.4f;

	//MOVING IN ANIMATION
	public bool movingInAnimation = false;

	//ATTACK
	public int attackId;
	/// <summary>
	/// Set by Attack when a light attack is pressed during step one or two; read when that clip
	/// ends to chain into the next combo step.
	/// </summary>
	public bool nextAttackQueue;
	/// <summary>
	/// Read when an attack clip ends: together with a matching controller attackId and a held
	/// buttonA, it turns the finished attack into Charge instead of Idle.
	/// </summary>
	public bool chargeQueue;

	public bool charging = false;
	public bool charged = false;
	/// <summary>
	/// Latch that lets each clip play trigger its Weapon hit once, even though the handlers run
	/// every frame; it is cleared when the clip ends or the next step starts.
	/// </summary>
	public bool attackSend = false;

	//SOUND
	private AudioSource audioSource;
	
	/// <summary>
	/// Sound pools that PlayAudio picks from at random, so each slot needs a clip assigned; the
	/// delayed overload reads clip.frequency directly.
	/// </summary>
	public AudioClipPlus[] audioLight = new AudioClipPlus[6];
	public AudioClipPlus[] audioHeavy = new AudioClipPlus[6];
	public AudioClipPlus[] audioCrossbow = new AudioClipPlus[3];
	public AudioClipPlus[] audioShoot = new AudioClipPlus[4];
	public AudioClipPlus[] audioDamage = new AudioClipPlus[3];

	/// <summary>
	/// True while a damage sound plays; PlayAudio uses it to keep attack sounds from cutting the
	/// damage sound off.
	/// </summary>
	public bool playingDamage = false;

	public virtual void Awake(){
		Instance = this;

		//SET ANIMATION SPEED
		animation["WalkHeavy"].speed = 1.75f;

		// At speed 3, a ChargeLight clip one second long reaches normalizedTime 1 after about 0.33
		// s, which is when Charging drops back to Idle.
		animation["ChargeLight"].speed = 3;

		animation["Damage"].speed = 2;

		//AUDIO
		audioSource = (AudioSource)transform.FindChild("audioGO").GetComponent(typeof(AudioSource));
	}


	//SET ANIMATION SPEED
	public virtual void SetAnimationSpeed(float speed,Type type ){
		// Speeds are divided by Time.timeScale so that attack clips ignore slow motion. For
		// example, with speed 1 and timeScale 0.5, Attack1Light gets 2.5, which plays at 1.25 in
		// real time.
		if(Weapon.Instance.activeWeapon.type == Type.Light){
			animation["Attack1Light"].speed  = speed*1.25f / Time.timeScale;
			animation["Attack2Light"].speed  = speed*2.5f / Time.timeScale;
			animation["Attack3Light"].speed  = speed*1.5f / Time.timeScale;
		}
		if(Weapon.Instance.activeWeapon.type == Type.Heavy){
			animation["Attack1Heavy"].speed  = speed*1.5f / Time.timeScale;
		}
		if(Weapon.Instance.activeWeapon.type == Type.Gun){
			animation["AttackGun"].speed  = speed*2 / Time.timeScale;
		}
	}

	//MOVE IN ANIMATION
	public virtual IEnumerator moveInAnimation(string ani,float startTime, float endTime, float initalStepSpeed, float endStepSpeed){
		//CREATE ONCE
		if(movingInAnimation) yield break;
		
		//VARS
		float time = 0;
		// SmoothDamp's velocity state, carried from frame to frame for the length of this window.
		float vel = 0;
		
		// Only one moveInAnimation runs at a time. Handlers call it every frame, and any call made
		// while one is running returns at once.
		movingInAnimation = true;
		
		//START VALUE
		MIRODEX_Motor.Instance.moveSpeed = MIRODEX_Motor.Instance.moveSpeed*initalStepSpeed;

		//ANIMATION TIME
		time = animation[ani].length / animation[ani].speed * (endTime-startTime);

		// The bounds are strict. If the clip has not yet reached startTime, the loop is skipped
		// and the speed is reset at once, so the handlers keep calling until the window opens.
		while(animation[ani].normalizedTime > startTime && animation[ani].normalizedTime < endTime ){
			if(MIRODEX_Motor.Instance.fixedMotion == false)
				MIRODEX_Motor.Instance.fixedMotion = true;
			
			// Eases moveSpeed from the scaled start value toward endStepSpeed; a target of 0
			// brings the motion to rest by the window's end.
			MIRODEX_Motor.Instance.moveSpeed = Mathf.SmoothDamp(MIRODEX_Motor.Instance.moveSpeed, endStepSpeed, ref vel, time);			

			yield return null;
		}
		
		MIRODEX_Motor.Instance.fixedMotion = false;
		// Speed is restored from PlayerStats.spd, not from the value held before the call, so any
		// earlier scaling such as Charge's halving is undone here.
		MIRODEX_Motor.Instance.moveSpeed = PlayerStats.Instance.spd;
		movingInAnimation = false;
	}

	/// <summary>
	/// Determining the state first means a change decided this frame is also acted on this frame.
	/// </summary>
	public virtual void Update(){		
		DetermineCurrentState();
		ProcessCurrentState();
	}

	public virtual void DetermineCurrentMoveDirection(){
		// Each axis is tested on its own rather than by vector length. Input of (0.3, 0, 0.3) has
		// length ≈0.42 but is still Walking with the default threshold of 0.4.
		if(Mathf.Abs(MIRODEX_Motor.Instance.MoveVector.x) > walkAnimationTreshold || Mathf.Abs(MIRODEX_Motor.Instance.MoveVector.z) > walkAnimationTreshold){
			MoveDirection = Direction.ForwardRunning;
		}
		else{
				MoveDirection = Direction.ForwardWalking;
		}
		
		// Only an exact zero vector counts as Stationary; a tiny nonzero input stays
		// ForwardWalking.
		if(MIRODEX_Motor.Instance.MoveVector == Vector3.zero)
			MoveDirection = Direction.Stationary;
	}	
	
	/* 
	 * SELECT CORRECT STATE
	 */
	public virtual void DetermineCurrentState(){
		// Dead is final here: no code path in this method or in Dying sets another state.
		if(State == CharacterState.Dead)
				return;
		
		// Leaving the ground starts a fall only from states not on this list, such as Idle,
		// Walking, Running or Sliding, and never while the game is paused.
		if(!MIRODEX_Controller.CharacterController.isGrounded && State != CharacterState.Falling && State != CharacterState.Jumping && State != CharacterState.Landing
           && State != CharacterState.Attacking && State != CharacterState.Attacking2 && State != CharacterState.Attacking3 && State != CharacterState.Charging && State != CharacterState.AttackingCharge && State != CharacterState.Damaging && State != CharacterState.Dead
		   && !GameManager.Instance.pause)
			Fall();
		
		// Only states not on this list are overwritten by the movement direction, so action states
		// run to their own end and Sliding is kept.
		if(State != CharacterState.Falling && State != CharacterState.Jumping && State != CharacterState.Landing
           && State != CharacterState.Attacking && State != CharacterState.Attacking2 && State != CharacterState.Attacking3 && State != CharacterState.Charging && State != CharacterState.AttackingCharge && State != CharacterState.Damaging && State != CharacterState.Dead && State != CharacterState.Sliding)

			
			switch(MoveDirection){
				case Direction.Stationary:
					State = CharacterState.Idle;
					break;
				case Direction.ForwardWalking:
					State = CharacterState.Walking;
					break;
				case Direction.ForwardRunning:
					State = CharacterState.Running;
					break;			
			}
	}	
	
	/* 
	 * BASED ON THE CURRENT STATE
	 */
	public virtual void ProcessCurrentState(){
		// States without a case here, such as Jumping and Sliding, get no per-frame handling.
		switch(State){
			case CharacterState.Idle:
				Idle();
				break;
			case CharacterState.Walking:
				Walking();
				break;
			case CharacterState.Running:
				Running();
				break;
             case CharacterState.Attacking:
				Attacking();
                break;
		    case CharacterState.Attacking2:
                Attacking2();
				break;
            case CharacterState.Attacking3:
                Attacking3();
                break;
			case CharacterState.Charging:
				Charging();
				break;
            case CharacterState.AttackingCharge:
                AttackingCharged();
                break;
			case CharacterState.Falling:
				Falling();
				break;
			case CharacterState.Landing:
				Landing();
				break;				
			case CharacterState.Damaging:
				Damaging();
				break;		
			case CharacterState.Dead:
				Dying();
				break;		
		}

	}	
	
	public virtual void Idle(){
		if(!firstIdle){
			firstIdle = true;
			StageManager.Instance.CharacterReady();
		}
		
		// Idle, Walking and Running set moveable every frame, which undoes the freeze applied by
		// attacks and damage.
		MIRODEX_Motor.Instance.moveable = true;

		if(Weapon.Instance.activeWeapon.type == Type.Light){
			// Fade lengths are scaled by timeScale so they stay constant in real time: at
			// timeScale 0.5, a 0.075 s scaled fade lasts 0.15 s real.
			if(charging || charged)
				animation.CrossFade("IdleChargeLight", 0.15f* Time.timeScale);
			else
				animation.CrossFade("IdleLight", 0.15f* Time.timeScale);
		}
		
		if(Weapon.Instance.activeWeapon.type == Type.Heavy){
			// Both branches use IdleHeavy; only the fade differs, 0.15 while charging or charged
			// and 0.5 otherwise.
			if(charging || charged)
				animation.CrossFade("IdleHeavy", 0.15f* Time.timeScale);
			else
				animation.CrossFade("IdleHeavy", 0.5f* Time.timeScale);
		}

		if(Weapon.Instance.activeWeapon.type == Type.Gun){
			animation.CrossFade("IdleGun", 0.15f* Time.timeScale);
		}
	}

	public virtual void Walking(){
		MIRODEX_Motor.Instance.moveable = true;

		if(Weapon.Instance.activeWeapon.type == Type.Light){
			if(charging || charged)
				animation.CrossFade("WalkChargedLight", 0.15f* Time.timeScale);
			else
				animation.CrossFade("WalkLight", 0.15f* Time.timeScale);
		}
		
		if(Weapon.Instance.activeWeapon.type == Type.Heavy){
			if(charging || charged)
				animation.CrossFade("WalkHeavy", 0.15f* Time.timeScale);
			else
				animation.CrossFade("WalkHeavy", 0.15f* Time.timeScale);
		}

		if(Weapon.Instance.activeWeapon.type == Type.Gun){
			animation.CrossFade("WalkGun", 0.15f* Time.timeScale);
		}
	}

	public virtual void Running (){	
		MIRODEX_Motor.Instance.moveable = true;

		// While charging or charged, the run state uses the walk clips (WalkChargedLight, WalkGun)
		// instead of the run clips.
		if(Weapon.Instance.activeWeapon.type == Type.Light){
			if(charging || charged)
				animation.CrossFade("WalkChargedLight", 0.15f* Time.timeScale);
			else
				animation.CrossFade("RunLight", 0.15f* Time.timeScale);
		}
		
		if(Weapon.Instance.activeWeapon.type == Type.Heavy){
			if(charging || charged)
				animation.CrossFade("WalkHeavy", 0.15f* Time.timeScale);
			else
				animation.CrossFade("WalkHeavy", 0.15f* Time.timeScale);
		}

		if(Weapon.Instance.activeWeapon.type == Type.Gun){
			if(charging || charged)
				animation.CrossFade("WalkGun", 0.15f* Time.timeScale);
			else
				animation.CrossFade("RunGun", 0.15f* Time.timeScale);
		}
	}


	//ATTACK	
	public virtual void Attacking(){
		// Movement input is frozen here; any motion during the swing comes from moveInAnimation
		// through fixedMotion.
		MIRODEX_Motor.Instance.moveable = false;

		if(Weapon.Instance.activeWeapon.type == Type.Light){
			// Between 33% and 60% of the clip, the character steps at 0.4× speed, easing to a
			// stop.
			StartCoroutine(moveInAnimation("Attack1Light", 0.33f,0.6f,0.4f,0));

			// The hit is sent once the swing passes 60%; attackSend keeps later frames from
			// sending it again.
			if(animation["Attack1Light"].normalizedTime > 0.6f && attackSend == false){
				attackSend = true;
				Weapon.Instance.StartCoroutine(Weapon.Instance.Attack());
			}

			//ATTACK COLLISION AND TRAIL RUN
			if(animation["Attack1Light"].normalizedTime > 0.3f && animation["Attack1Light"].normalizedTime < 0.9f)
				Weapon.Instance.TrailOn();
			else
				Weapon.Instance.TrailOff();

			//END ATTACK
			if(animation["Attack1Light"].normalizedTime > 1 ){
				//CHARGED ATTACK
				if(chargeQueue && MIRODEX_Controller.Instance.attackId == attackId && MIRODEX_Controller.Instance.buttonA){
					// A charge request takes priority over a queued combo step.
					chargeQueue = false;
					Charge();
				}

				//NEXT ATTAK
				else if(nextAttackQueue){
					// Attack2 runs while State is still Attacking, which its guard allows; the
					// queue and latch are cleared afterwards for the new step.
					Attack2();
					nextAttackQueue = false;
					attackSend = false;
				}
				else{
					chargeQueue = false;
					attackSend = false;
					State = CharacterState.Idle;
				}
			}
		}

		if(Weapon.Instance.activeWeapon.type == Type.Heavy){
			// Two step windows run on the heavy swing. While the first is running,
			// movingInAnimation makes the second call return, so the 0.64 to 0.76 lunge only
			// starts once the first window has finished.
			StartCoroutine(moveInAnimation("Attack1Heavy", 0,0.4f,0.63f,0.8f));
			StartCoroutine(moveInAnimation("Attack1Heavy", 0.64f,0.76f,3,0));

			// The heavy hit lands late, at 90% of the clip.
			if(animation["Attack1Heavy"].normalizedTime > 0.9f && attackSend == false){
				attackSend = true;
				Weapon.Instance.StartCoroutine(Weapon.Instance.Attack());
			}
			
			//ATTACK COLLISION AND TRAIL RUN
			if(animation["Attack1Heavy"].normalizedTime > 0 && animation["Attack1Heavy"].normalizedTime < 0.9f)
				Weapon.Instance.TrailOn();
			else
				Weapon.Instance.TrailOff();
			
			//END ATTACK
			if(animation["Attack1Heavy"].normalizedTime > 1){

				//CHARGED ATTACK
				if(chargeQueue && MIRODEX_Controller.Instance.attackId == attackId && MIRODEX_Controller.Instance.buttonA){
					chargeQueue = false;
					Charge();
				}

				else{
					chargeQueue = false;
					attackSend = false;
					State = CharacterState.Idle;
				}
			}
		}

		if(Weapon.Instance.activeWeapon.type == Type.Gun){
			// The gun fires almost as soon as the clip starts, just past 1%.
			if(animation["AttackGun"].normalizedTime > 0.01f && attackSend == false){
				attackSend = true;
				Weapon.Instance.AttackGun();
			}

			//END ATTACK
			if(animation["AttackGun"].normalizedTime >= 1){
				// The weapon with this exact name is swapped back to lastActiveWeaponID after its
				// shot; every other gun reloads.
				if(Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher")
					Weapon.Instance.SetActiveWeapon(Weapon.Instance.lastActiveWeaponID);
				else
					Weapon.Instance.GunLoad();
			
				//CHARGED ATTACK
				if(chargeQueue && MIRODEX_Controller.Instance.attackId == attackId && MIRODEX_Controller.Instance.buttonA){
					chargeQueue = false;
					Charge();
				}
				else{
					chargeQueue = false;
					attackSend = false;
					State = CharacterState.Idle;
				}
			}
		}
	}
	
	public virtual void Attacking2(){
		MIRODEX_Motor.Instance.moveable = false;
		// Clearing chargeQueue here means only the first combo step can lead into a charge.
		chargeQueue = false;

        // The step runs from the clip's start to 60%, at the current speed and easing to zero.
        StartCoroutine(moveInAnimation("Attack2Light", 0, 0.6f, 1, 0));
		
		if(animation["Attack2Light"].normalizedTime > 0.5f && attackSend == false){
			attackSend = true;
			Weapon.Instance.StartCoroutine(Weapon.Instance.Attack());
		}
		
		//ATTACK COLLISION AND TRAIL RUN
		if(animation["Attack2Light"].normalizedTime > 0 && animation["Attack2Light"].normalizedTime < 0.9f)
			Weapon.Instance.TrailOn();
		else
			Weapon.Instance.TrailOff();
		
		
		//END ATTACK
		if(animation["Attack2Light"].normalizedTime > 1 ){
			
			//NEXT ATTAK
			if(nextAttackQueue){
				// Second step chains into the third and last step when another press was queued.
				Attack3();
				nextAttackQueue = false;
				attackSend = false;
			}
			else{
				attackSend = false;
				State = CharacterState.Idle;
			}
		}
	}

    public virtual void Attacking3(){
        MIRODEX_Motor.Instance.moveable = false;
		chargeQueue = false;

        // The third step moves at 0.4× speed over the first 70% of its clip.
        StartCoroutine(moveInAnimation("Attack3Light", 0, 0.7f, 0.4f, 0));
		
		if(animation["Attack3Light"].normalizedTime > 0.75f && attackSend == false){
			attackSend = true;
			Weapon.Instance.StartCoroutine(Weapon.Instance.Attack());
		}
		
		//ATTACK COLLISION AND TRAIL RUN
		if(animation["Attack3Light"].normalizedTime > 0.5f && animation["Attack3Light"].normalizedTime < 1)
			Weapon.Instance.TrailOn();
		else
			Weapon.Instance.TrailOff();
		
		
		//END ATTACK
		if(animation["Attack3Light"].normalizedTime > 1.1f ){
			// This step waits until normalizedTime passes 1.1 before returning to Idle, later than
			// the 1.0 used by the other steps.
			attackSend = false;
			State = CharacterState.Idle;
		}
	}
	
	public virtual void Charging(){
		// Three clocks can each end the charge pose: ChargeLight by normalized time, ChargeHeavy
		// after 0.3 s of clip time, and AttackGun after 1 s of clip time.
		if(animation["ChargeLight"].normalizedTime > 1)
			State = CharacterState.Idle;
		
		if(animation["ChargeHeavy"].time > 0.3f)
			State = CharacterState.Idle;
		
		if(animation["AttackGun"].time > 1)
			State = CharacterState.Idle;
	}
	
	public virtual void AttackingCharged(){
		if(Weapon.Instance.activeWeapon.type == Type.Light){
			//START ATTACK
			if(animation["AttackChargeLight"].normalizedTime > 0.5f && attackSend == false){
				attackSend = true;
				Weapon.Instance.StartCoroutine(Weapon.Instance.Attack());
			}
			
			//ATTACK COLLISION AND TRAIL RUN
			if(animation["AttackChargeLight"].normalizedTime > 0.2f && animation["AttackChargeLight"].normalizedTime < 1)
				Weapon.Instance.TrailOn();
			else
				Weapon.Instance.TrailOff();
			
			//END ATTACK
			if(animation["AttackChargeLight"].normalizedTime > 1){
				attackSend = false;
				State = CharacterState.Idle;
			}
		}

		if(Weapon.Instance.activeWeapon.type == Type.Heavy){
            StartCoroutine(moveInAnimation("AttackChargeHeavy", 0.29f, 0.7f, 1, 0));

			// The charged heavy hit is sent at two thirds of the clip.
			if(animation["AttackChargeHeavy"].normalizedTime > 0.666f && attackSend == false){
				attackSend = true;
				Weapon.Instance.StartCoroutine(Weapon.Instance.Attack());
			}
			
			//ATTACK COLLISION AND TRAIL RUN
			if(animation["AttackChargeHeavy"].normalizedTime > 0.3f && animation["AttackChargeHeavy"].normalizedTime < 0.9f)
				Weapon.Instance.TrailOn();
			else
				Weapon.Instance.TrailOff();
			
			//END ATTACK
			if(animation["AttackChargeHeavy"].normalizedTime > 1){
				attackSend = false;
				State = CharacterState.Idle;
			}

		}

		if(Weapon.Instance.activeWeapon.type == Type.Gun){
			// The gun branch only fires AttackGunCharged once per latch and does not check clip
			// time.
			if(attackSend == false){
				attackSend = true;
				Weapon.Instance.StartCoroutine(Weapon.Instance.AttackGunCharged());
			}
		}
	}
	
	public virtual void Damaging(){
		// With Damage at speed 2, this frees the character after half the clip's authored length.
		if(animation["Damage"].normalizedTime > 1)
			State = CharacterState.Idle;
	}
	
	public virtual void Dying(){
		// While DeadBack plays, the body moves at −1.25× speed from 23% to 50% of the clip, easing
		// toward −0.1.
		if(animation.IsPlaying("DeadBack")){
            StartCoroutine(moveInAnimation("DeadBack", 0.233f, 0.5f, -1.25f, -0.1f));
			
			// Once the fall clip finishes, it blends into the looping head-cycle clip.
			if(animation["DeadBack"].normalizedTime > 1)
				animation.CrossFade("DeadBackHeadCycle", 0.3f* Time.timeScale);
		}
		
		if(animation.IsPlaying("DeadFront")){
            StartCoroutine(moveInAnimation("DeadFront", 0.2666f, 0.7f, 1, 0.1f));
		}
	}
	
	public virtual void Falling(){
		MIRODEX_Motor.Instance.moveable = true;
		
		// Grounding ends the fall, and Landing then passes straight to Idle on the next processed
		// frame.
		if(MIRODEX_Controller.CharacterController.isGrounded)
			State = CharacterState.Landing;	
	}	
	
	public virtual void Landing(){
		State = CharacterState.Idle;	
	}
	
	
	/// <summary>
	/// Entry point for a new attack, dispatched by active weapon type.
	/// </summary>
	public virtual void Attack(){
		if(Weapon.Instance.activeWeapon.type == Type.Light){
			// A light combo only starts from a free state; a press during step one or two just
			// queues the next step, and a press during step three is dropped.
			if(State != CharacterState.Falling && State != CharacterState.Landing && State != CharacterState.Damaging
				&& State != CharacterState.Attacking && State != CharacterState.Attacking2 && State != CharacterState.Attacking3 && State != CharacterState.AttackingCharge && State != CharacterState.Dead){

				// Stamps the press with the frame number; when the clip ends, it is compared with
				// the controller's attackId so that only the press that started this attack can
				// turn into a charge.
				attackId = Time.frameCount;
				
				State = CharacterState.Attacking;
				Weapon.Instance.PreAttack();

				// Stop then Play restarts the clip from zero even if it was still running.
				animation.Stop("Attack1Light");
				animation.Play("Attack1Light");
			
				StartCoroutine(PlayAudio(audioLight));
			}
			else if(State == CharacterState.Attacking || State == CharacterState.Attacking2){
				nextAttackQueue = true;
			}
		}

		
		if(Weapon.Instance.activeWeapon.type == Type.Heavy){
			// The heavy guard lists fewer states, so a heavy attack can start from Damaging,
			// Charging or AttackingCharge.
			if(State != CharacterState.Falling && State != CharacterState.Landing && State != CharacterState.Attacking && State != CharacterState.Dead){
				
				attackId = Time.frameCount;
				
				State = CharacterState.Attacking;
				Weapon.Instance.PreAttack();
				
				animation.Stop("Attack1Heavy");
				animation.Play("Attack1Heavy");
				
				// The swing sound is delayed by 30% of the clip's length.
				StartCoroutine(PlayAudio(audioHeavy,"Attack1Heavy",0.3f));
			}
		}

		if(Weapon.Instance.activeWeapon.type == Type.Gun){
			if(State != CharacterState.Falling && State != CharacterState.Landing && State != CharacterState.Attacking && State != CharacterState.AttackingCharge  && State != CharacterState.Dead){
				attackId = Time.frameCount;
				
				State = CharacterState.Attacking;
				
				animation.Stop("AttackGun");
				animation.Play("AttackGun");

				// The sound depends on activeWeaponID: 10 uses the crossbow pool, 11 and 12 use
				// the shoot pool, and any other ID plays no sound here.
				if(Weapon.Instance.activeWeaponID == 10)
					StartCoroutine(PlayAudio(audioCrossbow));
				if(Weapon.Instance.activeWeaponID == 11 || Weapon.Instance.activeWeaponID == 12)
					StartCoroutine(PlayAudio(audioShoot));
			}
		}
	}
	
	public virtual void Attack2(){
		// Plays the clip without Stop, so a clip still running is not rewound.
		if(State != CharacterState.Falling && State != CharacterState.Landing && State != CharacterState.Damaging  && State != CharacterState.Attacking2){
			State = CharacterState.Attacking2;
			Weapon.Instance.PreAttack();
			animation.Play("Attack2Light");
			
			StartCoroutine(PlayAudio(audioLight));
		}
	}
	
	public virtual void Attack3(){
		if(State != CharacterState.Falling && State != CharacterState.Landing && State != CharacterState.Damaging  && State != CharacterState.Attacking3){
			State = CharacterState.Attacking3;
			Weapon.Instance.PreAttack();

			animation.Play("Attack3Light");
			
			StartCoroutine(PlayAudio(audioLight,"Attack3Light",0.35f));
		}
		
	}
	
	/// <summary>
	/// Charge also halves the current moveSpeed, until moveInAnimation or another reset restores it
	/// from PlayerStats.spd.
	/// </summary>
	public virtual void Charge(){
		if(State != CharacterState.Falling && State != CharacterState.Landing && State != CharacterState.Damaging && State != CharacterState.Charging){
			State = CharacterState.Charging;

			//ALLOW CHAGE MOVE
			MIRODEX_Motor.Instance.moveSpeed = MIRODEX_Motor.Instance.moveSpeed*0.5f;

			//CHARGE
			charging = true;
			attackSend = false;
			
			//START CHARGE HUD
			PlayerStats.Instance.StartCoroutine(PlayerStats.Instance.StartCharge());
			
			// Only the light and heavy weapons have a charge clip; a gun charge changes state but
			// starts no clip.
			if(Weapon.Instance.activeWeapon.type == Type.Light){
				animation.Play("ChargeLight");
			}
			
			if(Weapon.Instance.activeWeapon.type == Type.Heavy){
				animation.Play("ChargeHeavy");
			}

		}

	}
	
	/// <summary>
	/// The ifs run in sequence and each sees the previous one's effect. Releasing while Charging
	/// with charging set resets the charge and sets Idle, so the next if attacks at once. If
	/// charged is also set, AttackCharged then runs and replaces that state.
	/// </summary>
	public virtual void ReleaseCharge(){
		if(State != CharacterState.Falling && State != CharacterState.Landing){
			
			//RESET CHARGE
			if(State == CharacterState.Charging){
				PlayerStats.Instance.ResetCharge();
				State = CharacterState.Idle;
			}
			if(State != CharacterState.Charging && charging){
				PlayerStats.Instance.ResetCharge();
				Attack();
			}
			if(charged){
				PlayerStats.Instance.ResetCharge();
				AttackCharged();
			}			
		}
	}

	public virtual void AttackCharged(){
		// The motor is frozen even when the guard below rejects the charged attack.
		MIRODEX_Motor.Instance.moveable = false;

		if(State != CharacterState.Falling && State != CharacterState.Landing && State != CharacterState.Damaging && State != CharacterState.AttackingCharge){
			State = CharacterState.AttackingCharge;

			if(Weapon.Instance.activeWeapon.type == Type.Light){
				//ATTACK
				Weapon.Instance.PreAttack();
				
				animation.Play("AttackChargeLight");
			}
			
			if(Weapon.Instance.activeWeapon.type == Type.Heavy){
				//ATTACK
				Weapon.Instance.PreAttack();
				
				animation.CrossFade("AttackChargeHeavy", 0.1f* Time.timeScale);
			}

			if(Weapon.Instance.activeWeapon.type == Type.Gun){
				//ATTACK
				animation.CrossFade("AttackGun", 0.1f* Time.timeScale);
			}

		}

	}
	
	/// <summary>
	/// The hurt sound always plays, even when the current state blocks the hurt reaction.
	/// </summary>
	public virtual void Damage(float angle){
		//PLAY SOUND
		StartCoroutine(PlayAudio(audioDamage));

		// Attacks, falls and an ongoing hurt all absorb the hit animation, and the charge is not
		// reset in those cases.
		if(State != CharacterState.Falling && State != CharacterState.Landing 
			&& State != CharacterState.Attacking  && State != CharacterState.Attacking2  && State != CharacterState.Attacking3  && State != CharacterState.AttackingCharge
			&& State != CharacterState.Damaging){
			
			//FREEZE CHARACTER
			MIRODEX_Motor.Instance.moveable = false;
			
			//STOP TRAIL ON DAMAGE
			if(Weapon.Instance.activeWeapon.type != Type.Gun)
				Weapon.Instance.TrailOff();

			PlayerStats.Instance.ResetCharge();
			State = CharacterState.Damaging;
					
			// Restarts the hurt clip from its start if it is already playing.
			if(animation.IsPlaying("Damage")){
				//RESTART ANIMATION
				animation.Stop("Damage");
				animation.Play("Damage");
			}
			else	
				animation.Play("Damage");	
		}
	}
	
	/// <summary>
	/// Only the range strictly between −90 and 90 picks DeadBack. For example, an angle of 45 plays
	/// DeadBack, while 90 or −120 plays DeadFront.
	/// </summary>
	public virtual void Dead(float angle){
		//FREEZE CHARACTER		
		MIRODEX_Motor.Instance.moveable = false;

		//STOP TRAIL ON DAMAGE
		if(Weapon.Instance.activeWeapon.type != Type.Gun)
			Weapon.Instance.TrailOff();

		PlayerStats.Instance.ResetCharge();
		State = CharacterState.Dead;
		
		if(angle > -90 && angle < 90)
			animation.Play("DeadBack");
		else
			animation.Play("DeadFront");
	}
	
	/// <summary>
	/// Called from DetermineCurrentState when the character leaves the ground in a free state.
	/// </summary>
	public virtual void Fall(){
		lastState = State;
		State = CharacterState.Falling;
	}

	public virtual IEnumerator PlayAudio(AudioClipPlus[] audio){
		// A damage sound takes priority: other sounds are skipped while it plays, but a new damage
		// sound can still replace it.
		if(playingDamage && audio != audioDamage)
			yield break;
		
		if(audio == audioDamage)
			playingDamage = true;
		
		// The integer Range excludes its upper bound, so the index runs from 0 to Length−1; an
		// empty pool would make the lookup throw.
		int selectedAudio = UnityEngine.Random.Range(0,audio.Length);	
		
		audioSource.clip = audio[selectedAudio].audio;
		audioSource.volume = audio[selectedAudio].volume;
		audioSource.Play();

		if(audio == audioDamage){
			// Keeps the flag up for the clip's full length before letting other sounds play again.
			yield return new WaitForSeconds(audioSource.clip.length);
			playingDamage = false;
		}
	}
	public virtual IEnumerator PlayAudio(AudioClipPlus[] audio, String animationToPlay, float delay){
		// Unlike the other overload, this one is skipped while the flag is set even for damage
		// sounds.
		if(playingDamage)
			yield break;
		
		if(audio == audioDamage)
			playingDamage = true;

		int selectedAudio = UnityEngine.Random.Range(0,audio.Length);
		
		audioSource.clip = audio[selectedAudio].audio;
		audioSource.volume = audio[selectedAudio].volume;
		// The delay is the clip's sample rate × the animation's length × the fraction. A 44100 Hz
		// clip with a 1 s Attack1Heavy and a fraction of 0.3 gives 13230, so the sound starts 30%
		// into the swing.
		audioSource.Play((ulong)(audioSource.clip.frequency * animation[animationToPlay].length * delay));
		
		if(audio == audioDamage){
			yield return new WaitForSeconds(audioSource.clip.length);
			playingDamage = false;
		}
	}
}
