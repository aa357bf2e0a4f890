/*
 * Blends one object's colour between two values. It writes to the first target found: a
 * CanvasRenderer, a SpriteRenderer, a renderer's material, a Light, or a child CanvasRenderer.
 */
using UnityEngine;

namespace FENRIREX {
	/// <summary>
	/// Tween the object's color.
	/// </summary>
	public class TweenColor : UITweener {

		private TweenDefinitionColor dataCache;

		private CanvasRenderer canvasRenderer;
		private Material mat;
		private Light light;
		private SpriteRenderer spriteRenderer;

		/// <summary>
		/// Each early return ends the search, so at most one target field is set and the getter's
		/// check order never has to choose between two.
		/// </summary>
		public TweenColor (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionColor;

			canvasRenderer = this.transform.GetComponent<CanvasRenderer>();
			if (canvasRenderer != null) {
				return;	
			}

			spriteRenderer = this.transform.GetComponent<SpriteRenderer> ();
			if (spriteRenderer != null) {
				return;
			}

			Renderer ren = this.transform.GetComponent<Renderer> ();
			if (ren != null)
			{
				mat = ren.material;
				return;
			}

			light = this.transform.GetComponent<Light> ();
			if (light == null)
			{
				canvasRenderer = this.transform.GetComponentInChildren<CanvasRenderer> ();
			}
		}

		#region Method Overrides:

		/// <summary>
		/// Tween's current value.
		/// </summary>
		public Color value {
			get {
				if (canvasRenderer != null) {
						return canvasRenderer.GetColor ();
				}

				if (mat != null) {
						return mat.color;
				}

				if (spriteRenderer != null) {
						return spriteRenderer.color;
				}

				if (light != null) {
						return light.color;
				}
				// With no target, the colour reads as black and writes are dropped.
				return Color.black;
			}
			set {
				if (canvasRenderer != null) {
						canvasRenderer.SetColor (value);
						return;
				}

				if (mat != null) {
						mat.color = value;
						return;
				}

				if (spriteRenderer != null) {
						spriteRenderer.color = value;
						return;
				}

				if (light != null) {
						light.color = value;
						// The light turns off once r+g+b is 0.01 or less; for example (0.004,
						// 0.003, 0.002) sums to 0.009 and disables it, and any brighter colour
						// turns it back on.
						light.enabled = (value.r + value.g + value.b) > 0.01f;		
				}
			}
		}

		/// <summary>
		/// Tween the value.
		/// </summary>
		protected override void OnUpdate (float factor, bool isFinished){
				value = Color.Lerp (dataCache.from, dataCache.to, factor);
		}

		#endregion
	}
}
