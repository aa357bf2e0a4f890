using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using FENRIREX;
using GalraTix;

/// <summary>
/// The game's scene switch hooks: analytics screen, moving the matchmaking search UI, the player
/// intro, and data lock and unlock around match scenes.
/// </summary>
public class SceneGroupLoader_BP : SceneGroupLoader
{
	[SerializeField]
	Transform uiContainer = null;

	[SerializeField]
	PlayersIntroduction playersIntroduction = null;

	GameObject searchUIObjectRef = null;

	Coroutine activePlayerIntroductionRoutine = null;

	private IEnumerator Start()
	{
		yield return null;

		//ensure it doesn't miss the first frame of transition
		yield return null;
		if (GalraTixManager.IsActiveScene(GalraTixType.LaunchScene.ToString()))
		{
			//skip the fade time of always splash screen logo
			foreach (TSEffectsGroup inEffectGroup in loadingObject.backgroundObject.inEffects)
			{
				inEffectGroup.SkipToEnd();
			}
		}

		// wait for templates to be registered
		while (currentFrom == null || !GalraTixSettings.Exists)
		{
			yield return null;
		}

		if (currentTo == GalraTixSettings.Instance.Menu)
		{
			MetaAnalytics.SetUIScreen("loadingMenu");
		}
		else if (currentTo == GalraTixSettings.Instance.Game || currentTo == GalraTixSettings.Instance.Tutorial)
		{
			MetaAnalytics.SetUIScreen("loadingGame");
		}

		if (currentTo == GalraTixSettings.Instance.Game
			|| currentTo == GalraTixSettings.Instance.Tutorial)
		{
			var searchUIObject = (GalraTix.SceneObjectReference.GetReferenceInScene("GUI_Menu", "MatchMakingSearchUI"));
			if (searchUIObject != null)
			{
				RectTransform searchUIRect = (RectTransform)searchUIObject.transform;
				// Moved into this loader's container so it survives the menu unloading until the
				// intro destroys it.
				searchUIRect.SetParent(uiContainer, true);
				searchUIRect.SetAsFirstSibling();	// make the search UI be behind the match background

				searchUIRect.anchoredPosition3D = Vector3.zero;
				// Zero anchoredPosition and sizeDelta make the rect fill its new parent, if its
				// anchors are stretched.
				searchUIRect.sizeDelta = Vector2.zero;

				searchUIObjectRef = searchUIObject;
			}
		}
	}

	protected override void CleanupRuntimeExtra()
	{
		// Clears the board map only when the current template is the menu, so a menu leftover is
		// not carried into the next scene group.
		if (SingleSceneSingleton<GalraTixSettings>.Exists &&
			GalraTixSettings.Current == SingleSceneSingleton<GalraTixSettings>.Instance.Menu &&
			SingleSceneSingleton<BoardManager>.Exists)
		{
			if (SingleSceneSingleton<BoardManager>.Instance.mapVisualizer != null)
			{
				SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.ClearMap();
			}
		}
	}

	protected override IEnumerator DoPreLoadActions(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
	{
		if (!GalraTixSettings.Exists)
		{
			yield break;
		}

		// Wait for any popup that requires a forced close to be fully close.
		while (MetaGame.Instance.BlockingPopupCount > 0)
		{
			yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
		}

		if (toTemplate == GalraTixSettings.Instance.Menu)
		{
			// Going to the menu clears the connection settings and unlocks DataManager, which
			// undoes the Lock taken when leaving the menu for a match.
			Singleton<BPNetworkConnect>.Instance.SetConnectionSettings(null);

			// Scene is now loaded at the end of the routine. 
			DataManager.Instance.Unlock();
		}
		else if (fromTemplate == GalraTixSettings.Instance.Menu)
		{
			if (toTemplate == GalraTixSettings.Instance.Game
			  || toTemplate == GalraTixSettings.Instance.Tutorial)
			{
				DataManager.Instance.Lock();

				// queued play matches wait for acknowledge
				while (!SearchingViewController.DidFinishTransitionIn)
				{
					yield return null;
				}

				if (playersIntroduction != null)
				{
					activePlayerIntroductionRoutine = StartCoroutine(PlayerIntroductionRoutine());
				}

				// Waits out the background fade in real time so loading does not start under a
				// half-faded screen.
				yield return CoroutineUtil.WaitForSecondsRealtime(loadingObject.backgroundObject.fadeDuration);
			}
		}
	}

	protected override IEnumerator DoPostLoadActions(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
	{
		if (activePlayerIntroductionRoutine != null)
		{
			// The loading flow waits for the intro to end, so scenes are not revealed mid-intro.
			yield return activePlayerIntroductionRoutine;
		}
		activePlayerIntroductionRoutine = null;

		if (toTemplate == GalraTixSettings.Instance.Game
			|| toTemplate == GalraTixSettings.Instance.Tutorial)
		{
			while (!IngameGUIManager.Exists)
			{
				yield return null;
			}

			if (playersIntroduction != null)
			{
				// Reparented to the in-game GUI so the intro object stays after the loader's
				// scenes go.
				playersIntroduction.transform.SetParent(IngameGUIManager.Instance.transform, true);
			}

			// Holds while a blocking popup still requires the match to be ended.
			while (MetaGame.Instance.ShouldKillMatchDueToBlockingPopup)
			{
				yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
			}
		}
		else
		{
			// We wait for blocking popups to be complete before progressing.
			while (MetaGame.Instance.BlockingPopupCount > 0)
			{
				yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
			}

			Singleton<MenuViewEvents>.Instance.CheckEvents();
		}

		// Finish off loading progress.
		BPLoadProgressor.CompleteAllLoad();
	}

	private IEnumerator PlayerIntroductionRoutine()
	{
		bool waiting = true;

		// make sure all placements have been done, occasionally we go too fast :S
		while (!playersIntroduction.ArePivotsReady())
		{
			yield return null;
		}

		playersIntroduction.PlayIntroduction(() =>
		{
			// The search UI is removed only once the intro finishes, so it stays covered until
			// then.
			if (searchUIObjectRef != null)
			{
				Destroy(searchUIObjectRef);
			}

			waiting = false;
		});

		while (waiting)
		{
			yield return null;
		}
	}
}
