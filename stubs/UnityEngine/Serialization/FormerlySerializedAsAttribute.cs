// Stand-in for UnityEngine.Serialization (Unity is the host and is not rebuilt): FormerlySerializedAs, the old name
// of a renamed serialized field.
using System;

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; }
	}
}
