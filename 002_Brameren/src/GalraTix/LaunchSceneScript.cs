using System.Collections;
using UnityEngine;
using FENRIREX;
using GalraTix;

namespace GalraTix
{
	/// <summary>
	/// Drives the launch flow: manager scene, splash fade, GUI scenes, privacy-terms gate, data
	/// readiness, then the menu or tutorial template.
	/// </summary>
	public class LaunchSceneScript : MonoBehaviour
	{
		/// <summary>
		/// Use this after starting the load process to start the normal flow, otherwise the launch scene performs the normal flow steps.
		/// </summary>
		public static bool DidStartNormalFlow { get; private set; }

		[SerializeField]
		private int framesToWait;

		[SerializeField]
		private string managerSceneName;

		[SerializeField]
		private AudioSource startupSFX;

		[SerializeField]
		TSEffectsGroup fadeOutSplashScreen = null;

		private void Awake()
		{
			// Set in Awake so other scripts can tell during their own startup that the launch
			// scene owns the flow.
			DidStartNormalFlow = true;
			
			//this will start the load and loading then waits for the rest of the loading (except for loading screen) to finish before starting the actual load process.
			//we can hook into the load process now the most/all other systems are ready.
			//some systems still need an update to happen, hence the frame wait.
			BPLoadProgressor.StartLoad("Always");
		}

		/// <summary>
		/// The progress values 0.1, 0.2, 0.5, 0.6, 0.7, 0.9 and 1 mark stages of one load id; they
		/// only rise except on the retry path.
		/// </summary>
		private IEnumerator Start()
		{
			//just to be sure everything has been initialized properly.
			while (framesToWait-- > 0)
			{
				yield return null;
			}

			// Sets the invariant culture before other scenes load, so number parsing and
			// formatting do not depend on the device locale.
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

			GalraTixManager.LoadScene(managerSceneName, true, UnityEngine.SceneManagement.LoadSceneMode.Additive );
			
			//always wait for the optional manager scene to load, regardless of it's existence
			while (!GalraTixManager.GetIsSceneLoaded(managerSceneName))
			{
				yield return null;
			}

			//Fade out splash screen after Managers has done it's thing
			if (fadeOutSplashScreen != null)
			{
				fadeOutSplashScreen.Play(true);

				while (fadeOutSplashScreen.IsPlaying)
				{
					yield return null;
				}
			}

			//big loading circle
			BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.1f);

			// The three GUI scenes are requested together and awaited later, so loading them
			// overlaps with the terms popup.
			GalraTixManager.LoadScene("GUI_LoadingScreen", true, UnityEngine.SceneManagement.LoadSceneMode.Additive);
			GalraTixManager.LoadScene("GUI_Popup", true, UnityEngine.SceneManagement.LoadSceneMode.Additive);

			GalraTixManager.LoadScene("GUI_Common", true, UnityEngine.SceneManagement.LoadSceneMode.Additive);

			//need to be loaded before Always is loaded.
			if (!Brameren.GDPRHelper.TermsAccepted)
			{
				GDPRPopup popup = null;
				while (popup == null)
				{
					popup = GDPRPopupReferencer.GDPRPopup;
					yield return null;
				}
				popup.Show();

				// Blocks all further startup until the terms are accepted; there is no timeout.
				while (!Brameren.GDPRHelper.TermsAccepted)
				{
					yield return null;
				}
				popup.Hide();
			}

			BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.2f);

			// Kept across scene loads so the startup sound is not cut off when this launch scene
			// unloads; the object is destroyed after 10 seconds.
			DontDestroyOnLoad(startupSFX);
			startupSFX.Play();
			Destroy(startupSFX.gameObject, 10);

			while (!GalraTixManager.GetIsSceneLoaded("GUI_LoadingScreen") ||
				!GalraTixManager.GetIsSceneLoaded("GUI_Popup") ||
				!GalraTixManager.GetIsSceneLoaded("GUI_Common"))
			{
				yield return null;
			}

			BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.5f);

			while (!MetaGame.Exists || !MetaGame.Instance.IsReady)
			{
				yield return null;
			}
			while (!PlayerProfile.Exists || !PlayerProfile.Instance.IsReady)
			{
				yield return null;
			}

			// We wait for blocking popups to be complete before progressing.
			while (MetaGame.Instance.BlockingPopupCount > 0)
			{
				yield return CoroutineUtil.WaitForSecondsRealtime(0.1f);
			}

			// Wait for unlocking, which is the default state.
			// This way unlock between scenes is non-blocking.
			yield return DataManager.WaitForReady();

			ReloadTemplatePostInitialize(this, true);
		}

		/// <summary>
		/// Called with fromLaunchScene false from elsewhere; then the menu switch starts from the
		/// current template instead of null.
		/// </summary>
		public static void ReloadTemplatePostInitialize(MonoBehaviour owner, bool fromLaunchScene)
		{
			Singleton<TutorialStepMessenger>.Instance.LoadFromSaveData(() =>
			{
				owner.StartCoroutine(SwitchToTemplateRoutine(fromLaunchScene));
			});
		}

		private static IEnumerator SwitchToTemplateRoutine(bool fromLaunchScene)
		{
			Debug.Log("SwitchToTemplateRoutine raised, waiting until load is completely finished");
			// If a switch to something other than the tutorial is still active, waits for it to
			// end before choosing a chapter.
			if (SceneGroupLoader.ActiveToTemplate != GalraTixSettings.Instance.Tutorial)
			{
				while (SceneGroupLoader.ActiveToTemplate != null)
				{
					yield return null;
				}
			}

			BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.6f);

			//At this point, we can check what name string is on the file,
			//and load the next scene template with that name.
			var currentChapter = TutorialStepMessenger.Instance.CurrentChapter;
			var sceneTemplateName = DataManager.TutorialChaptersModel.GetSceneTemplateString(currentChapter);

			// Advances the captured chapter and template name, then calls back once the next
			// chapter has loaded; callers wait on a flag set by that callback.
			System.Action<System.Action> SkipToNextChapter = delegate (System.Action callback)
			{
				Debug.Log("SwitchToTemplateRoutine SkipToNextChapter raised");
				currentChapter = DataManager.TutorialChaptersModel.GetNextChapter(currentChapter);
				sceneTemplateName = DataManager.TutorialChaptersModel.GetSceneTemplateString(currentChapter);

				TutorialStepMessenger.Instance.LoadChapter(currentChapter, () => callback());
			};

			//check for several skipping conditions
			if (currentChapter == TutorialChaptersIdentifier.Promotion && !MetaGame.CharacterCards.CanPromote(PlayerClassIdentifier.Bandit))
			{
				bool waitForChapterLoad = true;
				SkipToNextChapter(() => waitForChapterLoad = false);

				while (waitForChapterLoad)
				{
					yield return null;
				}
			}

			// Skips the strongbox chapter unless slot 0 exists and is Ready; the null and count
			// checks come first so an empty list is never indexed.
			if (currentChapter == TutorialChaptersIdentifier.StrongboxPreOpen &&
				(MetaGame.StrongBox.SlotData.Count == 0 || (MetaGame.StrongBox.SlotData[0] == null || MetaGame.StrongBox.SlotData[0].state != SlotState.Ready))
				)
			{
				bool waitForChapterLoad = true;
				SkipToNextChapter(() => waitForChapterLoad = false);

				while (waitForChapterLoad)
				{
					yield return null;
				}
			}

			// Unlike the two checks above, this loops until a chapter maps to a real template; a
			// chain of SKIP_CHAPTER entries is skipped in one pass.
			while (sceneTemplateName == "SKIP_CHAPTER")
			{
				bool waitForChapterLoad = true;
				SkipToNextChapter(() => waitForChapterLoad = false);

				while (waitForChapterLoad)
				{
					yield return null;
				}
			}
			
			BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.7f);

			Debug.Log("SwitchToTemplateRoutine loading template name: " + sceneTemplateName);

			//Because the game is in 'loading screen' mode, these frames will be longer than they should be, this is a known issue.

			switch (sceneTemplateName)
			{
				// Any unknown template name falls through to the menu.
				default:
				case "TUTORIAL_MENU_SCENE":
					{
						var fromTemplate = fromLaunchScene ? null : GalraTixSettings.Current;
						BPLoadProgressor.StartLoad("Menu");
						BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 1);
						GalraTixManager.SwitchToTemplate(fromTemplate, GalraTixSettings.Instance.Menu, "GUI_LoadingScreen");
						break;
					}
				case "TUTORIAL_GAME_SCENE":
					{
						Debug.Log("SwitchToTemplateRoutine loading game, needs to know photon region first");
						BPLoadProgressor.StartLoad("Game");

						TryStartGameAndSwitchToTutorialTemplate();

						break;
					}
			}
			
			// Waits until the launch scene is active before unloading it, because GalraTixManager
			// would not unload it earlier.
			if (fromLaunchScene)
			{
				while (!GalraTixManager.IsActiveScene(GalraTixType.LaunchScene.ToString()))
				{
					yield return null;
				}

				//unload the launch scene now that we skipped over the game scene startup
				GalraTixManager.UnloadScene(GalraTixType.LaunchScene.ToString());
			}
		}

		/// <summary>
		/// Keeps retrying with no limit or delay until the match start succeeds; each failure drops
		/// progress back to 0.7.
		/// </summary>
		private static void TryStartGameAndSwitchToTutorialTemplate()
		{
			NetworkPingPhotonRegions.GetBestPhotonRegion(code =>
			{
				BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.9f);

				int photonCode = (int)code;
				TownTiersIdentifier tierIdentifier = PlayerProfile.Instance.TownTierSelected.value;
				var startParams = new GameStartParams(tierIdentifier, true, photonCode);

				// Keeps the screen awake during the match.
				Screen.sleepTimeout = SleepTimeout.NeverSleep;

				Debug.Log("PostSplashScreenScript TryStartGameAndSwitchToTemplate calling GameStarter to set up match");
				GameStarter.TryStartGame(startParams, response =>
				{
					if (response != MultiplayerResponseType.Success)
					{
						BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.7f);
						Debug.LogError("PostSplashScreenScript TryStartGameAndSwitchToTemplate GameStarter.TryStartGame failed, response = " + response + ". retrying");
						TryStartGameAndSwitchToTutorialTemplate();
						return;
					}

					BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 1);

					//Now that FindMatch and JoinByMatchId is called, we switch from loading screen to tutorial game scene
					Debug.Log("PostSplashScreenScript TryStartGameAndSwitchToTemplate calling switch to tutorial game scene");

					GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, GalraTixSettings.Instance.Tutorial, "GUI_LoadingScreen");
				});
			});
		}
	}
}
