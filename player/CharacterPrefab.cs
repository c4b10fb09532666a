// The playable characters' prefabs (../shared/SCENES.md, "Player prefab").
using UnityEngine;

public static class CharacterPrefab
{
	/// <summary>The prefab of a playable character: 0 Katy, 1 Duncan.</summary>
	public static GameObject Build(string name, int character)
	{
		GameObject player = Engine.Prefab(name);
		player.tag = "Player";
		player.layer = LayerMask.NameToLayer("Player");
		return player;
	}
}
