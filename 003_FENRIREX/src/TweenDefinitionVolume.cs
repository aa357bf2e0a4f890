/*
 * Holds start and end volume, each limited to 0..1 in the inspector; Create passes this definition
 * to a new TweenVolume for the owner.
 */
namespace FENRIREX {
	
	/// <summary>
	/// Tween the object's volume.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Volume")]
	public class TweenDefinitionVolume : UITweenerDefinition {
		
		[UnityEngine.Range(0f, 1f)]
		public float from = 1f;
		[UnityEngine.Range(0f, 1f)]
		public float to = 1f;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenVolume (owner, this));
		}
	}
}
