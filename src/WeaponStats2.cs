using UnityEngine;
using System;

[System.Serializable]
public class WeaponStats2 {
	
	public GameObject prefab;
	
	public string name;
	public int left;
	public Texture buttonTexture;

	/// <summary>
	/// lft is the starting count of uses for this consumable weapon.
	/// </summary>
	public WeaponStats2 (string n, int lft) {
		name		= n;
		left 		= lft;
	}
	
	/// <summary>
	/// Substract a weapon when is used
	/// </summary>
	public virtual void Substract () {
		// Not clamped, so calling it at zero makes the count negative.
		left--;
	}
	

}
