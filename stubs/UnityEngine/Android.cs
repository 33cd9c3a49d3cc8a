// Stand-in for the phone's Java bridge, which is not rebuilt: an object records the calls made on it,
// gives itself back where Intent's setters do, and a call with no result (startActivity) prints the
// call with what was recorded on its arguments.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;
		private readonly List<string> calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = args.Length == 0 ? className : className + "(" + string.Join(", ", args) + ")";
		}

		public T Call<T>(string methodName, params object[] args)
		{
			calls.Add(methodName + "(" + string.Join(", ", args) + ")");
			return this is T ? (T)(object)this : default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			Console.WriteLine("Android: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public override string ToString()
		{
			return className + (calls.Count == 0 ? "" : " " + string.Join(" ", calls));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		// A string field gives its qualified name; any other field an object of that name.
		public T GetStatic<T>(string fieldName)
		{
			string name = className + "." + fieldName;
			return (T)(typeof(T) == typeof(string) ? (object)name : new AndroidJavaObject(name));
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return (T)(object)new AndroidJavaObject(className + "." + methodName, args);
		}
	}
}
