/*
 * Holds start and end positions, flags for the X and Y axes, and a worldSpace flag kept out of the
 * inspector; Create builds a TweenPosition from them.
 */
namespace FENRIREX {

	/// <summary>
	/// Tween the object's position.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Position")]
	public class TweenDefinitionPosition : UITweenerDefinition
	{
		public UnityEngine.Vector3 from;
		public UnityEngine.Vector3 to;
		public bool tweenX = true;
		public bool tweenY = true;

		[UnityEngine.HideInInspector]
		public bool worldSpace;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenPosition (owner, this));
		}
	}
}
