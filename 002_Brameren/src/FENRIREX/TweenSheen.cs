/*
 * Tweens the SheenAnimationValue of a SheenEffect on the tweened object. A TweenDefinitionSheen
 * creates it and supplies the from and to values, and each update lerps between them by the tween
 * factor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FENRIREX {

	[System.Serializable]
	public class TweenSheen : UITweener
	{
		public TweenSheen(TSEffectsGroup owner, UITweenerDefinition definition) : base(owner, definition)
		{
			dataCache = definition as TweenDefinitionSheen;

			sheenEffect = this.transform.GetComponent<SheenEffect>();
		}

		/// <summary>
		/// With no SheenEffect present, reads return 1 and writes are dropped.
		/// </summary>
		public float value
		{
			get
			{
				if (sheenEffect != null)
				{
					return sheenEffect.SheenAnimationValue;
				}
				return 1.0f;
			}
			set
			{
				if (sheenEffect != null)
				{
					sheenEffect.SheenAnimationValue = value;
				}
			}
		}

		private TweenDefinitionSheen dataCache;

		private SheenEffect sheenEffect;

		protected override void OnUpdate(float factor, bool isFinished)
		{
			// For from 0, to 1 and factor 0.5, the sheen value set is 0.5.
			value = Mathf.Lerp(dataCache.from, dataCache.to, factor);
		}
	}
}
