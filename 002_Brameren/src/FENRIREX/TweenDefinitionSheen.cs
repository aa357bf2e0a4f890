/*
 * Inspector settings for a sheen tween, with start and end values clamped to 0 to 1, turned into a
 * TweenSheen for an effects group.
 */
using UnityEngine;

namespace FENRIREX {
    [System.Serializable, AddComponentMenu("FENRIREX/Tween/Tween Sheen")]
	public class TweenDefinitionSheen : UITweenerDefinition
	{
		[Range(0.0f, 1.0f)]
		public float from = 1.0f;
		[Range(0.0f, 1.0f)]
		public float to = 1.0f;

		public override UITweener Create(TSEffectsGroup owner)
		{
			return new TweenSheen(owner, this);
		}
	}
}
