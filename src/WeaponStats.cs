using UnityEngine;
using System;

[Serializable]
public class WeaponStats {
	
	public GameObject prefab;
	
	public string name;
	/// <summary>
	/// Type here is the game's own Type enum (Type.cs), not System.Type.
	/// </summary>
	public Type type;
	
	public float range;
	public float force;
	public float speed;
	
	public float attack1;
	public float attack2;
	public float attack3;
	
	public float charge;
	/// <summary>
	/// Zero means the charge attack needs no wind-up time.
	/// </summary>
	public float chargeTime = 0;
	
	public GameObject amunitionPrefab;
	
	/// <summary>
	/// Only set in the inspector; neither constructor assigns it.
	/// </summary>
	public Transform projectilePoint; //The point in the weapon where the projectiles will spawn
	public float projectileSpeed;
	public float projectileAcceleration;
	public bool auto;
	public float error;
	public float trailTime;
	public float trailStart;
	public float trailEnd;
	
	/// <summary>
	/// Initializes a new melee weapon stat.
	/// </summary>
	/// <param name="n">Name</param>
	/// <param name="ty">Type of weapon</param>
	/// <param name="ran">Attack Range</param>
	/// <param name="forc">Applied Force</param>
	/// <param name="spd">Move Speed mod</param>
	/// <param name="a1">Attack 1 Damage</param>
	/// <param name="a2">Attack 2 Damage</param>
	/// <param name="a3">Attack 3 Damage</param>
	/// <param name="chrg">Charge attack</param>
	/// <param name="chrgTime">Time to charge the attack</param>
   public WeaponStats(String n, Type ty, float ran, float forc, float spd, float a1, float a2, float a3, float chrg, float chrgTime) {
      
		name		= n;
		type 		= ty;
		range 		= ran;
		force 		= forc;
		speed 		= spd;
		attack1 	= a1;
		attack2 	= a2;
		attack3 	= a3;
		charge 		= chrg;
		chargeTime 	= chrgTime;
   }
   
   /// <summary>
   /// Initializes a new ranged weapon stat
   /// </summary>
   /// <param name="n">Name</param>
   /// <param name="ty">Type of weapon</param>
   /// <param name="ran">Attack Range</param>
   /// <param name="forc">Applied Force</param>
   /// <param name="spd">Move Speed mod</param>
   /// <param name="pspd">Projectile Speed</param>
   /// <param name="pacc">Projectile Acceleration</param>
   /// <param name="aut">Auto: If weapon is automatic</param>
   /// <param name="a1">Attack 1: Damage</param>
   /// <param name="chrg">Charge attack</param>
   /// <param name="chrgTime">Time to charge the attack</param>
   /// <param name="err">Degrees of angle error</param>
   /// <param name="tt">Projectile trail time</param>
   /// <param name="ts">Projectile trail start width</param>
   /// <param name="te">Projectile trail end width</param>
	public WeaponStats(string n, Type ty, float ran, float forc, float spd, float pspd, float pacc, bool aut, float a1,
	                    float chrg, float chrgTime, float err, float tt, float ts, float te ) {
		name		= n;
		type 		= ty;
		range 		= ran;
		force 		= forc;
		speed 		= spd;

		projectileSpeed 		= pspd;
		projectileAcceleration 	= pacc;
		
		auto 		= aut;
		attack1 	= a1;
		charge 		= chrg;
		chargeTime 	= chrgTime;
		
		// Given in degrees of random deviation for each shot.
		error = err;
		
		trailTime  = tt;
		trailStart = ts;
		trailEnd   = te;
	}
	
}
