using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the object from one transform's world position, rotation and scale to another's.
	/// </summary>
	public class TweenTransform : UITweener {

		private TweenDefinitionTransform dataCache;

		public TweenTransform (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionTransform;
		}

		/// <summary>
		/// Without a from transform the tween starts from the object's own values of the moment;
		/// without a to transform nothing moves. With parentWhenFinished the object becomes a child
		/// of the to transform once it arrives there.
		/// </summary>
		protected override void OnUpdate (float factor, bool isFinished) {
			if (dataCache.to == null)
				return;

			Transform target = this.transform;
			Transform from = (dataCache.from != null) ? dataCache.from : target;
			Vector3 fromPosition = from.position;
			Quaternion fromRotation = from.rotation;
			Vector3 fromScale = from.localScale;

			target.position = Vector3.Lerp (fromPosition, dataCache.to.position, factor);
			target.rotation = Quaternion.Lerp (fromRotation, dataCache.to.rotation, factor);
			target.localScale = Vector3.Lerp (fromScale, dataCache.to.localScale, factor);

			if (isFinished && factor >= 1f && dataCache.parentWhenFinished)
				target.SetParent (dataCache.to, true);
		}
	}
}
