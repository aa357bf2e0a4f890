using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the height of the object's RectTransform.
	/// </summary>
	public class TweenHeight : UITweener {

		private TweenDefinitionHeight dataCache;
		private RectTransform rectTransform;

		public TweenHeight (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionHeight;
			rectTransform = this.transform as RectTransform;
		}

		/// <summary>
		/// Tween's current value; an object without a RectTransform reads 0 and is left alone.
		/// </summary>
		public float value {
			get { return (rectTransform != null) ? rectTransform.rect.height : 0f; }
			set {
				if (rectTransform != null)
					rectTransform.sizeDelta = new Vector2 (rectTransform.sizeDelta.x, rectTransform.sizeDelta.y + value - rectTransform.rect.height);
			}
		}

		protected override void OnUpdate (float factor, bool isFinished) {
			value = Mathf.Lerp (dataCache.from, dataCache.to, factor);
		}
	}
}
