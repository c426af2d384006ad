// Stand-in for UnityEngine.AndroidJavaObject (no Android runtime here); each static call is recorded and logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<KeyValuePair<string, object[]>> staticCalls = new List<KeyValuePair<string, object[]>>();
		private readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void CallStatic(string methodName, params object[] args)
		{
			staticCalls.Add(new KeyValuePair<string, object[]>(className + "." + methodName, args));
			Debug.Log("Android call " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		/// <summary>
		/// Empty here, while Unity's Dispose releases the underlying Java object reference.
		/// </summary>
		public void Dispose() { }
	}
}
