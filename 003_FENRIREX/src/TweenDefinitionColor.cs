namespace FENRIREX {

	/// <summary>
	/// Tween the object's color.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Color")]
	public class TweenDefinitionColor : UITweenerDefinition {

		/// <summary>
		/// Both ends default to white, so an unedited preset leaves the color unchanged.
		/// </summary>
		public UnityEngine.Color from = UnityEngine.Color.white;
		public UnityEngine.Color to = UnityEngine.Color.white;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenColor (owner, this));
		}
	}
}
