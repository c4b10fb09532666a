// Stand-in for the Unity engine, not the engine: Time, Input, Screen, Application, PlayerPrefs, Debug, layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>The real time of one frame: a fixed step, so that runs repeat exactly.</summary>
		public const float frameStep = 1f / 30f;
		private static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		internal static void Advance()
		{
			frameCount++;
			// Each frame adds exactly frameStep times timeScale, unlike Unity, where deltaTime
			// follows the measured length of each frame. For example, at timeScale 0.5 every step
			// adds 1/60 s to time, while realtimeSinceStartup still gains 1/30 s.
			deltaTime = frameStep * scale;
			time += deltaTime;
			realtimeSinceStartup += frameStep;
		}

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			scale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		private static Touch[] touches = new Touch[0];
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>The touches of the coming frame (set by the start program).</summary>
		public static void SetTouches(params Touch[] current)
		{
			touches = current;
		}

		/// <summary>A key that goes down in the coming frame.</summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
		}

		internal static void Clear()
		{
			touches = new Touch[0];
			keysDown.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is a fixed 800 by 480 at 160 dpi, unlike Unity, which reports the real
		/// display.
		/// </summary>
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
		public static float dpi { get { return 160f; } }
	}

	public static class Application
	{
		internal static int loadedLevelIndex;
		internal static bool loading;

		public static bool quitRequested { get; private set; }
		public static int loadedLevel { get { return loadedLevelIndex; } }
		public static bool isLoadingLevel { get { return loading; } }

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				// The language comes from the LANG variable: a value starting with "es" gives
				// Spanish, and anything else gives English. This is unlike Unity, which asks the
				// operating system.
				return lang.StartsWith("es") ? SystemLanguage.Spanish : SystemLanguage.English;
			}
		}

		/// <summary>Registers the builder of the scene with that build index (the start program's part).</summary>
		public static void RegisterLevel(int index, Action builder)
		{
			Engine.levels[index] = builder;
		}

		public static void LoadLevel(int index)
		{
			Engine.pendingLevel = index;
			loading = true;
		}

		public static void Quit()
		{
			quitRequested = true;
			PlayerPrefs.Save();
		}

		internal static void Reset()
		{
			quitRequested = loading = false;
			loadedLevelIndex = 0;
		}
	}

	/// <summary>A real store, kept in a text file: one line a key, "key TAB kind TAB value", escaped.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
		}

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) Load();
				return values;
			}
		}

		internal static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string value = Unescape(parts[2]);
				string key = Unescape(parts[0]);
				if (parts[1] == "int") values[key] = int.Parse(value);
				else values[key] = value;
			}
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				text.Append(Escape(pair.Key)).Append('\t').Append(pair.Value is int ? "int" : "string").Append('\t');
				text.Append(Escape(pair.Value.ToString())).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString(), Encoding.UTF8);
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return Values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return Values.TryGetValue(key, out object v) && v is string s ? s : ""; }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message == null ? "Null" : message.ToString());
		}

		/// <summary>
		/// These draw nothing here, unlike Unity, which shows such lines in the editor's Scene
		/// view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public struct LayerMask
	{
		/// <summary>The project's layers: Unity's built-in ones, then the game's from 8 on.</summary>
		private static readonly string[] names = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "",
			"Scenario", "Atrezo", "Player", "Enemy", "EnemyDead", "Boss", "Ufo", "Aircraft", "Weapon", "WeaponStrange", "Item"
		};

		public static int NameToLayer(string layerName)
		{
			return layerName == "" ? -1 : Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Length ? names[layer] : "";
		}
	}
}
