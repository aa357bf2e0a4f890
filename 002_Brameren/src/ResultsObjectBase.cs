/*
 * Base for results rows and banners: it plays or skips their entry effects, and each subclass
 * folds its own value into a running total.
 */
using UnityEngine;
using FENRIREX;

public abstract class ResultsObjectBase : MonoBehaviour
{
	[SerializeField] private TSEffectsGroup[] inEffects;

	public void Show()
	{
		for(int i = 0; i < inEffects.Length; i++)
		{
			inEffects[i].Play();
		}
	}

	public void SkipToEnd()
	{
		for(int i = 0; i < inEffects.Length; i++)
		{
			inEffects[i].SkipToEnd();
		}
	}

	public abstract float AddValue(float animatedTotalValue);
}
