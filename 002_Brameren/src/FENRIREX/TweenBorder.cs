/*
 * Tweens the sheen value of a BorderLinesVisual on the tweened object. A TweenDefinitionBorder
 * creates it and supplies the from and to values, and each update lerps between them by the tween
 * factor.
 */
using UnityEngine;

namespace FENRIREX {
	[System.Serializable]
	public class TweenBorder : UITweener
	{
		public TweenBorder(TSEffectsGroup owner, UITweenerDefinition definition) : base(owner, definition)
		{
			dataCache = definition as TweenDefinitionBorder;

			borderEffect = this.transform.GetComponent<BorderLinesVisual>();
		}

		/// <summary>
		/// With no BorderLinesVisual present, reads return 1 and writes are dropped.
		/// </summary>
		public float value
		{
			get
			{
				if (borderEffect != null)
				{
					return borderEffect.SheenAnimationValue;
				}
				return 1.0f;
			}
			set
			{
				if (borderEffect != null)
				{
					borderEffect.SheenAnimationValue = value;
				}
			}
		}

		private TweenDefinitionBorder dataCache;

		private BorderLinesVisual borderEffect;

		protected override void OnUpdate(float factor, bool isFinished)
		{
			// For from 1, to 0 and factor 0.25, the value set is 0.75.
			value = Mathf.Lerp(dataCache.from, dataCache.to, factor);
		}
	}

}
