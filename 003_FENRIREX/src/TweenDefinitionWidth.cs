/*
 * Holds from and to widths, both 100 by default; Create passes this definition to a new TweenWidth
 * for the given owner.
 */
namespace FENRIREX {
	
	/// <summary>
	/// Tween the object's width.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Width")]
	public class TweenDefinitionWidth : UITweenerDefinition {
		
		public float from = 100f;
		public float to = 100f;
		
		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenWidth (owner, this));
		}
	}
}
