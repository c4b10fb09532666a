// The start: does the engine player's part. It registers the scene builders, loads scene 0, then reads
// input lines from standard input and runs the frames.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Driver.Start();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Driver.Run(line)) break;
		}
		PlayerPrefs.Save();
	}
}
