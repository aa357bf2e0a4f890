// Stand-in for UnityEngine (Unity is the host and is not rebuilt): ScriptableObject, a data asset (Resources.Load
// reads one from a JSON file of its serialized fields).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}
}
