// The enemies, the ufo, the professor's plane, the missile, the bosses and stage 4's hands (../shared/SCENES.md).
using UnityEngine;

public static class EnemyPrefabs
{
	/// <summary>enemy1..enemy10 (Ufo.enemiesPrefab).</summary>
	public static GameObject[] Enemies(int stage)
	{
		return new GameObject[10];
	}

	public static GameObject Ufo(int stage)
	{
		return Engine.Prefab("ufo");
	}

	public static GameObject Aircraft(int stage)
	{
		return Engine.Prefab("Aircraft");
	}

	/// <summary>The homing missile that the ufo rocket launcher fires (the weapon's "ufoRocket" ammunition).</summary>
	public static GameObject Missile()
	{
		return Engine.Prefab("ufoRocket");
	}

	public static GameObject Boss(int stage)
	{
		return Engine.Prefab("boss");
	}

	/// <summary>Stage 4's two hands (StageManager.addToBossMode).</summary>
	public static GameObject[] Hands()
	{
		return new GameObject[] { Engine.Prefab("handr"), Engine.Prefab("handl") };
	}
}
