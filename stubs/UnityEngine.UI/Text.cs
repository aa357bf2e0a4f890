// Stand-in for Unity's UI (UnityEngine.UI): Text, a label, and its alignment (UnityEngine.TextAnchor). It keeps its
// string and layout settings; nothing is drawn.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8,
	}
}

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;

		/// <summary>The string shown; null is kept as an empty string.</summary>
		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
	}
}
