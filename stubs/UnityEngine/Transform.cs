// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Transform, the hierarchy of GameObjects with
// positions, rotations and scales kept as plain values and composed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get => m_Parent;
			set => SetParent(value, true);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount => m_Children.Count;
		public Transform GetChild(int index) { return m_Children[index]; }
		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		/// <summary>The child with that name, or the descendant at a path "a/b/c", or null.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.m_Children.Find(c => c.m_GameObject.m_Name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void SetAsFirstSibling() { MoveSibling(0); }
		public void SetAsLastSibling() { MoveSibling(int.MaxValue); }

		void MoveSibling(int index)
		{
			List<Transform> list = m_Parent != null ? m_Parent.m_Children : null;
			// A root object keeps its place among its scene's roots in this stub, unlike Unity,
			// where SetAsFirstSibling and SetAsLastSibling also reorder root objects in the scene.
			if (list == null)
				return;
			list.Remove(this);
			list.Insert(Math.Min(index, list.Count), this);
		}

		public void SetParent(Transform p) { SetParent(p, true); }

		/// <summary>Moves under <paramref name="p"/> (null: a root of its scene); the world pose stays when asked, else the local one.</summary>
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == m_Parent)
				return;
			for (Transform t = p; t != null; t = t.m_Parent)
			{
				if (t == this)
				{
					Debug.LogError("Can't set the parent of '" + name + "' to one of its own children.");
					return;
				}
			}
			GameObject go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			SceneManagement.SceneData scene = root.m_GameObject.m_Scene;
			Detach();
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
			else
				SceneManagement.SceneManager.MoveRoot(go, scene);
			// Only the world position and rotation are restored here; the local scale is kept as
			// it was, unlike Unity, which also adjusts localScale so that the world scale stays
			// when worldPositionStays is true.
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
			}
			bool isActive = go.activeInHierarchy;
			if (wasActive != isActive)
			{
				if (isActive)
					World.Activate(go);
				else
					World.Deactivate(go);
			}
		}

		/// <summary>Takes this transform out of its parent's children, or out of its scene's roots.</summary>
		internal void Detach()
		{
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			else
				m_GameObject.m_Scene?.roots.Remove(m_GameObject);
			m_Parent = null;
			m_GameObject.m_Scene = null;
		}

		/// <summary>AddComponent&lt;RectTransform&gt; on an object with a plain Transform: the new transform takes its place in the hierarchy.</summary>
		internal RectTransform ReplaceWithRectTransform()
		{
			var rt = new RectTransform { m_GameObject = m_GameObject, m_Parent = m_Parent, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale };
			rt.m_Children.AddRange(m_Children);
			foreach (Transform child in m_Children)
				child.m_Parent = rt;
			if (m_Parent != null)
				m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rt;
			rt.localPosition = m_LocalPosition;
			m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = rt;
			m_GameObject.m_Transform = rt;
			m_Destroyed = true;
			return rt;
		}

		internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
		internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

		public Vector3 localPosition { get => GetLocalPosition(); set => SetLocalPosition(value); }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_Parent == null ? localPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(localPosition);
			set => localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 lossyScale => localToWorldMatrix.lossyScale;
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

		public Vector3 TransformPoint(Vector3 point) { return localToWorldMatrix.MultiplyPoint3x4(point); }
		public Vector3 InverseTransformPoint(Vector3 point) { return worldToLocalMatrix.MultiplyPoint3x4(point); }
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}

		/// <summary>Rotates by Euler angles (degrees) about the object's own axes.</summary>
		public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
	}
}
