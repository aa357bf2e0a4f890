using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the orthographic size of the object's Camera.
	/// </summary>
	public class TweenOrthoSize : UITweener {

		private TweenDefinitionOrthoSize dataCache;
		private Camera cam;

		public TweenOrthoSize (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionOrthoSize;
			cam = this.transform.GetComponent<Camera> ();
		}

		/// <summary>
		/// Tween's current value; without a Camera reads give 1 and writes do nothing.
		/// </summary>
		public float value {
			get { return (cam != null) ? cam.orthographicSize : 1f; }
			set {
				if (cam != null)
					cam.orthographicSize = value;
			}
		}

		protected override void OnUpdate (float factor, bool isFinished) {
			value = Mathf.Lerp (dataCache.from, dataCache.to, factor);
		}
	}
}
