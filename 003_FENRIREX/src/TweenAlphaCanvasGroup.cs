/*
 * Fades alpha like TweenAlpha but prefers a CanvasGroup, whose alpha applies to everything beneath
 * it. It falls back to a SpriteRenderer's colour, then a renderer's material colour, then a
 * CanvasGroup on a child.
 */
using UnityEngine;
using System;
using FENRIREX;

namespace FENRIREX 
{	/// <summary>
	/// Tween the object's alpha.
	/// </summary>
	[Serializable]
	public class TweenAlphaCanvasGroup : UITweener
	{

		private TweenDefinitionAlphaCanvasGroup dataCache;
		
		private CanvasGroup canvasGroup;
		private Material mat;
		private SpriteRenderer spriteRenderer;
		
		/// <summary>
		/// Each fallback runs only when the lookups before it came up empty.
		/// </summary>
		public TweenAlphaCanvasGroup (TSEffectsGroup owner, UITweenerDefinition definition) : base (owner, definition) {
			dataCache = definition as TweenDefinitionAlphaCanvasGroup;
			
			canvasGroup = this.transform.GetComponent<CanvasGroup> ();
			spriteRenderer = this.transform.GetComponent<SpriteRenderer> ();
			
			if (canvasGroup == null) {
				if (spriteRenderer == null) {
					Renderer ren = this.transform.GetComponent<Renderer> ();
					if (ren != null) {
						mat = ren.material;
					}
					if (mat == null) {
						canvasGroup = this.transform.GetComponentInChildren<CanvasGroup> ();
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
				if (canvasGroup != null) {
						return canvasGroup.alpha;
				}
				else if (spriteRenderer != null) {
						return spriteRenderer.color.a;
				}
				else if (mat != null) {
						return mat.color.a;
				}
				// With no target the getter reports 1 and the setter does nothing.
				return 1f;
			}
			set {
				if (canvasGroup != null) { 
						canvasGroup.alpha = value;
				}
				else if (spriteRenderer != null) {
						// Color is a struct, so it is copied, given the new alpha and written
						// back.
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
				// Example: from 0 to 1 at factor 0.5 sets alpha to 0.5.
				value = Mathf.Lerp (dataCache.from, dataCache.to, factor);
		}
		#endregion
	}
}
