// Stand-in for Unity's UI (UnityEngine.UI.CanvasScaler): how a canvas scales with the screen. It keeps its
// settings; nothing is drawn.
namespace UnityEngine.UI
{
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		[SerializeField, Range(0f, 1f)] private float m_MatchWidthOrHeight;

		/// <summary>0 scales the canvas with the screen width, 1 with its height, values between blend both.</summary>
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
	}
}
