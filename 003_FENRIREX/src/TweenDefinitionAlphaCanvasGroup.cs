/*
 * Holds start and end CanvasGroup alpha, each limited to 0..1 in the inspector; Create wraps this
 * definition in a new TweenAlphaCanvasGroup for the owner.
 */
namespace FENRIREX {

	/// <summary>
	/// Tween the object's CanvasGroup's alpha.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Alpha Canvas Group")]
	public class TweenDefinitionAlphaCanvasGroup : UITweenerDefinition {

		[UnityEngine.Range(0f, 1f)]
		public float from = 1f;
		[UnityEngine.Range(0f, 1f)]
		public float to = 1f;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenAlphaCanvasGroup (owner, this));
		}
	}
}
