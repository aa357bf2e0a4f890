/*
 * Swaps a board object's renderer materials for dissolve copies, animates their dissolve value
 * over a set duration, then puts the original materials back. SetData must run first; PlayIn or
 * PlayOut apply the copies and start FadeRoutine, which calls Stop and then the callback when it
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VisualObjectDissolvePlayer : MonoBehaviour
{
	/// <summary>
	/// Indexed by shaderVariant: only that keyword is enabled, and a variant outside 0 to 2
	/// disables all three.
	/// </summary>
	private static readonly string[] SHADER_KEYWORDS = new string[] {"_VARIANT_PLAIN", "_VARIANT_COLORIZE", "_VARIANT_BUMP"};

	/// <summary>
	/// Holds the originals in renderer order so Stop can restore them by index.
	/// </summary>
	private readonly List<Material> oldMaterials = new List<Material>();

	private Material appearMaterial;
	private BaseVisualBoardObject visualBoardObject;
	private float appearDuration;
	private int shaderVariant;

	private bool isPlaying;

	public void SetData(Material appearMaterial, BaseVisualBoardObject visualBoardObject, float appearDuration,
		int shaderVariant)
	{
		this.appearMaterial = appearMaterial;
		this.visualBoardObject = visualBoardObject;
		this.appearDuration = appearDuration;
		this.shaderVariant = shaderVariant;
	}

	public Coroutine PlayIn(System.Action onFinished)
	{
		isPlaying = true;

		ApplyFadeMaterialsToRenderers();

		return StartCoroutine(FadeRoutine(true, onFinished));
	}

	public Coroutine PlayOut(System.Action onFinished)
	{
		isPlaying = true;

		ApplyFadeMaterialsToRenderers();

		return StartCoroutine(FadeRoutine(false, onFinished));
	}

	private void ApplyFadeMaterialsToRenderers()
	{
		// Calling this during an active fade saves the fade copies in place of the originals.
		oldMaterials.Clear();

		foreach (var renderer in visualBoardObject.renderers)
		{
			oldMaterials.Add(renderer.material);
			var textureRef = renderer.material.mainTexture;
			renderer.material = Instantiate(appearMaterial);
			// Carries the original main texture over onto the dissolve copy.
			renderer.material.SetTexture("_MainTex", textureRef);
			renderer.material.SetInt("_Variant", shaderVariant);

			for (int i = 0; i < SHADER_KEYWORDS.Length; i++)
			{
				if (i == shaderVariant)
				{
					renderer.material.EnableKeyword(SHADER_KEYWORDS[i]);
				}
				else
				{
					renderer.material.DisableKeyword(SHADER_KEYWORDS[i]);
				}
			}
		}
	}

	private IEnumerator FadeRoutine(bool forward, System.Action onFinished)
	{
		float duration = 0;

		while (true)
		{
			duration += Time.deltaTime;

			// Clamping makes the last frame hit exactly 1 or 0 and lets the equality check below
			// end the loop; e.g. a 0.5 duration with 0.2-second frames runs 0.2, 0.4, then 0.5.
			if (duration > appearDuration)
			{
				duration = appearDuration;
			}

			float currentOpacity;

			if (forward)
			{
				currentOpacity = (duration / appearDuration);
			}
			else
			{
				currentOpacity = 1 - (duration / appearDuration);
			}

			visualBoardObject.SetRenderDissolve(currentOpacity);

			if (duration == appearDuration)
			{
				break;
			}

			yield return null;
		}

		Stop();

		if (onFinished != null)
		{
			onFinished();
		}
	}

	public void Stop()
	{
		// isPlaying keeps a second call from restoring twice; this does not halt the running
		// coroutine.
		if (!isPlaying)
		{
			return;
		}

		isPlaying = false;

		for (int i = 0; i < oldMaterials.Count; i++)
		{
			visualBoardObject.renderers[i].material = oldMaterials[i];
		}

		oldMaterials.Clear();
	}
}
