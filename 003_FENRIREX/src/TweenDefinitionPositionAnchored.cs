/*
 * Holds start and end anchored positions with X and Y flags; Create passes this definition to a
 * new TweenPositionAnchored for the owner.
 */
namespace FENRIREX {

	/// <summary>
	/// Tween the object's position.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Position Anchored")]
	public class TweenDefinitionPositionAnchored : UITweenerDefinition {

		public UnityEngine.Vector3 from;
		public UnityEngine.Vector3 to;
		public bool tweenX = true;
		public bool tweenY = true;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenPositionAnchored (owner, this));
		}
	}
}
