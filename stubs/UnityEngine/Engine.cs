// Stand-in for the Unity engine, not the engine: the player loop (messages, coroutines, destroy, level loads)
// that the start program drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private static List<GameObject> scene = new List<GameObject>();
		private static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static List<MonoBehaviour> pendingAwake;
		private static readonly Dictionary<string, System.Type> types = new Dictionary<string, System.Type>();
		private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static int pendingLevel = -1;

		/// <summary>Exceptions thrown by the game's scripts, which Unity logs and goes on from.</summary>
		public static int ErrorCount;

		/// <summary>Empties the scene, the clock and the input, and reads PlayerPrefs again (a fresh start).</summary>
		public static void Reset()
		{
			scene = new List<GameObject>();
			coroutines = new List<Coroutine>();
			destroyQueue = new List<KeyValuePair<Object, float>>();
			pendingAwake = null;
			pendingLevel = -1;
			ErrorCount = 0;
			Time.Reset();
			Input.Clear();
			Application.Reset();
			PlayerPrefs.Load();
			Random.seed = 0;
			foreach (FieldInfo f in FindStatics()) f.SetValue(null, null);
		}

		private static IEnumerable<FieldInfo> FindStatics()
		{
			foreach (System.Type t in GameTypes())
			{
				if (!typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (typeof(Object).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly) yield return f;
			}
		}

		private static IEnumerable<System.Type> GameTypes()
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic || a.FullName.StartsWith("System") || a.FullName.StartsWith("Microsoft")) continue;
				System.Type[] all;
				try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
				foreach (System.Type t in all) if (t != null) yield return t;
			}
		}

		/// <summary>A prefab: an object kept outside the scene, which gets no messages and survives level loads.
		/// Children parented to it become part of it.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name, true);
			go.isAsset = true;
			return go;
		}

		public static bool IsPrefab(GameObject go)
		{
			return go.isAsset;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in scene.ToArray()) if (!go.destroyed) yield return go;
		}

		internal static void Register(GameObject go)
		{
			scene.Add(go);
		}

		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			scene.Remove(go);
			foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
		}

		internal static void Instantiated(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			Collect(root, all);
			scene.AddRange(all);
			foreach (GameObject go in all)
				if (go.active)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour b) Awake(b);
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, all);
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour b && !c.gameObject.isAsset && c.gameObject.active) Awake(b);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.isAsset) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour b)) continue;
				if (go.activeSelf) Awake(b);
				else foreach (Coroutine co in coroutines) if (co.owner == b) co.done = true;
			}
		}

		/// <summary>
		/// Only Awake is sent here. Unity calls OnEnable right after Awake on an enabled behaviour,
		/// and OnDisable when the behaviour is disabled or its object is deactivated; this loop
		/// sends neither message.
		/// </summary>
		private static void Awake(MonoBehaviour b)
		{
			if (b.awoken || b.destroyed) return;
			if (pendingAwake != null)
			{
				if (!pendingAwake.Contains(b)) pendingAwake.Add(b);
				return;
			}
			b.awoken = true;
			Invoke(b, "Awake", null);
		}

		internal static System.Type FindType(string name)
		{
			if (types.TryGetValue(name, out System.Type found)) return found;
			foreach (System.Type t in typeof(Engine).Assembly.GetTypes())
				if (t.Name == name && typeof(Component).IsAssignableFrom(t)) found = t;
			if (found == null)
				foreach (System.Type t in GameTypes())
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) found = t;
			types[name] = found;
			return found;
		}

		private static MethodInfo FindMethod(System.Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methods.TryGetValue(key, out MethodInfo m)) return m;
			for (System.Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
			}
			methods[key] = m;
			return m;
		}

		/// <summary>Calls a message on a behaviour by name, as Unity does; a method that returns IEnumerator
		/// runs as a coroutine. Returns whether the behaviour has the method.</summary>
		internal static bool Invoke(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			object result = null;
			try
			{
				result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			if (result is IEnumerator routine) StartCoroutine(b, routine);
			return true;
		}

		internal static void Report(Exception e)
		{
			ErrorCount++;
			Console.Error.WriteLine("Exception: " + e);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (!owner.gameObject.active || owner.destroyed)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			Advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		private static void Advance(Coroutine co)
		{
			while (true)
			{
				bool more;
				try
				{
					more = co.routine.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					more = false;
				}
				if (!more || co.owner.destroyed || co.done)
				{
					co.done = true;
					return;
				}
				object y = co.routine.Current;
				// Every yield waits for the next frame at least, as in Unity: a coroutine that has already ended too.
				co.waitingFor = y;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) co.wakeTime = Time.time + w.seconds;
				return;
			}
		}

		private static bool Ready(Coroutine co)
		{
			if (Time.frameCount < co.resumeFrame) return false;
			if (co.waitingFor is WaitForSeconds) return Time.time >= co.wakeTime;
			if (co.waitingFor is Coroutine nested) return nested.done;
			return true;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.active) { co.done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void ScheduleDestroy(Object obj, float when)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.destroyed = true;
				go.transform.AttachTo(null);
				scene.Remove(go);
				return;
			}
			if (obj is Component comp)
			{
				// OnDestroy comes with no OnDisable before it, while Unity first sends OnDisable
				// to an enabled behaviour on an active object.
				if (comp is MonoBehaviour b && b.awoken) Invoke(b, "OnDestroy", null);
				comp.destroyed = true;
				comp.gameObject.components.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		internal static IEnumerable<T> ActiveComponents<T>() where T : Component
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.active) continue;
				foreach (Component c in go.components.ToArray()) if (c is T t && !c.destroyed) yield return t;
			}
		}

		private static void Send(string message)
		{
			foreach (MonoBehaviour b in ActiveComponents<MonoBehaviour>())
				if (b.enabled && b.started && !b.destroyed && b.gameObject.active) Invoke(b, message, null);
		}

		/// <summary>Runs one frame: Start, physics, Update, coroutines, animation and audio, LateUpdate, then the
		/// destroys and the level load that the frame asked for.</summary>
		public static void Step()
		{
			Time.Advance();
			foreach (MonoBehaviour b in ActiveComponents<MonoBehaviour>())
			{
				if (b.started || !b.awoken || !b.enabled || b.destroyed || !b.gameObject.active) continue;
				b.started = true;
				Invoke(b, "Start", null);
			}
			// Physics is stepped once per frame by the frame's delta time, and this loop sends no
			// FixedUpdate. Unity steps physics on a fixed timestep, zero or more times a frame,
			// and calls FixedUpdate before each step.
			Physics.Simulate(Time.deltaTime);
			Send("Update");
			RunCoroutines();
			foreach (Component c in ActiveComponents<Component>())
				if (!(c is Behaviour bh) || bh.enabled) c.Tick(Time.deltaTime);
			Send("LateUpdate");
			Input.EndFrame();
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
			{
				if (entry.Value > Time.time) continue;
				destroyQueue.Remove(entry);
				DestroyNow(entry.Key);
			}
			if (pendingLevel >= 0) LoadPendingLevel();
		}

		/// <summary>Runs frames for that many seconds of real time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.frameStep);
			for (int i = 0; i < frames && !Application.quitRequested; i++) Step();
		}

		/// <summary>Builds a scene with its registered builder: Awake runs once the whole scene stands.</summary>
		public static void Build(Action builder)
		{
			pendingAwake = new List<MonoBehaviour>();
			try
			{
				builder();
			}
			finally
			{
				List<MonoBehaviour> awake = pendingAwake;
				pendingAwake = null;
				foreach (MonoBehaviour b in awake)
					if (!b.gameObject.isAsset && b.gameObject.active) Awake(b);
			}
		}

		private static void LoadPendingLevel()
		{
			int level = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			destroyQueue.RemoveAll(e => !Object.IsAlive(e.Key));
			Application.loadedLevelIndex = level;
			if (levels.TryGetValue(level, out Action builder)) Build(builder);
			else Debug.Log("Level " + level + " is not registered");
			Application.loading = false;
		}

		/// <summary>What the stand-in renderer shows: visible GUI elements, then objects with an enabled renderer.</summary>
		public static List<string> Render()
		{
			List<string> lines = new List<string>();
			foreach (GUIElement e in ActiveComponents<GUIElement>())
				if (e.enabled) lines.Add(e.Describe());
			foreach (Renderer r in ActiveComponents<Renderer>())
				if (r.enabled)
				{
					Vector3 p = r.transform.position;
					lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0}, {2:0.0}, {3:0.0})", r.gameObject.name, p.x, p.y, p.z));
				}
			return lines;
		}
	}
}
