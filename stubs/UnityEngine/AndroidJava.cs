// Stand-in for UnityEngine (Unity is the host and is not rebuilt): the Java bridge for Android. This is not Android:
// no Java class is ever found (its raw handle is zero) and every call comes back empty: a Java object result is an
// object with nothing behind it, any other result is the type's default (null, false, 0).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		protected AndroidJavaObject() { }

		static T Nothing<T>()
		{
			if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(string.Empty);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
			return default;
		}

		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => Nothing<T>();
		public void CallStatic(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => Nothing<T>();
		public T Get<T>(string fieldName) => Nothing<T>();
		public T GetStatic<T>(string fieldName) => Nothing<T>();

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }

		/// <summary>Zero: the class was not found, as off a device.</summary>
		public IntPtr GetRawClass() => IntPtr.Zero;
	}

	public static class AndroidJNIHelper
	{
		public static bool debug { get; set; }
	}
}
