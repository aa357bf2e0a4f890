/*
 * Fades one object's alpha between the from and to values of a TweenDefinitionAlpha. The
 * constructor picks a single target, and the value property reads and writes alpha on that target,
 * driven by OnUpdate on each sample.
 */
using UnityEngine;
using System;
using FENRIREX;

namespace FENRIREX 
{	/// <summary>
	/// Tween the object's alpha.
	/// </summary>
	[Serializable]
	public class TweenAlpha : UITweener
	{

		private TweenDefinitionAlpha dataCache;

		private CanvasRenderer canvasRenderer;
		private Material mat;
		private SpriteRenderer spriteRenderer;

		/// <summary>
		/// Lookup order: CanvasRenderer, then SpriteRenderer, then a Renderer's material, then a
		/// CanvasRenderer on a child; each later step runs only when the earlier ones found
		/// nothing.
		/// </summary>
		public TweenAlpha (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionAlpha;

			canvasRenderer = this.transform.GetComponent<CanvasRenderer> ();
			spriteRenderer = this.transform.GetComponent<SpriteRenderer> ();

			if (canvasRenderer == null) {
				if (spriteRenderer == null) {
					Renderer ren = this.transform.GetComponent<Renderer> ();
					if (ren != null) {
						mat = ren.material;
					}
					if (mat == null) {
						canvasRenderer = this.transform.GetComponentInChildren<CanvasRenderer> ();
					}
				}
			}
		}

		#region Method Overrides:

		/// <summary>
		/// Tween's current value.
		/// </summary>
		public float value {
			get {
				if (canvasRenderer != null) {
						return canvasRenderer.GetAlpha ();
				}
				else if (spriteRenderer != null) {
						return spriteRenderer.color.a;
				}
				else if (mat != null) {
						return mat.color.a;
				}
				// With no target, alpha reads as fully opaque and writes are ignored.
				return 1f;
			}
			set {
				if (canvasRenderer != null) {
						canvasRenderer.SetAlpha (value);
				}
				else if (spriteRenderer != null) {
						Color c = spriteRenderer.color;
						c.a = value;
						spriteRenderer.color = c;
				}
				else if (mat != null) {
						Color c = mat.color;
						c.a = value;
						mat.color = c;
				}
			}
		}

		/// <summary>
		/// Tween the value.
		/// </summary>
		protected override void OnUpdate (float factor, bool isFinished)
		{
				// Mathf.Lerp clamps factor to 0..1; with from 1 and to 0, a factor of 0.25 gives
				// alpha 0.75.
				value = Mathf.Lerp (dataCache.from, dataCache.to, factor);
		}
		#endregion
	}
}
