// Scene 0, the main menu, as the game's menu code requires it (../shared/SCENES.md, "Scene 0").
using UnityEngine;

public static class MenuScene
{
	public static void Build()
	{
	}
}
