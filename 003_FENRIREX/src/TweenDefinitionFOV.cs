namespace FENRIREX {

	/// <summary>
	/// Tween the object's Camera's field of view.
	/// </summary>
	[System.Serializable]
	[UnityEngine.AddComponentMenu("FENRIREX/Tween/Tween Field of View")]
	public class TweenDefinitionFOV : UITweenerDefinition {

		/// <summary>
		/// Both ends default to 45, so an unedited preset leaves the field of view unchanged.
		/// </summary>
		public float from = 45f;
		public float to = 45f;

		public override UITweener Create (TSEffectsGroup owner)
		{
			return (new TweenFOV (owner, this));
		}
	}
}
