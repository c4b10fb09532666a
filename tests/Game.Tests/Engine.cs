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

	/// <summary>Runs the input lines and returns what they printed (the phone's dialogs among it).</summary>
	public static string Run(params string[] lines)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			foreach (string line in lines) Driver.Run(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	/// <summary>Whether a line of the screen holds that text.</summary>
	public static bool Shows(string text)
	{
		return Array.Exists(Driver.Screen(), line => line.Contains(text));
	}
}
