// Stand-in for UnityEngine (Unity is the host and is not rebuilt): RectTransform, the Transform of UI objects. It keeps
// anchors, pivot, anchored position and size delta; its rect and local position follow from those and the parent's rect.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchoredPosition = Vector2.zero;
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform() { }

		public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
		public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
		public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
		public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

		public Vector3 anchoredPosition3D
		{
			get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z);
			set { m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; }
		}

		Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

		/// <summary>The rectangle in local space: its size is the anchors' share of the parent's size plus sizeDelta, placed around the pivot.</summary>
		public Rect rect
		{
			get
			{
				Rect pr = ParentRect;
				float w = (m_AnchorMax.x - m_AnchorMin.x) * pr.width + m_SizeDelta.x;
				float h = (m_AnchorMax.y - m_AnchorMin.y) * pr.height + m_SizeDelta.y;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}

		/// <summary>Where the anchored position is measured from, in the parent's local space.</summary>
		Vector2 AnchorReference()
		{
			Rect pr = ParentRect;
			return new Vector2(
				pr.x + (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x) * pr.width,
				pr.y + (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y) * pr.height);
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 a = AnchorReference();
			return new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, m_LocalPosition.z);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			Vector2 a = AnchorReference();
			m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
			m_LocalPosition.z = value.z;
		}

		/// <summary>The lower-left corner relative to the lower-left anchor.</summary>
		public Vector2 offsetMin
		{
			get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
			set
			{
				Vector2 offset = value - offsetMin;
				m_SizeDelta -= offset;
				m_AnchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
			}
		}

		/// <summary>The upper-right corner relative to the upper-right anchor.</summary>
		public Vector2 offsetMax
		{
			get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
			set
			{
				Vector2 offset = value - offsetMax;
				m_SizeDelta += offset;
				m_AnchoredPosition += Vector2.Scale(offset, m_Pivot);
			}
		}
	}
}
