/*
 * Drops a pickup onto the ground beneath it, spins it there, and applies its effect when the
 * player touches it. Start launches Fall, which lands the object and chains into OnGround;
 * OnGround spawns a marker that ScalePlane grows and, for temporal pickups, later starts
 * ScaleDown, which ends in DeleteTimeUp. Action runs on a player trigger or on the downward player
 * ray during the fall, and picks the effect by tag and by the instance name. The taken flag, set
 * by Action or Delete, stops the effect from being applied twice.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Item : MonoBehaviour {
	/// <summary>
	/// Added to the downward speed each fixed step, scaled by fixedDeltaTime, so the fall speeds up
	/// over time.
	/// </summary>
	public float acceleration = 0.04f;
	public bool falling;
	/// <summary>
	/// Height of the pivot above the ground hit point once landed; the marker is also placed
	/// relative to this.
	/// </summary>
	public float pivotShift = 0.26f;
	public float planeEffectShift = 0.05f;
	public float rayLenght = 10;
	public float checkPlayerRayLenght = 0.2f;
	public int rotationSpeed = 45;
	public bool rotating;
	public float maxScaleSize;
	public float scaleTime;
	public bool scaling;
	public bool temporal;
	public float lifeTime = 10;
	public float scaleDownTime = 3;
	public bool scalingDown;
	public GameObject itemPlaneEffectPrefab;
	public float itemPlaneEffectShift;
	public float itemPlaneEffectMaxScale;
	/// <summary>
	/// Created in OnGround and resized by ScalePlane and ScaleDown; it stays null if the item never
	/// lands, which is why the delete paths check it before destroying.
	/// </summary>
	private GameObject itemPlaneEffectInstance;
	public float partSystemShift = 0.2f;
	public GameObject partSystemPrefab;
	private GameObject partSystemInstance;
	public AudioClipPlus[] audioGet = new AudioClipPlus[1];
	/// <summary>
	/// Guards Action so the effect is applied at most once even when several Action coroutines are
	/// started.
	/// </summary>
	private bool taken;
	public virtual void Awake()
	{
	}
	public virtual void Start()
	{
		StartCoroutine(Fall());
	}
	/// <summary>
	/// Casts one ray down against the "Scenario" layer and, if nothing lies within rayLenght,
	/// returns at once: the item then never moves, never starts OnGround and shows no marker.
	/// </summary>
	public virtual IEnumerator Fall()
	{
		Vector3 moveVector = new Vector3(0, 0, 0);
		RaycastHit hit = new RaycastHit();
		RaycastHit hit2 = new RaycastHit();
		if (Physics.Raycast(transform.position, -Vector3.up, out hit, rayLenght, CalculateLayerMask("Scenario")))
		{
			falling = true;
			while (falling)
			{
				// On a frame where timeScale equals this exact value the item does not move but
				// the loop still waits for the next fixed step.
				if (Time.timeScale != 0.000001f)
				{
					// Speed grows linearly: with acceleration 0.04 and a fixedDeltaTime of 0.02
					// the step gains 0.0008 downward, so after 10 steps the item moves 0.008 per
					// step.
					moveVector = new Vector3(0, moveVector.y - (acceleration * Time.fixedDeltaTime), 0);
					transform.Translate(moveVector);
					// A short ray below the item can start Action before it lands; this can start
					// a new coroutine on every step, and the taken flag in Action keeps it from
					// applying twice.
					if (Physics.Raycast(transform.position, -transform.up, out hit2, checkPlayerRayLenght, CalculateLayerMask("Player"))) StartCoroutine(Action());
					// The landing height comes from the single ray cast before the loop, so it is
					// not refreshed if the ground changes while falling.
					if (transform.position.y <= hit.point.y + pivotShift)
					{
						falling = false;
						// Snaps to the landing height so an overshoot from the last step leaves no
						// gap or overlap with the ground.
						float groundedY = hit.point.y + pivotShift;
						Vector3 position = transform.position;
						position.y = groundedY;
						transform.position = position;
					}
				}
				yield return new WaitForFixedUpdate();
			}
			StartCoroutine(OnGround());
		}
	}
	public virtual IEnumerator OnGround()
	{
		float startTime = Time.time;
		rotating = true;
		// The marker sits (pivotShift - planeEffectShift) below the item's centre, plus random
		// jitter of up to planeEffectShift either way: with 0.26 and 0.05 that is 0.21 below,
		// anywhere from 0.16 to 0.26.
		itemPlaneEffectInstance = (GameObject)Instantiate(itemPlaneEffectPrefab, transform.position - Vector3.up * (pivotShift - planeEffectShift) + Vector3.up * Random.Range(-planeEffectShift, planeEffectShift), transform.rotation);
		Quaternion markerRotation = itemPlaneEffectInstance.transform.rotation;
		// Zeroes the raw z and then x components of the copied quaternion, not Euler angles.
		markerRotation.z = 0;
		itemPlaneEffectInstance.transform.rotation = markerRotation;
		Quaternion markerRotation2 = itemPlaneEffectInstance.transform.rotation;
		markerRotation2.x = 0;
		itemPlaneEffectInstance.transform.rotation = markerRotation2;
		StartCoroutine(ScalePlane());
		while (rotating)
		{
			// Turns 0.05 * rotationSpeed degrees every 0.05 seconds: with 45 that is 2.25 degrees
			// per tick, about 45 degrees per second.
			transform.Rotate(Vector3.up * 0.05f * rotationSpeed);
			// For temporal pickups the shrink starts scaleDownTime before lifeTime ends, counted
			// from landing: with 10 and 3 it starts 7 seconds after landing.
			if (Time.time > startTime + lifeTime - scaleDownTime && temporal)
			{
				StartCoroutine(ScaleDown());
				rotating = false;
			}
			yield return new WaitForSeconds(0.05f);
		}
	}
	public virtual IEnumerator ScalePlane()
	{
		// The velocity lives outside the loop because SmoothDamp keeps its state through this ref
		// value between calls.
		float sVel = new float();
		scaling = true;
		while (scaling)
		{
			// Eases the marker's x scale toward maxScaleSize over about scaleTime seconds, then
			// copies x into z so the marker grows evenly in the ground plane.
			float markerX = Mathf.SmoothDamp(itemPlaneEffectInstance.transform.localScale.x, maxScaleSize, ref sVel, scaleTime);
			Vector3 markerScale = itemPlaneEffectInstance.transform.localScale;
			markerScale.x = markerX;
			itemPlaneEffectInstance.transform.localScale = markerScale;
			float markerZ = itemPlaneEffectInstance.transform.localScale.x;
			Vector3 markerScale2 = itemPlaneEffectInstance.transform.localScale;
			markerScale2.z = markerZ;
			itemPlaneEffectInstance.transform.localScale = markerScale2;
			// SmoothDamp only nears its target, so the loop stops at 99 percent of maxScaleSize
			// instead of waiting for an exact match.
			if (itemPlaneEffectInstance.transform.localScale.x >= maxScaleSize * 0.99f) scaling = false;
			yield return new WaitForFixedUpdate();
		}
	}
	public virtual IEnumerator ScaleDown()
	{
		float sVel = new float();
		scalingDown = true;
		while (scalingDown)
		{
			// Eases the item's x scale toward zero over about scaleDownTime, then copies it into y
			// and z so the item shrinks uniformly.
			float itemX = Mathf.SmoothDamp(transform.localScale.x, 0, ref sVel, scaleDownTime);
			Vector3 itemScale = transform.localScale;
			itemScale.x = itemX;
			transform.localScale = itemScale;
			float itemY = transform.localScale.x;
			Vector3 itemScale2 = transform.localScale;
			itemScale2.y = itemY;
			transform.localScale = itemScale2;
			float itemZ = transform.localScale.x;
			Vector3 itemScale3 = transform.localScale;
			itemScale3.z = itemZ;
			transform.localScale = itemScale3;
			// Ties the marker to the item's current scale: an item at scale 0.5 with maxScaleSize
			// 2 gives a marker of 1 in x and z.
			float markerX = maxScaleSize * transform.localScale.x;
			Vector3 markerScale = itemPlaneEffectInstance.transform.localScale;
			markerScale.x = markerX;
			itemPlaneEffectInstance.transform.localScale = markerScale;
			float markerZ = maxScaleSize * transform.localScale.x;
			Vector3 markerScale2 = itemPlaneEffectInstance.transform.localScale;
			markerScale2.z = markerZ;
			itemPlaneEffectInstance.transform.localScale = markerScale2;
			// Deletes once the item's scale falls to 5 percent of maxScaleSize, for example 0.1
			// when maxScaleSize is 2, because SmoothDamp would take a long time to reach zero.
			if (transform.localScale.x <= maxScaleSize * 0.05f)
			{
				scaling = false;
				DeleteTimeUp();
			}
			yield return new WaitForFixedUpdate();
		}
	}
	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player")) StartCoroutine(Action());
	}
	/// <summary>
	/// Runs every physics step while the player stays inside the trigger. A weapon that was refused
	/// during an attack or charge is therefore picked up as soon as those states clear.
	/// </summary>
	public virtual void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("Player")) StartCoroutine(Action());
	}
	/// <summary>
	/// Used when a temporal pickup times out. It removes the marker, lowers the matching Professor
	/// count for the "Item" or "Weapon" tag, and asks Professor to recheck its items before
	/// destroying the object.
	/// </summary>
	public virtual void DeleteTimeUp()
	{
		if (itemPlaneEffectInstance != null) Destroy(itemPlaneEffectInstance);
		if (transform.tag == "Item") Professor.Instance.items = Professor.Instance.items - 1;
		if (transform.tag == "Weapon") Professor.Instance.weapons = Professor.Instance.weapons - 1;
		if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
		Destroy(gameObject);
	}
	/// <summary>
	/// Setting taken here makes any Action coroutine still pending on this object exit at its
	/// guard.
	/// </summary>
	public virtual void Delete()
	{
		taken = true;
		if (itemPlaneEffectInstance != null) Destroy(itemPlaneEffectInstance);
		Destroy(gameObject);
	}
	/// <summary>
	/// Builds a single-bit mask from a layer name. If the name is unknown, NameToLayer returns -1
	/// and C# masks the shift count to 31, so only bit 31 is set.
	/// </summary>
	public virtual int CalculateLayerMask(string name)
	{
		int layer = LayerMask.NameToLayer(name);
		return (1 << layer);
	}
	public virtual IEnumerator Action()
	{
		// A pickup is taken once: Delete, or an item's first Action, marks it taken.
		if (taken) yield break;
		// Items set taken before yielding one frame. Any other Action started in the same frame by
		// the trigger or the ray then stops at the guard.
		if (transform.tag == "Item")
		{
			taken = true;
			yield return null;
			// The effect is chosen by the exact instance name, including "(Clone)", so only
			// instantiated copies of these prefabs match; an item with any other name applies no
			// effect but is still consumed.
			if (transform.name == "apple(Clone)") PlayerStats.Instance.Heal(5);
			if (transform.name == "burger(Clone)") PlayerStats.Instance.Heal(50);
			if (transform.name == "chicken(Clone)") PlayerStats.Instance.Heal(40);
			if (transform.name == "chocolat(Clone)") PlayerStats.Instance.Heal(15);
			if (transform.name == "clock(Clone)") GameManager.Instance.StartCoroutine(GameManager.Instance.TimeCompression(20, 0.5f));
			if (transform.name == "dumbbell(Clone)") PlayerStats.Instance.StartCoroutine(PlayerStats.Instance.StrengthUp(20, 10));
			if (transform.name == "glove(Clone)") PlayerStats.Instance.StartCoroutine(PlayerStats.Instance.StrengthUp(20, 5));
			if (transform.name == "helmet(Clone)") PlayerStats.Instance.StartCoroutine(PlayerStats.Instance.DefenseUp(20, 0.5f));
			if (transform.name == "hourglass(Clone)") GameManager.Instance.StartCoroutine(GameManager.Instance.TimeCompression(10, 0.01f));
			if (transform.name == "icecream(Clone)") PlayerStats.Instance.Heal(30);
			if (transform.name == "muffin(Clone)") PlayerStats.Instance.Heal(25);
			if (transform.name == "pie(Clone)") PlayerStats.Instance.Heal(20);
			if (transform.name == "roller(Clone)") PlayerStats.Instance.StartCoroutine(PlayerStats.Instance.SpeedUp(15, 1.5f));
			if (transform.name == "shoe(Clone)") PlayerStats.Instance.StartCoroutine(PlayerStats.Instance.SpeedUp(15, 1.25f));
			if (transform.name == "watermelon(Clone)") PlayerStats.Instance.Heal(10);
			if (transform.name == "wingedShoe(Clone)") PlayerStats.Instance.StartCoroutine(PlayerStats.Instance.SpeedUp(15, 1.75f));
			// The sound is played by MIRODEX_Animator so it keeps playing after this object is
			// destroyed.
			if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
			Delete();
			// Destroy is deferred until the end of the frame, so this code after Delete still runs
			// on this object.
			Professor.Instance.items = Professor.Instance.items - 1;
			if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
		}
		if (transform.tag == "Weapon")
		{
			// Primary weapons are only swapped while the player is not attacking, taking damage,
			// or in any charge state. Secondary weapons below skip this check.
			if (MIRODEX_Animator.Instance.State != CharacterState.Attacking && MIRODEX_Animator.Instance.State != CharacterState.Attacking2 && MIRODEX_Animator.Instance.State != CharacterState.Attacking3 && MIRODEX_Animator.Instance.State != CharacterState.Damaging && !MIRODEX_Animator.Instance.charged && !MIRODEX_Animator.Instance.charging && !MIRODEX_Animator.Instance.chargeQueue && MIRODEX_Animator.Instance.State != CharacterState.Charging && MIRODEX_Animator.Instance.State != CharacterState.AttackingCharge)
			{
				if (transform.name == "ufoRocketLauncher(Clone)")
				{
					// The rocket launcher is not taken while it is already active. Otherwise it
					// becomes weapon 14 and the rocket bar is reset; this path plays no sound and
					// leaves the Professor weapons count as it is.
					if (Weapon.Instance.activeWeapon.name != "Ufo Rocket Launcher")
					{
						Weapon.Instance.SetActiveWeapon(14);
						Delete();
						StageManager.Instance.ResetRocketBar();
					}
				}
				if (transform.name == "umbrella(Clone)")
				{
					// While the rocket launcher is active, the new weapon's ID goes into
					// lastActiveWeaponID instead of being equipped; for the umbrella that ID is 0.
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 0;
					else
						Weapon.Instance.SetActiveWeapon(0);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "baseballBat(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 1;
					else
						Weapon.Instance.SetActiveWeapon(1);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "swordWood(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 2;
					else
						Weapon.Instance.SetActiveWeapon(2);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "sword(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 3;
					else
						Weapon.Instance.SetActiveWeapon(3);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "katana(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 4;
					else
						Weapon.Instance.SetActiveWeapon(4);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "shovel(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 5;
					else
						Weapon.Instance.SetActiveWeapon(5);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "guitar(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 6;
					else
						Weapon.Instance.SetActiveWeapon(6);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "hammerWood(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 7;
					else
						Weapon.Instance.SetActiveWeapon(7);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "hammer(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 8;
					else
						Weapon.Instance.SetActiveWeapon(8);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "mace(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 9;
					else
						Weapon.Instance.SetActiveWeapon(9);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "crossbow(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 10;
					else
						Weapon.Instance.SetActiveWeapon(10);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "bazooka(Clone)")
				{
					// The bazooka maps to ID 13, while the sniper and gatling below use 11 and 12.
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 13;
					else
						Weapon.Instance.SetActiveWeapon(13);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "sniper(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 11;
					else
						Weapon.Instance.SetActiveWeapon(11);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
				if (transform.name == "gatling(Clone)")
				{
					if (Weapon.Instance.activeWeapon.name == "Ufo Rocket Launcher") Weapon.Instance.lastActiveWeaponID = 12;
					else
						Weapon.Instance.SetActiveWeapon(12);
					if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
					Delete();
					Professor.Instance.weapons = Professor.Instance.weapons - 1;
					if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
				}
			}
			// The four secondary pickups map bombs, spring, decoy and mine to secondary slots 0,
			// 1, 2 and 3.
			if (transform.name == "bombs(Clone)")
			{
				Weapon.Instance.SetActiveSecondaryWeapon(0);
				if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
				Delete();
				Professor.Instance.weapons = Professor.Instance.weapons - 1;
				if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
			}
			if (transform.name == "mine(Clone)")
			{
				Weapon.Instance.SetActiveSecondaryWeapon(3);
				if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
				Delete();
				Professor.Instance.weapons = Professor.Instance.weapons - 1;
				if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
			}
			if (transform.name == "spring(Clone)")
			{
				Weapon.Instance.SetActiveSecondaryWeapon(1);
				if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
				Delete();
				Professor.Instance.weapons = Professor.Instance.weapons - 1;
				if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
			}
			if (transform.name == "decoy(Clone)")
			{
				Weapon.Instance.SetActiveSecondaryWeapon(2);
				if (audioGet != null) MIRODEX_Animator.Instance.StartCoroutine(MIRODEX_Animator.Instance.PlayAudio(audioGet));
				Delete();
				Professor.Instance.weapons = Professor.Instance.weapons - 1;
				if (Professor.Instance != null) Professor.Instance.StartCoroutine(Professor.Instance.CheckItems());
			}
		}
	}
	/// <summary>
	/// Routes every destruction through Delete, so an item destroyed from elsewhere also removes
	/// its marker and counts as taken.
	/// </summary>
	public virtual void OnDestroy()
	{
		Delete();
	}
	public virtual void Main()
	{
	}
}
