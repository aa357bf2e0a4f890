using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the volume of the object's AudioSource.
	/// </summary>
	public class TweenVolume : UITweener {

		private TweenDefinitionVolume dataCache;
		private AudioSource audioSource;

		public TweenVolume (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionVolume;
			audioSource = this.transform.GetComponent<AudioSource> ();
		}

		/// <summary>
		/// Tween's current value; without an AudioSource reads give 1 and writes do nothing.
		/// </summary>
		public float value {
			get { return (audioSource != null) ? audioSource.volume : 1f; }
			set {
				if (audioSource != null)
					audioSource.volume = value;
			}
		}

		protected override void OnUpdate (float factor, bool isFinished) {
			value = Mathf.Lerp (dataCache.from, dataCache.to, factor);
		}
	}
}
