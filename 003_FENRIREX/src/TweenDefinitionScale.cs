/*
 * Holds start and end local scales, both Vector3.one by default; Create passes this definition to
 * a new TweenScale for the given owner.
 */
namespace FENRIREX {

	/// <summary>
	/// Tween the object's local scale.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Scale")]
	public class TweenDefinitionScale : UITweenerDefinition {

		public UnityEngine.Vector3 from = UnityEngine.Vector3.one;
		public UnityEngine.Vector3 to = UnityEngine.Vector3.one;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenScale (owner, this));
		}
	}
}
