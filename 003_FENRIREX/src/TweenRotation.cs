using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the object's local rotation between two sets of Euler angles.
	/// </summary>
	public class TweenRotation : UITweener {

		private TweenDefinitionRotation dataCache;

		public TweenRotation (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionRotation;
		}

		public Quaternion value {
			get { return this.transform.localRotation; }
			set { this.transform.localRotation = value; }
		}

		/// <summary>
		/// By default the angles themselves are blended, so 0 to 720 turns twice; with
		/// quaternionLerp the shortest turn between the two end rotations is taken.
		/// </summary>
		protected override void OnUpdate (float factor, bool isFinished) {
			if (dataCache.quaternionLerp)
				value = Quaternion.Lerp (Quaternion.Euler (dataCache.from), Quaternion.Euler (dataCache.to), factor);
			else
				value = Quaternion.Euler (Vector3.Lerp (dataCache.from, dataCache.to, factor));
		}
	}
}
