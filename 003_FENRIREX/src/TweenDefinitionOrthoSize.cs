/*
 * Holds from and to orthographic sizes, both 1 by default; Create passes this definition to a new
 * TweenOrthoSize for the given owner.
 */
namespace FENRIREX {

	/// <summary>
	/// Tween the object's orthographic size.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Orthographic Size")]
	public class TweenDefinitionOrthoSize : UITweenerDefinition {

		public float from = 1f;
		public float to = 1f;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenOrthoSize (owner, this));
		}
	}
}
