// The build's scenes: index 0 is the main menu, 1 to 4 the stages. Each is built in code from the game's classes.
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		Application.RegisterLevel(0, MenuScene.Build);
		for (int stage = 1; stage <= 4; stage++)
		{
			int n = stage;
			Application.RegisterLevel(n, () => StageScene.Build(n));
		}
	}
}
