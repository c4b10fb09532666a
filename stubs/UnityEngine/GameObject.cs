// Stand-in for the Unity engine, not the engine: GameObject (Unity 3 rules: active is per object).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		private Transform ownTransform;
		private string ownTag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool detached)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.Attach(this);
			if (!detached) Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		/// <summary>
		/// Any int is kept here. Unity accepts only layers 0 to 31 and logs an error for any other
		/// value.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return ownTag; }
			// Any string is taken as a tag here, and CompareTag and FindGameObjectsWithTag only
			// compare strings. Unity rejects a tag that is not defined in its tag manager in all
			// three places.
			set { ownTag = value; }
		}

		public bool CompareTag(string tag)
		{
			return ownTag == tag;
		}

		public bool active
		{
			get { return activeSelf && !destroyed; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				Engine.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public Component GetComponent(System.Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			System.Type t = Engine.FindType(type);
			return t == null ? null : GetComponent(t);
		}

		public Component AddComponent(System.Type componentType)
		{
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				System.Type required = ((RequireComponent)attribute).type;
				if (GetComponent(required) == null) AddComponent(required);
			}
			Component c = (Component)Activator.CreateInstance(componentType);
			c.Attach(this);
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			System.Type t = Engine.FindType(className);
			if (t == null) throw new ArgumentException("AddComponent: no class named " + className);
			return AddComponent(t);
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour b && !b.destroyed) received |= Engine.Invoke(b, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.transform.parent != null || go.name != parts[0]) continue;
					Transform t = go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (parts.Length == 1) t = go.transform;
					if (t != null && t.gameObject.active) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects()) if (go.active && go.name == name) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects()) if (go.active && go.tag == tag) found.Add(go);
			return found.ToArray();
		}
	}
}
