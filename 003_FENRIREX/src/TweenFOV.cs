using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the field of view of the object's Camera.
	/// </summary>
	public class TweenFOV : UITweener {

		private TweenDefinitionFOV dataCache;
		private Camera cam;

		public TweenFOV (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionFOV;
			cam = this.transform.GetComponent<Camera> ();
		}

		/// <summary>
		/// Tween's current value; without a Camera reads give 45 and writes do nothing.
		/// </summary>
		public float value {
			get { return (cam != null) ? cam.fieldOfView : 45f; }
			set {
				if (cam != null)
					cam.fieldOfView = value;
			}
		}

		protected override void OnUpdate (float factor, bool isFinished) {
			value = Mathf.Lerp (dataCache.from, dataCache.to, factor);
		}
	}
}
