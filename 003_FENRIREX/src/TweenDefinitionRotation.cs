/*
 * Holds start and end rotations as Vector3 values and a quaternionLerp flag, off by default;
 * Create builds a TweenRotation from them.
 */
namespace FENRIREX {

	/// <summary>
	/// Tween the object's rotation.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Rotation")]
	public class TweenDefinitionRotation : UITweenerDefinition {

		public UnityEngine.Vector3 from;
		public UnityEngine.Vector3 to;
		public bool quaternionLerp = false;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenRotation (owner, this));
		}
	}
}
