// Stand-in for Unity's UI (UnityEngine.UI): Graphic and MaskableGraphic, the base of everything the UI draws, and
// GraphicRegistry, the enabled graphics of each canvas. Nothing is drawn: a graphic keeps its colour and material,
// builds its mesh through OnPopulateMesh when UpdateGeometry is called, and answers raycasts from its rect.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultGraphicMaterial;

		[SerializeField] protected Material m_Material;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;

		/// <summary>The mesh built by the last UpdateGeometry.</summary>
		private readonly VertexHelper m_Mesh = new VertexHelper();

		/// <summary>The material used when none is set, shared by all graphics.</summary>
		private static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultGraphicMaterial == null)
					s_DefaultGraphicMaterial = new Material((Shader)null) { name = "Default UI Material" };
				return s_DefaultGraphicMaterial;
			}
		}

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		/// <summary>The set material, or the default one when none is set (setting null goes back to the default).</summary>
		public virtual Material material
		{
			get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
			set { m_Material = value; }
		}

		public virtual Material materialForRendering { get { return material; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>The nearest active and enabled canvas from this object up its parents, or null.</summary>
		public Canvas canvas
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.isActiveAndEnabled)
						return c;
				}
				return null;
			}
		}

		/// <summary>The drawing order of this graphic in its canvas (parents before children, siblings in order),
		/// or -1 when it is not drawn (inactive, disabled or under no canvas).</summary>
		public int depth
		{
			get
			{
				Canvas c = canvas;
				if (c == null || !IsActive())
					return -1;
				int index = 0;
				return FindDepth(c.transform, ref index);
			}
		}

		private int FindDepth(Transform node, ref int index)
		{
			if (!node.gameObject.activeInHierarchy)
				return -1;
			Graphic g = node.GetComponent<Graphic>();
			if (g != null && g.isActiveAndEnabled)
			{
				if (g == this)
					return index;
				index++;
			}
			for (int i = 0; i < node.childCount; i++)
			{
				int found = FindDepth(node.GetChild(i), ref index);
				if (found >= 0)
					return found;
			}
			return -1;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			GraphicRegistry.Register(this);
		}

		protected override void OnDisable()
		{
			GraphicRegistry.Unregister(this);
			base.OnDisable();
		}

		/// <summary>True when the graphic is active and enabled and no enabled CanvasGroup up the hierarchy turns
		/// raycasts off. The point is already known to be inside the rect.</summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera)
		{
			return isActiveAndEnabled && CanvasGroup.AllowsRaycasts(transform);
		}

		/// <summary>Rebuilds the mesh through OnPopulateMesh.</summary>
		protected virtual void UpdateGeometry()
		{
			OnPopulateMesh(m_Mesh);
		}

		/// <summary>Fills the mesh with one quad over the rect, in this graphic's colour.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			Rect r = rectTransform != null ? rectTransform.rect : new Rect();
			vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0f, 0f));
			vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1f, 1f));
			vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1f, 0f));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}

	/// <summary>A graphic that a Mask may clip; nothing is clipped here, since nothing is drawn.</summary>
	public abstract class MaskableGraphic : Graphic
	{
	}

	/// <summary>The active and enabled graphics, by canvas.</summary>
	public static class GraphicRegistry
	{
		private static readonly List<Graphic> s_Graphics = new List<Graphic>();

		internal static void Register(Graphic graphic)
		{
			if (!s_Graphics.Contains(graphic))
				s_Graphics.Add(graphic);
		}

		internal static void Unregister(Graphic graphic)
		{
			s_Graphics.Remove(graphic);
		}

		/// <summary>The registered graphics whose nearest canvas is <paramref name="canvas"/>, in the order they were enabled.</summary>
		public static IList<Graphic> GetGraphicsForCanvas(Canvas canvas)
		{
			s_Graphics.RemoveAll(g => g == null);
			return s_Graphics.FindAll(g => g.isActiveAndEnabled && g.canvas == canvas);
		}
	}
}
