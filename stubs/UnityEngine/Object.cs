// Stand-in for the Unity engine, not the engine: the object model (null rule, Instantiate, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		internal static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = IsAlive(x), yAlive = IsAlive(y);
			if (!xAlive || !yAlive) return xAlive == yAlive;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && !IsAlive(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// Unity writes the type's full name here, as in "Cube (UnityEngine.GameObject)". This
			// stub writes only the short name, as in "Cube (GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			if (ReferenceEquals(source, null)) return Instantiate(original, Vector3.zero, Quaternion.identity);
			return Instantiate(original, source.transform.position, source.transform.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original is Component || original is GameObject)
			{
				GameObject source = original is Component c ? c.gameObject : (GameObject)original;
				Dictionary<object, object> map = Cloner.CloneHierarchy(source);
				GameObject clone = (GameObject)map[source];
				clone.name = source.name + "(Clone)";
				clone.transform.position = position;
				clone.transform.rotation = rotation;
				Engine.Instantiated(clone);
				return (Object)map[original];
			}
			// In this stub, any other object is copied with MemberwiseClone, so it shares arrays
			// and other referenced objects with the original. Unity copies the serialized fields
			// of such objects.
			Object copy = original.ShallowCopy();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsAlive(obj)) Engine.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsAlive(obj)) Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			// This stub marks the root of the hierarchy, so passing a child keeps its whole tree.
			// Unity keeps only root objects and warns when it is given a child.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(System.Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.active) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component comp in go.components)
				{
					if (type.IsInstanceOfType(comp) && !comp.destroyed) found.Add(comp);
				}
			}
			Object[] result = (Object[])System.Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}

	/// <summary>Copies a hierarchy as Instantiate does: references into the copied hierarchy point into the copy,
	/// serialized plain classes and arrays are copied, everything else is shared.</summary>
	internal static class Cloner
	{
		public static Dictionary<object, object> CloneHierarchy(GameObject source)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			CopyObjects(source, null, map);
			List<Component> sources = new List<Component>();
			foreach (object key in map.Keys) if (key is Component comp && !(comp is Transform)) sources.Add(comp);
			foreach (Component comp in sources) RemapFields(map[comp], comp.GetType(), map);
			foreach (Component comp in sources) ((Component)map[comp]).OnCloned(comp);
			return map;
		}

		private static void CopyObjects(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, true);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.activeSelf = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.CopyLocal(source.transform);
			if (parent != null) copy.transform.AttachTo(parent);
			foreach (Component comp in source.components)
			{
				if (comp is Transform || comp.destroyed) continue;
				Component c = (Component)comp.ShallowCopy();
				c.Attach(copy);
				map[comp] = c;
			}
			foreach (Transform child in source.transform.children) CopyObjects(child.gameObject, copy.transform, map);
		}

		private static void RemapFields(object target, System.Type type, Dictionary<object, object> map)
		{
			for (System.Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string)) continue;
					object value = f.GetValue(target);
					object mapped = Remap(value, map);
					if (!ReferenceEquals(mapped, value) || f.FieldType.IsValueType) f.SetValue(target, mapped);
				}
			}
		}

		private static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (map.TryGetValue(value, out object known)) return known;
			System.Type type = value.GetType();
			if (value is Object) return value;
			if (value is System.Array array)
			{
				System.Type element = type.GetElementType();
				if (element.IsPrimitive || element.IsEnum || element == typeof(string) || element.IsValueType)
				{
					System.Array copy = (System.Array)array.Clone();
					map[value] = copy;
					return copy;
				}
				System.Array result = System.Array.CreateInstance(element, array.Length);
				map[value] = result;
				for (int i = 0; i < array.Length; i++) result.SetValue(Remap(array.GetValue(i), map), i);
				return result;
			}
			if (value is IList list && type.GetConstructor(System.Type.EmptyTypes) != null)
			{
				IList result = (IList)Activator.CreateInstance(type);
				map[value] = result;
				foreach (object item in list) result.Add(Remap(item, map));
				return result;
			}
			if (type.IsValueType)
			{
				if (type.IsPrimitive || type.IsEnum || type.Namespace == "UnityEngine") return value;
				object boxed = value;
				RemapFields(boxed, type, map);
				return boxed;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				map[value] = copy;
				RemapFields(copy, type, map);
				return copy;
			}
			return value;
		}
	}
}
