/*
 * Holds references to two Transforms rather than fixed values, plus a parentWhenFinished flag;
 * Create builds a TweenTransform from this definition.
 */
namespace FENRIREX {
	
	/// <summary>
	/// Tween another object's transform properties.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Transform")]
	public class TweenDefinitionTransform : UITweenerDefinition {
		
		public UnityEngine.Transform from;
		public UnityEngine.Transform to;
		public bool parentWhenFinished = false;
		
		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenTransform (owner, this));
		}
	}
}
