// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Animator and its controller types. The animator keeps
// its parameter values, triggers, layer weights and the state last played on each layer; it animates nothing, so no
// transition ever runs and no trigger is ever consumed.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType
	{
		Float = 1,
		Int = 3,
		Bool = 4,
		Trigger = 9,
	}

	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}

	public class AnimationClip : Object
	{
		/// <summary>Length in seconds.</summary>
		public float length { get; set; }
	}

	/// <summary>The legacy animation component: it keeps its clip and animates nothing.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }
		public bool Play() { return clip != null; }
		public void Stop() { }
	}

	/// <summary>The controller asset: the clips it plays and the parameters it declares.</summary>
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
		public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
	}

	public struct AnimatorStateInfo
	{
		int m_ShortNameHash;
		int m_FullPathHash;

		internal AnimatorStateInfo(int shortNameHash, int fullPathHash) { m_ShortNameHash = shortNameHash; m_FullPathHash = fullPathHash; }

		/// <summary>True when <paramref name="name"/> is this state's name or its "Layer.State" path.</summary>
		public bool IsName(string name)
		{
			if (m_ShortNameHash == 0 && m_FullPathHash == 0) return false;
			int hash = Animator.StringToHash(name);
			return hash == m_ShortNameHash || hash == m_FullPathHash;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		readonly Dictionary<int, AnimatorStateInfo> currentStates = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		/// <summary>The parameters the controller declares (none without a controller).</summary>
		public AnimatorControllerParameter[] parameters =>
			runtimeAnimatorController != null ? (AnimatorControllerParameter[])runtimeAnimatorController.parameters.Clone() : new AnimatorControllerParameter[0];

		/// <summary>The base layer, plus every layer a weight has been set on.</summary>
		public int layerCount
		{
			get
			{
				int count = 1;
				foreach (int layer in layerWeights.Keys) if (layer + 1 > count) count = layer + 1;
				return count;
			}
		}

		public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

		public void SetBool(string name, bool value) => values[StringToHash(name)] = value;
		public bool GetBool(string name) => values.TryGetValue(StringToHash(name), out object v) && v is bool b && b;

		/// <summary>Sets the trigger; with nothing animating, it stays set until reset.</summary>
		public void SetTrigger(string name) => values[StringToHash(name)] = true;
		public void ResetTrigger(string name) => values[StringToHash(name)] = false;

		/// <summary>Makes <paramref name="stateNameHash"/> the current state of the layer (-1: the base layer).</summary>
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (layer < 0) layer = 0;
			currentStates[layer] = new AnimatorStateInfo(stateNameHash, stateNameHash);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			currentStates.TryGetValue(layerIndex, out AnimatorStateInfo info) ? info : default;

		/// <summary>No transition ever runs here, so there is never a next state.</summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => default;

		/// <summary>The CRC-32 of the name, as an int.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? string.Empty))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return unchecked((int)~crc);
		}
	}
}
