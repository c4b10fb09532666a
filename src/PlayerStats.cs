/*
 * Keeps the player's health, strength, movement speed and timed buffs in one component, reached
 * through the static Instance set in Awake. Speed changes go to the motor's moveSpeed and health
 * changes go to the GUI life bar. Damage that empties health hands off to the animator and the
 * stage manager. Light and heavy modes rescale spd by a ratio, so an active speed buff survives a
 * switch. Each buff coroutine records its start time before checking its flag, so calling it again
 * while active only restarts the countdown.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerStats : MonoBehaviour {
	
	public int hp;
	public int hpMax = 100;
	public float str = 10;
	public float spd = 1.5f;  //Speed of the character
	
	public float radius = 0.2f;
	
	public float height = 0.8f;
	
	public float lightSpeed = 1.5f;
	
	public float heavySpeed = 1f;
	
	public bool lightSpd = false;
	
	public bool heavySpd = false;
	
	public float currentSpeed;
	
	public bool speedUp = false;//attribute used to terminate the speedUp coroutine correctly
	
	public float speedUpQuantity = -1;
	
	public bool invulnerable = false;//Make the player invulnerable for some time
	
	public float invulnerableTime = 0.5f;
	
	private float startTimeSpeedUp;//start time of the speedUp coroutine
	
	private float startTimeDefenseUp;//start time of the defenseUp coroutine
	
	public bool defense = false;//attribute used to terminate the defenseUp coroutine correctly
	
	public float defenseDamageMultiplicator = 0.5f;
	
	//Helmet
	public GameObject helmetPrefab;
	
	private GameObject helmetInstance;
	
	public GameObject headBone;
	
	[System.NonSerialized]
	public static PlayerStats Instance;
	
	
	public virtual void Awake () {
		
		Instance = this;
	}
	
	public virtual void Start () {
		hp = hpMax;
	}
	
	//This coroutine controls the charge level of the current weapon, it controls the percentage of the charge bar
	//and alert when the weapon is fully charged
	public virtual IEnumerator StartCharge () {
		float startTime = Time.time;
		float timePercentage;
		while(MIRODEX_Animator.Instance.charging) {
			if(Time.timeScale != 0){
				// Percentage of the charge time elapsed: with chargeTime 2 and timeScale 1, one
				// second gives 50. Nothing is computed while timeScale is zero, so the divisor is
				// never zero.
				timePercentage = ((Time.time-startTime)*100)/(Weapon.Instance.activeWeapon.chargeTime*Time.timeScale);
				GUIManager.Instance.chargeBar.setPercentage(timePercentage);
				// Once the full charge time passes, charging turns into charged, the bar glows and
				// the coroutine ends.
				if(Time.time > startTime+Weapon.Instance.activeWeapon.chargeTime*Time.timeScale){
					MIRODEX_Animator.Instance.charging = false;
					MIRODEX_Animator.Instance.charged = true;
					GUIManager.Instance.chargeBar.Glow();
					yield break;
				}
			}

			yield return null;
		}
	}
	
	public virtual void ResetCharge () {
		GUIManager.Instance.chargeBar.setPercentage(0);
		MIRODEX_Animator.Instance.charging = false;
		MIRODEX_Animator.Instance.charged = false;
		GUIManager.Instance.chargeBar.UnGlow();
		
		// Restores full motor speed, because the charging and charged states run the motor at half
		// of spd.
		MIRODEX_Motor.Instance.moveSpeed = Instance.spd;
	}
	
	public virtual void SetLightSpeed () {
		if(lightSpd == true) return;
		
		// With no mode chosen yet, spd takes the base value. Otherwise it is scaled by the ratio,
		// so a multiplier is kept: heavy 1 buffed to 2 becomes 2*1.5/1 = 3.
		if(lightSpd == false && heavySpd == false){
			spd = lightSpeed;
			MIRODEX_Motor.Instance.moveSpeed = spd;
			lightSpd = true;
			heavySpd = false;
		}	
		else{
			lightSpd = true;
			heavySpd = false;
			spd = spd*(lightSpeed/heavySpeed);
			if(MIRODEX_Animator.Instance.charging || MIRODEX_Animator.Instance.charged)
				MIRODEX_Motor.Instance.moveSpeed = spd*0.5f;
			else
				MIRODEX_Motor.Instance.moveSpeed = spd;
		}
	}
	
	public virtual void SetHeavySpeed () {
		if(heavySpd == true) return;
		
		if(lightSpd == false && heavySpd == false){
			spd = heavySpeed;
			MIRODEX_Motor.Instance.moveSpeed = spd;
			lightSpd = false;
			heavySpd = true;
		}	
		else{
			lightSpd = false;
			heavySpd = true;
			spd = spd*(heavySpeed/lightSpeed);
			if(MIRODEX_Animator.Instance.charging || MIRODEX_Animator.Instance.charged)
				MIRODEX_Motor.Instance.moveSpeed = spd*0.5f;
			else
				MIRODEX_Motor.Instance.moveSpeed = spd;
		}
	}	
	
	public virtual void Damage (int baseDamage, Vector3 attackposition){
		if(MIRODEX_Animator.Instance.State != CharacterState.Dead){
			Vector3 attackDir = transform.position-attackposition;
			
			// Zero degrees means the attacker stands in front of the player and 180 means directly
			// behind; the animator receives this angle.
			float hitAngle = Vector3.Angle(-transform.forward,attackDir);
			
			if(defense==true)
				hp = (int)Mathf.Clamp(hp - baseDamage*defenseDamageMultiplicator, 0, hpMax);
			else
				hp = Mathf.Clamp(hp - baseDamage, 0, hpMax);
			UpdateLifeBar();
			if(hp == 0){
				MIRODEX_Animator.Instance.Dead(hitAngle);
				StageManager.Instance.StartCoroutine(StageManager.Instance.PlayerDead());
			}
			else
				MIRODEX_Animator.Instance.Damage(hitAngle);	
		}	
	}
	
	
	public virtual void Heal (int baseHeal){
		if(MIRODEX_Animator.Instance.State != CharacterState.Dead){
			hp = Mathf.Clamp(hp + baseHeal, 0, hpMax);
			UpdateLifeBar();
		}
		
	}
	
	
	//WEAPONS
	
	public virtual IEnumerator StrengthUp (float time, float quantity) {
		// Each call adds and later removes only its own quantity, so overlapping boosts stack and
		// then unwind one by one.
		str += quantity;
		yield return new WaitForSeconds(time);
		str -= quantity;
	}
	
	public virtual IEnumerator SpeedUp (float time, float quantity) {
		// Stamping the time before the guard lets a repeat call extend a boost that is already
		// running.
		startTimeSpeedUp = Time.time;
		if(speedUp == true)//If I'm already charging speed I just update the currentSpeedTime and quit this coroutine
			yield break;

		speedUp = true;
		speedUpQuantity = quantity;
		
		float previousSpeed = spd;
		
		spd = spd*quantity;//Increse of the actual speed
		
		MIRODEX_Motor.Instance.moveSpeed = spd;
		
		// currentStep is 1/quantity, so dividing animation speeds by it multiplies them: quantity
		// 1.5 turns speed 1 into 1.5, matching the faster movement.
		float currentStep = previousSpeed/spd;
		
		animation["WalkChargedLight"].speed = animation["WalkChargedLight"].speed/currentStep;
		animation["WalkLight"].speed = animation["WalkLight"].speed/currentStep;
		animation["RunLight"].speed = animation["RunLight"].speed/currentStep;
		animation["WalkHeavy"].speed = animation["WalkHeavy"].speed/currentStep;
		animation["WalkGun"].speed = animation["WalkGun"].speed/currentStep;
		animation["RunGun"].speed = animation["RunGun"].speed/currentStep;
		
		// The loop ends when the time window passes or when speedUp is cleared elsewhere; either
		// way, the boost is undone below.
		while(speedUp == true){
			if(Time.time > startTimeSpeedUp+time){
				break;
			}
			yield return null;
		}
		
		// Dividing by the same quantity removes the boost even if a light/heavy switch rescaled
		// spd in the meantime, because that switch only multiplies by a ratio.
		spd = spd/quantity;
		MIRODEX_Motor.Instance.moveSpeed = spd;
		
		animation["WalkChargedLight"].speed = animation["WalkChargedLight"].speed*currentStep;
		animation["WalkLight"].speed = animation["WalkLight"].speed*currentStep;
		animation["RunLight"].speed = animation["RunLight"].speed*currentStep;
		animation["WalkHeavy"].speed = animation["WalkHeavy"].speed*currentStep;
		animation["WalkGun"].speed = animation["WalkGun"].speed*currentStep;
		animation["RunGun"].speed = animation["RunGun"].speed*currentStep;
		
		speedUp = false;
	}
	
	
	/// <summary>
	/// Divides every animation state's speed, so calling this and SetAnimationSpeedDown with the
	/// same quantity cancels out.
	/// </summary>
	public virtual void SetAnimationSpeedUp (float quantity) {
		foreach(AnimationState state in animation){
			state.speed = state.speed/quantity;
		}	
	}
	public virtual void SetAnimationSpeedDown (float quantity) {
		foreach(AnimationState state in animation){
			state.speed = state.speed*quantity;
		}	
	}
	
	public virtual IEnumerator DefenseUp (float time, float quantity) {
		startTimeDefenseUp = Time.time;
		if(defense == true) {//If the defense is already up I just update the start time and quit this coroutine
			yield break;
		}
		
		// The multiplier stays set after the buff ends, but Damage applies it only while defense
		// is true.
		defenseDamageMultiplicator = quantity;
		
		helmetInstance = Instantiate(helmetPrefab, headBone.transform.position, headBone.transform.rotation) as GameObject;
		// Parented to the head bone so the helmet follows head animation until it is destroyed.
		helmetInstance.transform.parent = headBone.transform;
			
		defense = true;
		
		while(defense == true) {
			if(Time.time > startTimeDefenseUp+time){
				break;
			}

			yield return null;
		}
		
		Destroy(helmetInstance);
		
		defense = false;
	}
	
	
	
	
	//GUI
	public virtual void UpdateLifeBar () {
		// Converts to float before dividing, so integer division does not round the result to
		// zero: 45 of 100 gives 45.
		GUIManager.Instance.lifeBar.setPercentage(UnityScript.Lang.UnityBuiltins.parseFloat(hp)/UnityScript.Lang.UnityBuiltins.parseFloat(hpMax)*100);
	}

	public virtual void Main () {}
}
