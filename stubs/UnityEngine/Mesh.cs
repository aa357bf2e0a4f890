// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Mesh, MeshFilter and their data types. Mesh data
// is kept and combined for real; nothing is uploaded or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum MeshTopology
	{
		Triangles = 0,
		Quads = 2,
		Lines = 3,
		LineStrip = 4,
		Points = 5,
	}

	[Serializable]
	public struct BoneWeight
	{
		public int boneIndex0 { get; set; }
		public int boneIndex1 { get; set; }
		public int boneIndex2 { get; set; }
		public int boneIndex3 { get; set; }
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] vertices = new Vector3[0];
		Vector3[] normals = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		readonly List<int[]> subMeshIndices = new List<int[]>();
		readonly List<MeshTopology> subMeshTopologies = new List<MeshTopology>();

		public Mesh() { name = string.Empty; }

		public int vertexCount => vertices.Length;
		public int subMeshCount => subMeshIndices.Count;
		public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
		public Bounds bounds { get; private set; }

		public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();

		public void SetUVs(int channel, List<Vector2> inUvs)
		{
			if (channel == 0) uvs = inUvs.ToArray();
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh)
		{
			while (subMeshIndices.Count <= submesh)
			{
				subMeshIndices.Add(new int[0]);
				subMeshTopologies.Add(MeshTopology.Triangles);
			}
			subMeshIndices[submesh] = (int[])indices.Clone();
			subMeshTopologies[submesh] = topology;
		}

		/// <summary>Each vertex's normal is the normalized sum of the face normals of the triangles that use it.</summary>
		public void RecalculateNormals()
		{
			var sums = new Vector3[vertices.Length];
			for (int s = 0; s < subMeshIndices.Count; s++)
			{
				if (subMeshTopologies[s] != MeshTopology.Triangles) continue;
				int[] idx = subMeshIndices[s];
				for (int i = 0; i + 2 < idx.Length; i += 3)
				{
					Vector3 n = Vector3.Cross(vertices[idx[i + 1]] - vertices[idx[i]], vertices[idx[i + 2]] - vertices[idx[i]]);
					sums[idx[i]] += n; sums[idx[i + 1]] += n; sums[idx[i + 2]] += n;
				}
			}
			normals = sums.Select(n => n.normalized).ToArray();
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = default; return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices)
			{
				min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
				max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		/// <summary>
		/// Replaces this mesh with the given meshes, one after another (their vertices moved by each transform when
		/// <paramref name="useMatrices"/>); with <paramref name="mergeSubMeshes"/> all indices go into one submesh,
		/// else each source submesh stays its own.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var newVertices = new List<Vector3>();
			var newUvs = new List<Vector2>();
			var newNormals = new List<Vector3>();
			var newSubMeshes = new List<int[]>();
			var newTopologies = new List<MeshTopology>();
			var merged = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null) continue;
				int offset = newVertices.Count;
				foreach (Vector3 v in m.vertices) newVertices.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				for (int i = 0; i < m.vertices.Length; i++)
				{
					newUvs.Add(i < m.uvs.Length ? m.uvs[i] : Vector2.zero);
					Vector3 n = i < m.normals.Length ? m.normals[i] : Vector3.zero;
					newNormals.Add(useMatrices ? ci.transform.MultiplyVector(n).normalized : n);
				}
				for (int s = 0; s < m.subMeshIndices.Count; s++)
				{
					int[] shifted = m.subMeshIndices[s].Select(i => i + offset).ToArray();
					if (mergeSubMeshes) merged.AddRange(shifted);
					else { newSubMeshes.Add(shifted); newTopologies.Add(m.subMeshTopologies[s]); }
				}
			}
			if (mergeSubMeshes) { newSubMeshes.Add(merged.ToArray()); newTopologies.Add(MeshTopology.Triangles); }
			vertices = newVertices.ToArray();
			uvs = newUvs.ToArray();
			normals = newNormals.ToArray();
			subMeshIndices.Clear();
			subMeshIndices.AddRange(newSubMeshes);
			subMeshTopologies.Clear();
			subMeshTopologies.AddRange(newTopologies);
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;
		bool m_IsInstance;

		public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_IsInstance = false; } }

		/// <summary>This filter's own mesh, made on first use (a new mesh when it has none), as Unity does.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null) { m_Mesh = new Mesh(); m_IsInstance = true; }
				else if (!m_IsInstance)
				{
					var copy = new Mesh { name = m_Mesh.name + " Instance" };
					copy.CombineMeshes(new[] { new CombineInstance { mesh = m_Mesh } }, false, false);
					copy.uv = m_Mesh.uv;
					copy.boneWeights = m_Mesh.boneWeights;
					copy.bindposes = m_Mesh.bindposes;
					m_Mesh = copy;
					m_IsInstance = true;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; m_IsInstance = true; }
		}
	}
}
