/*
 * Sets the tween object's local scale by blending the definition's from and to vectors at the
 * factor that UITweener's Update or Sample passes in.
 */
using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the object's local scale.
	/// </summary>
	public class TweenScale : UITweener {

		private TweenDefinitionScale dataCache;

		public TweenScale (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionScale;
		}

		public Vector3 value {
			get { return this.transform.localScale; }
			set { this.transform.localScale = value; }
		}

		protected override void OnUpdate (float factor, bool isFinished) {
			// Factor 0.5 from (1,1,1) to (3,3,3) gives (2,2,2).
			value = Vector3.Lerp (dataCache.from, dataCache.to, factor);
		}
	}
}
