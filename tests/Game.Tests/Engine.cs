using System;
using System.IO;
using UnityEngine;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

public static class Fresh
{
	/// <summary>Starts the player at scene 0 with its own PlayerPrefs file holding these ints.</summary>
	public static void Start(params (string key, int value)[] prefs)
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
		PlayerPrefs.DeleteAll();
		foreach ((string key, int value) in prefs) PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
		Driver.Start();
	}
}
