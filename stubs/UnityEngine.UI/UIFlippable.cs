// Stand-in for the UI Extensions library's UIFlippable (UnityEngine.UI.Extensions): mirrors a graphic's mesh
// horizontally. It keeps the settings; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
	public class UIFlippable : MonoBehaviour
	{
		[SerializeField] private bool m_Horizontal;

		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
	}
}
