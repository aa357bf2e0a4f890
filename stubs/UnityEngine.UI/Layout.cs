// Stand-in for Unity's UI layout (UnityEngine.UI): LayoutElement, HorizontalLayoutGroup and LayoutRebuilder. They
// keep their settings; no layout is computed, since nothing is drawn and the code reads no laid-out size.
namespace UnityEngine.UI
{
	public class LayoutElement : EventSystems.UIBehaviour
	{
		[SerializeField] private float m_MinWidth = -1f;
		[SerializeField] private float m_PreferredWidth = -1f;

		/// <summary>The least width the layout gives the element; -1 when unset.</summary>
		public float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }

		/// <summary>The width the layout gives the element when there is room; -1 when unset.</summary>
		public float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
	}

	public class HorizontalLayoutGroup : EventSystems.UIBehaviour
	{
	}

	public static class LayoutRebuilder
	{
		/// <summary>Lays the rect out at once: nothing to do, no layout is computed.</summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }

		/// <summary>Marks the rect for layout at the end of the frame: nothing to do, no layout is computed.</summary>
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}
