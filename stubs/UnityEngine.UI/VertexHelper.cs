// Stand-in for Unity's UI mesh building (UnityEngine.UI.VertexHelper, UnityEngine.UIVertex): the vertices and
// triangles that a graphic's OnPopulateMesh adds. They are kept, not drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>One vertex of a UI mesh.</summary>
	public struct UIVertex
	{
		public Vector3 position;
		public Color color;
		public Vector2 uv0;
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		private readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		private readonly List<int> m_Indices = new List<int>();

		public void Clear()
		{
			m_Vertices.Clear();
			m_Indices.Clear();
		}

		public void AddVert(Vector3 position, Color color, Vector2 uv0)
		{
			m_Vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
		}

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			m_Indices.Add(idx0);
			m_Indices.Add(idx1);
			m_Indices.Add(idx2);
		}

		/// <summary>Adds four vertices and the two triangles of the quad they span.</summary>
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = m_Vertices.Count;
			for (int i = 0; i < 4; i++)
				m_Vertices.Add(verts[i]);
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}
	}
}
