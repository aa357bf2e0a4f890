// Stand-in for UnityEngine (Unity is the host and is not rebuilt): LayerMask, layer names to layer numbers.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		int m_Mask;

		public int value { get => m_Mask; set => m_Mask = value; }

		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

		static readonly List<string> layers = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
		};

		/// <summary>
		/// The number of a built-in layer; a project layer (defined in the project's settings, which are not part of
		/// the scripts) gets the next free user layer (8..31) the first time it is named, -1 once all are taken.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			lock (layers)
			{
				int index = layers.IndexOf(layerName);
				if (index >= 0 || string.IsNullOrEmpty(layerName)) return index;
				if (layers.Count >= 32) return -1;
				layers.Add(layerName);
				return layers.Count - 1;
			}
		}
	}
}
