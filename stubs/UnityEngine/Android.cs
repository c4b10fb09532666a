// Stand-in for the Unity engine, not the engine: the bridge to Java and the phone. The phone is played here:
// what it is asked to show is printed, and its answers come back through UnitySendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			List<string> shown = new List<string>();
			foreach (object a in args) shown.Add(a == null ? "null" : a.ToString());
			Console.WriteLine("phone: " + methodName + "(" + string.Join(", ", shown) + ")");
		}

		public T GetStatic<T>(string fieldName)
		{
			return (T)(object)new AndroidJavaObject(className + "." + fieldName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		/// <summary>The phone's answer, as Android's UnityPlayer.UnitySendMessage delivers it: a message with one
		/// string, sent to the named object.</summary>
		public static void UnitySendMessage(string gameObjectName, string methodName, string message)
		{
			GameObject target = GameObject.Find(gameObjectName);
			if (target == null) Console.WriteLine("phone: no object named " + gameObjectName);
			else target.SendMessage(methodName, message);
		}
	}
}
