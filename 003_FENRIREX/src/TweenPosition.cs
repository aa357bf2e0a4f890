using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the object's position, local unless the definition asks for world space.
	/// </summary>
	public class TweenPosition : UITweener {

		private TweenDefinitionPosition dataCache;

		public TweenPosition (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionPosition;
		}

		public Vector3 value {
			get { return dataCache.worldSpace ? this.transform.position : this.transform.localPosition; }
			set {
				if (dataCache.worldSpace)
					this.transform.position = value;
				else
					this.transform.localPosition = value;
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
