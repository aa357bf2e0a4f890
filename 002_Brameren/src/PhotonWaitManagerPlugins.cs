/*
 * Two Phase steps that run when a match scene starts. WaitForScenePhase waits until the scene
 * switch to its waitingTemplate has finished and the HUD is initialized. It then binds players to
 * the HUD unless the board came from save data, applies lighting and highlights, and starts the
 * map's music and ambience if they are not already playing. ZoomCameraPhase hides the player
 * pieces, plays the camera transition for its longest tweener duration, and then shows each piece
 * with an effect, once per instance.
 */
using System.Collections;
using FENRIREX;
using GalraTix;
using UnityEngine;

public class WaitForScenePhase : Phase
{
	[SerializeField] private SceneGroupTemplate waitingTemplate;

	/// <summary>
	/// Set by the event handler, which is subscribed in Awake, so a switch that completes before
	/// ExecuteRoutine starts is still noticed; it is never reset.
	/// </summary>
	private bool isSceneManagementFinished;

	private void Awake()
	{
		GalraTixManager.OnSwitchCompleted += OnSwitchCompleted;
	}

	private void OnDestroy()
	{
		GalraTixManager.OnSwitchCompleted -= OnSwitchCompleted;
	}

	private void OnSwitchCompleted(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
	{
		if (toTemplate == waitingTemplate)
		{
			isSceneManagementFinished = true;
		}
	}

	protected override IEnumerator ExecuteRoutine()
	{
		while (!isSceneManagementFinished || !SingleSceneSingleton<IngameGUIManager>.Exists || !SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.IsInitialized)
		{
			yield return null;
		}

		MapData mapData = SingleSceneSingleton<BoardManager>.Instance.MapData;
		// Save data skips the HUD binding.
		if (!SingleSceneSingleton<BoardManager>.Instance.usingSaveData)
		{
			SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController.BindPlayers(mapData);
		}

		// Waits one physics step before applying lighting and highlights.
		yield return new WaitForFixedUpdate();
		MapSceneLoader.ApplyLighting();
		SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.HighlightNonResetableSpecials();
		
		string musicKey = DataManager.MapModel.GetMusicKey(Singleton<GameController>.Instance.GameModeData.map);
		if (!string.IsNullOrEmpty(musicKey))
		{
			// Music that is already playing is not restarted, and the call takes that branch.
			if (AudioController.IsValidAudioID(musicKey) && !AudioController.IsPlaying(musicKey))
			{
				AudioController.PlayMusic(musicKey, 1f, 0f, 0f);
			}
			else
			{
				Debug.LogWarning(string.Format("Music key was not a valid key: {0}", musicKey));
			}
		}

		string ambienceKey = DataManager.MapModel.GetAmbienceKey(Singleton<GameController>.Instance.GameModeData.map);
		if (!string.IsNullOrEmpty(ambienceKey))
		{
			if (AudioController.IsValidAudioID(ambienceKey) && !AudioController.IsPlaying(ambienceKey))
			{
				AudioController.Play(ambienceKey);
			}
			else
			{
				Debug.LogWarning(string.Format("Ambiance key was not a valid key: {0}", ambienceKey));
			}
		}
	}
}

public class ZoomCameraPhase : Phase
{
	/// <summary>
	/// Makes a repeated ExecuteRoutine on the same instance do nothing.
	/// </summary>
	private bool cameraZoomed;

	private void Awake()
	{
		cameraZoomed = false;
	}

	protected override IEnumerator ExecuteRoutine()
	{
		if (!cameraZoomed)
		{
			cameraZoomed = true;

			foreach (PlayerObject playerObject in SingleSceneSingleton<BoardManager>.Instance.MapData.playerObjects)
			{
				BaseVisualBoardObject visualBoardObject = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.GetVisualBoardObject(playerObject);
				visualBoardObject.DisableRenderers();
			}

			TSEffectsGroup effectsGroup = MapCameraManager.Instance.GetMainCameraTransitionAnimation();
			effectsGroup.Play(true);

			// Starting at int.MinValue means the first tweener always replaces it; tweeners of 0.8
			// and 1.5 seconds give 1.5.
			float duration = int.MinValue;
			foreach (TSPlayableTweenObjectDefinition tween in effectsGroup.definition.tweens)
			{
				foreach (UITweenerDefinition tweener in tween.tweenFab.tweeners)
				{
					if (duration < tweener.duration)
					{
						duration = tweener.duration;
					}
				}
			}

			yield return new WaitForSeconds(duration);
			// Forces the group to its final state once the wait has passed.
			effectsGroup.SkipToEnd();

			foreach (PlayerObject playerObject in SingleSceneSingleton<BoardManager>.Instance.MapData.playerObjects)
			{
				BaseVisualBoardObject visualBoardObject = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.GetVisualBoardObject(playerObject);
				visualBoardObject.EnableRenderers();
				// Each piece is shown again and then gets its own effect, with the player object
				// passed through the BoardObject cast to int.
				EffectsEvent.Instantiate((int)(BoardObject)playerObject, false).RunAnimation();
			}
		}
	}
}
