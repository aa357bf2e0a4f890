// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Renderer and the renderers the scripts use. They
// keep their materials, colours and meshes and draw nothing.
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material m_SharedMaterial;
		bool m_MaterialIsInstance;

		public bool enabled { get; set; } = true;
		public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

		public Material sharedMaterial
		{
			get => m_SharedMaterial;
			set { m_SharedMaterial = value; m_MaterialIsInstance = false; }
		}

		/// <summary>This renderer's own material: reading it first copies a shared material, as Unity does.</summary>
		public Material material
		{
			get
			{
				if (m_SharedMaterial != null && !m_MaterialIsInstance)
				{
					m_SharedMaterial = new Material(m_SharedMaterial) { name = m_SharedMaterial.name + " (Instance)" };
					m_MaterialIsInstance = true;
				}
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; m_MaterialIsInstance = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		/// <summary>The sprite's box in world space: its size in units (pixels / 100) scaled by the transform, centred on it.</summary>
		public Bounds bounds
		{
			get
			{
				if (sprite == null) return new Bounds(transform.position, Vector3.zero);
				Vector3 scale = transform.lossyScale;
				var size = new Vector3(sprite.rect.width / sprite.pixelsPerUnit * scale.x, sprite.rect.height / sprite.pixelsPerUnit * scale.y, 0f);
				return new Bounds(transform.position, size);
			}
		}
	}
}
