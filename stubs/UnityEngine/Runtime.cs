// Stand-in for the UnityScript and Boo runtimes that Unity ships, not those runtimes:
// just the members the game's code (compiled from UnityScript, partly decompiled) calls.
// The game defines a global enum named Type, so System.Type is always written in full here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityScript
{
	// The game says `using UnityScript;` but takes nothing from it; this keeps the namespace present.
	internal static class NamespaceMarker
	{
	}
}

namespace UnityScript.Lang
{
	// UnityScript's growable, untyped array.
	public class Array : CollectionBase
	{
		public Array()
		{
		}

		// An array of that many nulls.
		public Array(int capacity)
		{
			for (int i = 0; i < capacity; i++)
			{
				InnerList.Add(null);
			}
		}

		// The items of the collection; a string is one item.
		public Array(IEnumerable collection)
		{
			AddItems(collection);
		}

		// The items given; a single collection given alone stands for its items.
		public Array(params object[] items)
		{
			if (items.Length == 1 && items[0] is IEnumerable && !(items[0] is string))
			{
				AddItems((IEnumerable)items[0]);
			}
			else
			{
				InnerList.AddRange(items);
			}
		}

		public int length
		{
			get { return InnerList.Count; }
		}

		// Setting past the end pads with nulls.
		public object this[int index]
		{
			get
			{
				return InnerList[index];
			}
			set
			{
				while (InnerList.Count <= index)
				{
					InnerList.Add(null);
				}
				InnerList[index] = value;
			}
		}

		public void Add(object value)
		{
			InnerList.Add(value);
		}

		// A typed array of the items; numbers are converted to the element type (an int item into float[]).
		public System.Array ToBuiltin(System.Type type)
		{
			System.Array result = System.Array.CreateInstance(type, InnerList.Count);
			for (int i = 0; i < InnerList.Count; i++)
			{
				object item = InnerList[i];
				if (item != null && !type.IsInstanceOfType(item) && item is IConvertible && (type.IsPrimitive || type == typeof(string)))
				{
					item = Convert.ChangeType(item, type, CultureInfo.InvariantCulture);
				}
				result.SetValue(item, i);
			}
			return result;
		}

		private void AddItems(IEnumerable collection)
		{
			if (collection is string)
			{
				InnerList.Add(collection);
				return;
			}
			foreach (object item in collection)
			{
				InnerList.Add(item);
			}
		}
	}

	public static class UnityBuiltins
	{
		public static float parseFloat(int value)
		{
			return value;
		}

		public static float parseFloat(float value)
		{
			return value;
		}

		// NaN when the text is not a number.
		public static float parseFloat(string value)
		{
			float result;
			if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return float.NaN;
		}
	}

	public static class Extensions
	{
		// UnityScript's `length` on a built-in array.
		public static int get_length(System.Array a)
		{
			return a.Length;
		}
	}

	public static class UnityRuntimeServices
	{
		// What a UnityScript function declared as a coroutine returns when it never yields.
		public static readonly IEnumerator EmptyEnumerator = new EmptyEnumeratorImpl();

		private sealed class EmptyEnumeratorImpl : IEnumerator
		{
			public object Current
			{
				get { throw new InvalidOperationException("The enumerator is empty."); }
			}

			public bool MoveNext()
			{
				return false;
			}

			public void Reset()
			{
			}
		}
	}
}

namespace Boo.Lang
{
	// Base of Boo's compiled generators: an enumerable whose enumerator is a GenericGeneratorEnumerator.
	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	// Base of Boo's compiled generator state machines: MoveNext switches on _state and
	// returns Yield(next state, value) for each yield, YieldDefault(next state) for a bare one.
	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected T _current;
		public int _state;

		public GenericGeneratorEnumerator()
		{
			_state = 0;
		}

		public T Current
		{
			get { return _current; }
		}

		object IEnumerator.Current
		{
			get { return _current; }
		}

		public virtual void Dispose()
		{
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		public abstract bool MoveNext();

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}

		protected bool YieldDefault(int state)
		{
			_state = state;
			_current = default(T);
			return true;
		}
	}
}

namespace Boo.Lang.Runtime
{
	// Boo's late-bound operations, as the compiled code calls them.
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return lhs + Convert.ToString(rhs, CultureInfo.InvariantCulture);
		}

		// The value as toType: itself when it already is one, else through a conversion operator or a number conversion.
		public static object Coerce(object value, System.Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			MethodInfo conversion = FindConversion(value.GetType(), toType);
			if (conversion != null)
			{
				return conversion.Invoke(null, new object[] { value });
			}
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(string)))
			{
				return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
			}
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType + ".");
		}

		// Boo's ==: a type's own == operator if it has one (so a destroyed engine object equals null),
		// numbers by value whatever their types, else Equals.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs))
			{
				return true;
			}
			MethodInfo op = FindEquality(lhs, rhs);
			if (op != null)
			{
				return (bool)op.Invoke(null, new object[] { lhs, rhs });
			}
			if (lhs == null || rhs == null)
			{
				return false;
			}
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
			}
			return lhs.Equals(rhs);
		}

		public static int UnboxInt32(object value)
		{
			if (value is int)
			{
				return (int)value;
			}
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		private static bool IsNumber(object value)
		{
			TypeCode code = Convert.GetTypeCode(value);
			return code >= TypeCode.SByte && code <= TypeCode.Decimal;
		}

		private static MethodInfo FindEquality(object lhs, object rhs)
		{
			System.Type[] owners = { lhs == null ? null : lhs.GetType(), rhs == null ? null : rhs.GetType() };
			foreach (System.Type owner in owners)
			{
				if (owner == null)
				{
					continue;
				}
				foreach (MethodInfo method in owner.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				{
					if (method.Name != "op_Equality" || method.ReturnType != typeof(bool))
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (parameters.Length == 2 && Accepts(parameters[0].ParameterType, lhs) && Accepts(parameters[1].ParameterType, rhs))
					{
						return method;
					}
				}
			}
			return null;
		}

		private static MethodInfo FindConversion(System.Type from, System.Type to)
		{
			System.Type[] owners = { from, to };
			foreach (System.Type owner in owners)
			{
				foreach (MethodInfo method in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
				{
					if ((method.Name == "op_Implicit" || method.Name == "op_Explicit") && method.ReturnType == to)
					{
						ParameterInfo[] parameters = method.GetParameters();
						if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(from))
						{
							return method;
						}
					}
				}
			}
			return null;
		}

		private static bool Accepts(System.Type parameterType, object value)
		{
			return value == null ? !parameterType.IsValueType : parameterType.IsInstanceOfType(value);
		}
	}
}
