// Stand-in for Unity's UI (UnityEngine.UI): ScrollRect, a scrolling view. It keeps its scroll position; nothing is
// laid out or drawn.
namespace UnityEngine.UI
{
	public class ScrollRect : EventSystems.UIBehaviour
	{
		private float m_VerticalNormalizedPosition = 1f;

		/// <summary>The vertical scroll position, kept between 0 (bottom) and 1 (top).</summary>
		public float verticalNormalizedPosition
		{
			get { return m_VerticalNormalizedPosition; }
			set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
		}
	}
}
