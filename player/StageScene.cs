// Scenes 1 to 4, the stages, as the game's stage code requires them (../shared/SCENES.md, "Scenes 1 to 4").
using UnityEngine;

public static class StageScene
{
	public static void Build(int stage)
	{
	}
}
