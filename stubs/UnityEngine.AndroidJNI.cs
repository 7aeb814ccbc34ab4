// Stand-in for Unity's bridge to Android's Java classes: there is no device here, so each call is
// printed and kept, and a call that answers an object answers a new AndroidJavaObject named after it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public static readonly List<string> calls = new List<string>();

		private readonly string name;

		public AndroidJavaObject(string className, params object[] args)
		{
			name = className;
			Keep("new " + className + "(" + string.Join(", ", args) + ")");
		}

		// A class found, or an object answered: no call of its own.
		protected AndroidJavaObject(string name) { this.name = name; }

		public void Call(string methodName, params object[] args) { Keep(Describe(methodName, args)); }

		public T Call<T>(string methodName, params object[] args) { return Answer<T>(Describe(methodName, args)); }

		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(Describe(methodName, args)); }

		public T GetStatic<T>(string fieldName) { return Answer<T>(name + "." + fieldName); }

		public override string ToString() { return name; }

		private string Describe(string methodName, object[] args)
		{
			return name + "." + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")";
		}

		private static T Answer<T>(string call)
		{
			Keep(call);
			if (typeof(T) == typeof(string))
			{
				return (T)(object)call;
			}
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(call) : default(T);
		}

		private static void Keep(string call)
		{
			Debug.Log("Android: " + call);
			calls.Add(call);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
