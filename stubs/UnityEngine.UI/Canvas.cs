// Stand-in for Unity's UI canvas (UnityEngine.Canvas, UnityEngine.RenderMode): the root of a UI tree. It keeps its
// render mode, camera and sorting; nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2,
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }

		/// <summary>The order the canvas is drawn in; with nothing drawn, that is its sorting order.</summary>
		public int renderOrder { get { return sortingOrder; } }

		/// <summary>The top-most canvas from this one up its parents (this one when there is none above).</summary>
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
						root = c;
				}
				return root;
			}
		}
	}
}
