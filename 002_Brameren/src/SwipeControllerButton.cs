/*
 * Renders one tab of the swipe bar, positioned and sized by its controller, and reports presses
 * through onMouseClick. UpdateButton always applies position and width, but changes effects only
 * when the centred factor differs from the last call: a factor of exactly 1.0 plays the rest
 * effects forward, and any other value plays them back. Rest, UnRest and SampleCenterTweens each
 * skip repeated requests for the same state.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class SwipeControllerButton : MonoBehaviour
{
	[SerializeField] List<TSEffectsGroup> restEffects = new List<TSEffectsGroup>();
	
	[SerializeField] List<TSEffectsGroup> centeredEffects = new List<TSEffectsGroup>();
	
	public event System.Action<SwipeControllerButton> onMouseClick = null;

	public int index { get; private set; }
	
	float lastCenteredFactor = 0.0f;
	
	bool rested = false;
	
	float currentFactor = 0.0f;
	
	public void UpdateButton(float startingPosition, float buttonWidth, float centeredFactor)
	{
		RectTransform selfRectTransform = this.transform as RectTransform;
		
		selfRectTransform.anchoredPosition = new Vector2(startingPosition, selfRectTransform.anchoredPosition.y);
		selfRectTransform.sizeDelta = new Vector2(buttonWidth, selfRectTransform.sizeDelta.y);
		
		// Comparison uses exact floats, so only a changed factor triggers the effect work below.
		if (lastCenteredFactor == centeredFactor)
		{
			return;
		}
		
		if (centeredFactor == 1.0f )
		{
			Rest ();
		}
		else
		{
			UnRest ();
		}
		
		SampleCenterTweens (centeredFactor, true);
		
		lastCenteredFactor = centeredFactor;
	}
	
	public void Init(int index)
	{
		this.index = index;
		rested = false;
		
		currentFactor = 0.0f;
	}
	
	public void OnPressButton()
	{
		if (onMouseClick != null)
		{
			onMouseClick(this);
		}
	}
	
	/// <summary>
	/// Unlike Rest, sets the state unconditionally and skips the rest effects straight to their
	/// end.
	/// </summary>
	public void QuickRest()
	{
		rested = true;
		
		SampleCenterTweens (1.0f, true);
		
		foreach (TSEffectsGroup eg in restEffects)
		{
			eg.SkipToEnd();
		}
	}
	
	public void Rest()
	{
		if (rested == true)
		{
			return;
		}
		
		rested = true;
		
		foreach (TSEffectsGroup eg in restEffects)
		{
			eg.Play (true);
		}
	}
	
	public void UnRest()
	{
		if (rested == false)
		{
			return;
		}
		
		rested = false;
		
		foreach (TSEffectsGroup eg in restEffects)
		{
			eg.Play (false);
		}
	}
	
	
	public void SampleCenterTweens(float factor, bool isFinished)
	{
		if (currentFactor == factor)
		{
			return;
		}
		
		currentFactor = factor;
		
		foreach (TSEffectsGroup eg in centeredEffects)
		{
			eg.SampleTweens (factor, isFinished);
		}
	}
}
