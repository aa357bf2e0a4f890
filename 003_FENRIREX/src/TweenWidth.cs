using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the width of the object's RectTransform.
	/// </summary>
	public class TweenWidth : UITweener {

		private TweenDefinitionWidth dataCache;
		private RectTransform rectTransform;

		public TweenWidth (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionWidth;
			rectTransform = this.transform as RectTransform;
		}

		/// <summary>
		/// Tween's current value; an object without a RectTransform reads 0 and is left alone.
		/// </summary>
		public float value {
			get { return (rectTransform != null) ? UIHelpers.GetWidth (rectTransform) : 0f; }
			set {
				if (rectTransform != null)
					UIHelpers.SetWidth (rectTransform, value);
			}
		}

		protected override void OnUpdate (float factor, bool isFinished) {
			value = Mathf.Lerp (dataCache.from, dataCache.to, factor);
		}
	}
}
