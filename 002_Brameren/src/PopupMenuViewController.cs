/*
 * Base for popups: Back pops the popup off its navigation controller only when no transition is
 * running and the subclass's BackSub hook returns true.
 */
using UnityEngine;
using FENRIREX;

public abstract class PopupMenuViewController : TSViewController
{
	[SerializeField] private CanvasGroup canvasGroup;

	public override void ViewWillAppear(bool animated)
	{
		// Rewinds each entry-transition effect to its start so the appear animation can replay.
		foreach(var effect in transitionInTween)
		{
			effect.ResetToStart();
		}
	}

	public sealed override void Back()
	{
		OnPressBack();
	}

	private void OnPressBack()
	{
		if(NavigationController == null || NavigationController.IsInTransition)
			return;

		if(BackSub() == false)
			return;

		NavigationController.PopViewController();
		
		canvasGroup.alpha = 1f;
	}

	public virtual bool BackSub()
	{
		return true;
	}
}
