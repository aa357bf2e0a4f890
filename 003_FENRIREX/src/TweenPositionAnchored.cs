using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the anchored position of the object's RectTransform.
	/// </summary>
	public class TweenPositionAnchored : UITweener {

		private TweenDefinitionPositionAnchored dataCache;
		private RectTransform rectTransform;

		public TweenPositionAnchored (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionPositionAnchored;
			rectTransform = this.transform as RectTransform;
		}

		/// <summary>
		/// Tween's current value; an object without a RectTransform reads zero and is left alone.
		/// </summary>
		public Vector3 value {
			get { return (rectTransform != null) ? rectTransform.anchoredPosition3D : Vector3.zero; }
			set {
				if (rectTransform != null)
					rectTransform.anchoredPosition3D = value;
			}
		}

		/// <summary>
		/// X and Y keep their current value when their switch is off; Z always follows the tween.
		/// </summary>
		protected override void OnUpdate (float factor, bool isFinished) {
			Vector3 current = value;
			Vector3 target = Vector3.Lerp (dataCache.from, dataCache.to, factor);
			value = new Vector3 (dataCache.tweenX ? target.x : current.x, dataCache.tweenY ? target.y : current.y, target.z);
		}
	}
}
