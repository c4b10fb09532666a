// The pickups, the secondary weapons and the explosion (../shared/SCENES.md, "Pickups", "Secondary weapons", "Effects").
using UnityEngine;

public static class ItemPrefabs
{
	/// <summary>The 16 items the plane drops (Professor.itemsPrefab).</summary>
	public static GameObject[] Items()
	{
		return new GameObject[16];
	}

	/// <summary>The 18 weapons the plane drops (Professor.weaponsPrefab): 14 main weapons, then bombs, mine, spring, decoy.</summary>
	public static GameObject[] Weapons()
	{
		return new GameObject[18];
	}

	/// <summary>The ufo rocket launcher the plane leaves at the heliport.</summary>
	public static GameObject RocketLauncher()
	{
		return Engine.Prefab("ufoRocketLauncher");
	}

	public static GameObject Explosion()
	{
		return Engine.Prefab("explosion");
	}
}
