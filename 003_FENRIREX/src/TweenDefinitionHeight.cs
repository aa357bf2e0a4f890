/*
 * Holds from and to heights, both 100 by default; Create passes this definition to a new
 * TweenHeight for the given owner.
 */
namespace FENRIREX {

	/// <summary>
	/// Tween the object's height.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Height")]
	public class TweenDefinitionHeight : UITweenerDefinition {

		public float from = 100f;
		public float to = 100f;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenHeight (owner, this));
		}
	}
}
