// Stand-in for UnityEngine (Unity is the host and is not rebuilt): SerializeField, which makes a non-public field one
// that Unity serializes (Instantiate copies it, JsonUtility writes and reads it), and ISerializationCallbackReceiver.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

namespace UnityEngine
{
	/// <summary>Told before its fields are serialized (JsonUtility.ToJson, Instantiate) and after they were read back (JsonUtility.FromJson, Resources.Load, Instantiate).</summary>
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
