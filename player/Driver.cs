// The start program's input: each line is a touch, a key, a wait, the phone's answer or a look at the screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Driver
{
	/// <summary>A fresh engine with every scene registered, at scene 0.</summary>
	public static void Start()
	{
		Engine.Reset();
		Scenes.Register();
		Application.LoadLevel(0);
		Engine.Step();
	}

	/// <summary>Carries out one input line; false at quit.</summary>
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "tap": Touch(w[1], 0f, 0f, 0f); break;
			case "hold": Touch(w[1], 0f, 0f, Number(w[2])); break;
			case "drag": Touch(w[1], Number(w[2]), Number(w[3]), Number(w[4])); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Step(); break;
			case "wait": Engine.Run(Number(w[1])); break;
			case "answer": AndroidJavaClass.UnitySendMessage(w[1], w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : ""); Engine.Step(); break;
			case "screen": foreach (string shown in Screen()) Console.WriteLine("  " + shown); break;
			case "quit": return false;
			default: Console.WriteLine("unknown input: " + line); break;
		}
		return !Application.quitRequested;
	}

	private static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	public static string[] Screen()
	{
		return Engine.Render().ToArray();
	}

	/// <summary>A touch over the centre of the visible GUITexture named so: it begins, stays or moves by dx, dy
	/// for that many seconds, and ends.</summary>
	public static void Touch(string name, float dx, float dy, float seconds)
	{
		GUITexture target = null;
		foreach (GUITexture t in UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)))
			if (t.name == name && t.enabled && t.gameObject.active) target = t;
		if (target == null)
		{
			Console.WriteLine("nothing named " + name + " on the screen");
			return;
		}
		Rect r = target.GetScreenRect();
		Vector2 start = new Vector2(r.x + r.width / 2f, r.y + r.height / 2f);
		Vector2 end = start + new Vector2(dx, dy);
		Frame(start, TouchPhase.Began, Vector2.zero);
		int frames = (int)Math.Round(seconds / Time.frameStep);
		Vector2 at = start;
		for (int i = 1; i <= frames && !Application.quitRequested; i++)
		{
			Vector2 next = start + (end - start) * ((float)i / frames);
			Frame(next, (next - at).sqrMagnitude < 0.0001f ? TouchPhase.Stationary : TouchPhase.Moved, next - at);
			at = next;
		}
		Frame(at, TouchPhase.Ended, Vector2.zero);
		Input.SetTouches();
	}

	private static void Frame(Vector2 position, TouchPhase phase, Vector2 delta)
	{
		Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase, tapCount = 1, deltaPosition = delta });
		Engine.Step();
	}
}
