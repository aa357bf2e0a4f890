/*
 * Tests for the scene-group switch, effects groups playing tweens, the asset bundle facade with no
 * bundle files, and load progress, all driven frame by frame through EngineLoop. Most tests start
 * with EngineLoop.Reset. The progress test instead clears the static BPLoadProgressor with
 * CompleteAllLoad, because that state carries over between tests. The switch test also relies on
 * the static SlowSceneSetup.Completed flag and on a handler added to the static OnSwitchCompleted
 * event. FadeGroup builds a one-tween fab and passes it to EffectsGroup, which attaches the group
 * to its target.
 */
using System;
using System.Collections.Generic;
using FENRIREX;
using GalraTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneKit;
using static TestSession;

/// <summary>
/// The scene-group switch, the effects groups and tweens on the frame loop, and the load progress.
/// </summary>
public class FrameworkTests
{
	/// <summary>Holds its scene's initializer open for 3 s, longer than the loading panel shows, like a view that
	/// loads its data.</summary>
	class SlowSceneSetup : MonoBehaviour
	{
		/// <summary>
		/// Static flag, reset by the switch test, so the completion handler can record whether the
		/// menu's setup had finished when the switch completed.
		/// </summary>
		public static bool Completed;
		SceneInitializer initializer;
		int frames;

		/// <summary>
		/// Registering the "slow" wait in Awake holds the scene's initializer open until
		/// Complete("slow") is called from Update.
		/// </summary>
		void Awake()
		{
			initializer = SceneInitializer.GetInitializerForObject(gameObject);
			initializer.WaitForCompletion("slow");
		}

		void Update()
		{
			// At 1/30 s per frame, 90 frames is 3 s. Because the flag is static, only the first
			// instance to reach frame 90 completes its initializer until the test clears the flag.
			if (!Completed && ++frames == 90)
			{
				Completed = true;
				initializer.Complete("slow");
			}
		}
	}

	[Fact]
	public void SwitchToTemplate_LoadsTheTargetGroupThroughTheLoadingScene_AndRaisesOnSwitchCompleted()
	{
		EngineLoop.Reset();
		SlowSceneSetup.Completed = false;
		// "Always" has no main scene and is handed to the loader as alwaysIncludedTemplate, so
		// GUI_Common stays loaded through both switches.
		SceneGroupTemplate always = Program.Template("Always", null, "GUI_Common");
		SceneGroupTemplate menu = Program.Template("Menu", "Menu", "GUI_Menu");
		SceneGroupTemplate game = Program.Template("Game", "Game", "GUI_Ingame");

		EngineLoop.RegisterScene("LaunchScene", () => new GameObject("Launch"));
		EngineLoop.RegisterScene("GUI_LoadingScreen", () =>
		{
			var go = new GameObject("Loader");
			// The loader is built inactive while its private fields are set, so they are in place
			// when the object is activated below. Its 0.5 s show time is well under the 3 s slow
			// setup.
			go.SetActive(false);
			var loader = go.AddComponent<SceneGroupLoader>();
			var loadingObject = new SceneGroupLoadingObject { backgroundObject = new SceneGroupLoadingObject.VisualObject { showDuration = 0.5f, fadeDuration = 0.2f } };
			Set(loader, "loadingObject", loadingObject);
			Set(loader, "loadingSceneName", "GUI_LoadingScreen");
			Set(loader, "alwaysIncludedTemplate", always);
			go.SetActive(true);
		});
		EngineLoop.RegisterScene("GUI_Common", () => new GameObject("Common"));
		EngineLoop.RegisterScene("Menu", () =>
		{
			new GameObject("MenuInitializer").AddComponent<SceneInitializer>();
			new GameObject("MenuSetup").AddComponent<SlowSceneSetup>();
		});
		EngineLoop.RegisterScene("GUI_Menu", () => new GameObject("MenuGUI"));
		EngineLoop.RegisterScene("Game", () => new GameObject("Board"));
		EngineLoop.RegisterScene("GUI_Ingame", () => new GameObject("HUD"));

		// One entry per completed switch: source, target, whether the slow setup had finished, and
		// the SceneGroupLoader stage progress at that moment.
		var completed = new List<(SceneGroupTemplate from, SceneGroupTemplate to, bool setupDone, float progress)>();
		Action<SceneGroupTemplate, SceneGroupTemplate> onCompleted = (from, to) =>
			completed.Add((from, to, SlowSceneSetup.Completed, BPLoadProgressor.GetProgressForId(BPLoadProcessType.SceneGroupLoader)));
		// The event is static, so the finally block removes this handler and later tests do not
		// record into this list.
		GalraTixManager.OnSwitchCompleted += onCompleted;
		try
		{
			SceneManager.LoadScene("LaunchScene");
			EngineLoop.Step();
			Assert.True(GalraTixManager.IsActiveScene("LaunchScene"));

			bool preLoadRan = false;
			// Clearing earlier progress and starting a load lets the SceneGroupLoader stage be
			// tracked. Without this it would read 0, as the last test shows, rather than the 1
			// asserted below.
			BPLoadProgressor.CompleteAllLoad();
			BPLoadProgressor.StartLoad("Menu");
			// The pre-load callback gets the target template and a continuation, and the switch
			// waits until done() is called.
			GalraTixManager.SwitchToTemplate(null, menu, "GUI_LoadingScreen", (to, done) => { preLoadRan = to == menu; done(); });
			// 1000 frames leaves ample room for the 90-frame hold plus the loading panel.
			Assert.True(EngineLoop.StepUntil(() => completed.Count == 1, 1000));
			Assert.True(preLoadRan);
			// The menu's initializer held the switch, and the loader reported its stage done.
			Assert.Equal((null, menu, true, 1f), completed[0]);
			Assert.True(GalraTixManager.GetIsSceneLoaded("GUI_Common"));
			Assert.True(GalraTixManager.GetIsSceneLoaded("GUI_Menu"));
			Assert.True(GalraTixManager.IsActiveScene("Menu"));
			// The loader unloads its own scene once the switch is over.
			Assert.True(EngineLoop.StepUntil(() => !GalraTixManager.GetIsSceneLoaded("GUI_LoadingScreen"), 100));

			// This switch uses no loading scene and no pre-load step. The menu template's scenes
			// are unloaded, while the always-included GUI_Common stays loaded.
			GalraTixManager.SwitchToTemplate(menu, game);
			Assert.True(EngineLoop.StepUntil(() => completed.Count == 2, 1000));
			Assert.Equal(menu, completed[1].from);
			Assert.Equal(game, completed[1].to);
			Assert.False(GalraTixManager.GetIsSceneLoaded("Menu"));
			Assert.False(GalraTixManager.GetIsSceneLoaded("GUI_Menu"));
			Assert.True(GalraTixManager.GetIsSceneLoaded("GUI_Ingame"));
			Assert.True(GalraTixManager.GetIsSceneLoaded("GUI_Common"));
			Assert.True(GalraTixManager.IsActiveScene("Game"));
		}
		finally
		{
			GalraTixManager.OnSwitchCompleted -= onCompleted;
		}
	}

	static TSEffectsGroup FadeGroup(GameObject target, float duration)
	{
		// The fab holds a single alpha tween from 0 to 1 over the given duration, played forward.
		var fab = new GameObject("FadeFab").AddComponent<TSTweenFab>();
		var alpha = fab.gameObject.AddComponent<TweenDefinitionAlpha>();
		alpha.from = 0f;
		alpha.to = 1f;
		alpha.duration = duration;
		fab.tweeners = new List<UITweenerDefinition> { alpha };
		return EffectsGroup(target, fab, AnimationOrTween.Direction.Forward);
	}

	/// <summary>An effects group on target that plays fab in playDirection, set up as a view's is.</summary>
	static TSEffectsGroup EffectsGroup(GameObject target, TSTweenFab fab, AnimationOrTween.Direction playDirection)
	{
		// The target is inactive while the definition and settings are assigned, and is activated
		// only once the group is fully set up.
		target.SetActive(false);
		var group = target.AddComponent<TSEffectsGroupNormal>();
		group.definition = ScriptableObject.CreateInstance<TSEffectsGroupDefinition>();
		group.definition.tweens.Add(new TSPlayableTweenObjectDefinition { tweenFab = fab, playDirection = playDirection });
		group.effectSettings = ScriptableObject.CreateInstance<TSEffectGroupEffectSettings>();
		target.SetActive(true);
		return group;
	}

	[Fact]
	public void EffectsGroup_PlaysItsTweenToTheEndOnTheFrameLoop_AndReportsFinished_BothWays()
	{
		EngineLoop.Reset();
		var panel = new GameObject("Panel");
		CanvasRenderer canvasRenderer = panel.AddComponent<CanvasRenderer>();
		TSEffectsGroup group = FadeGroup(panel, 0.5f);
		int finished = 0;
		group.onFinished.AddListener(() => finished++);

		group.Play(true);
		Assert.True(group.IsPlaying);
		// Seven frames is 7/30 ≈ 0.233 s, about 47% of the 0.5 s fade. The 0.3–0.6 range allows
		// for easing.
		for (int i = 0; i < 7; i++)
			EngineLoop.Step();
		// 7 frames of 1/30 s into a 0.5 s fade.
		Assert.InRange(canvasRenderer.GetAlpha(), 0.3f, 0.6f);
		Assert.Equal(0, finished);

		Assert.True(EngineLoop.StepUntil(() => finished == 1, 100));
		Assert.Equal(1f, canvasRenderer.GetAlpha());
		Assert.False(group.IsPlaying);

		// Playing backward runs the alpha from 1 back to 0 and raises onFinished again, so the
		// count reaches 2.
		group.Play(false);
		Assert.True(EngineLoop.StepUntil(() => finished == 2, 100));
		Assert.Equal(0f, canvasRenderer.GetAlpha());
	}

	[Fact]
	public void EffectsGroup_SkipToEnd_AppliesTheEndValueAndFinishesThePlay()
	{
		EngineLoop.Reset();
		var panel = new GameObject("Panel");
		CanvasRenderer canvasRenderer = panel.AddComponent<CanvasRenderer>();
		// A 10 s fade cannot end on its own within the two frames stepped here, so only SkipToEnd
		// can finish it.
		TSEffectsGroup group = FadeGroup(panel, 10f);
		int finished = 0;
		group.onFinished.AddListener(() => finished++);

		group.Play(true);
		EngineLoop.Step();
		group.SkipToEnd();
		Assert.Equal(1f, canvasRenderer.GetAlpha());
		// onFinished is only checked after this further frame, not straight after SkipToEnd.
		EngineLoop.Step();
		Assert.Equal(1, finished);
		Assert.False(group.IsPlaying);
	}

	[Fact]
	public void EffectsGroup_SetToDisableAfterForward_HidesItsTargetOncePlayedForward()
	{
		EngineLoop.Reset();
		var panel = new GameObject("Panel");
		panel.AddComponent<CanvasRenderer>();
		TSEffectsGroup group = FadeGroup(panel, 0.5f);
		// whenFinished is set after the group is built, so the setting is read when the play
		// finishes.
		group.effectSettings.whenFinished = DisableCondition.DisableAfterForward;
		int finished = 0;
		group.onFinished.AddListener(() => finished++);

		group.Play(true);
		Assert.True(EngineLoop.StepUntil(() => finished == 1, 100));
		// The target's deactivation is checked one frame after onFinished has fired.
		EngineLoop.Step();
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void EffectsGroup_WithReverseDirection_PlaysEveryTweenOfItsFabBackwards()
	{
		EngineLoop.Reset();
		var panel = new GameObject("Panel");
		CanvasRenderer canvasRenderer = panel.AddComponent<CanvasRenderer>();
		var fab = new GameObject("FadeScaleFab").AddComponent<TSTweenFab>();
		var alpha = fab.gameObject.AddComponent<TweenDefinitionAlpha>();
		alpha.from = 0f;
		alpha.to = 1f;
		alpha.duration = 0.5f;
		var scale = fab.gameObject.AddComponent<TweenDefinitionScale>();
		scale.from = Vector3.zero;
		scale.to = Vector3.one;
		scale.duration = 0.5f;
		fab.tweeners = new List<UITweenerDefinition> { alpha, scale };
		// With Reverse, a forward Play runs both the alpha and scale tweens toward their "from"
		// values.
		TSEffectsGroup group = EffectsGroup(panel, fab, AnimationOrTween.Direction.Reverse);
		int finished = 0;
		group.onFinished.AddListener(() => finished++);

		// played forward, a reverse fab runs both its tweens back to their start
		group.Play(true);
		Assert.True(EngineLoop.StepUntil(() => finished == 1, 100));
		Assert.Equal(0f, canvasRenderer.GetAlpha());
		Assert.Equal(Vector3.zero, panel.transform.localScale);
	}

	[Fact]
	public void AssetBundleFacade_WithNoBundleFiles_EndsEveryLoadInItsCallback()
	{
		EngineLoop.Reset();
		Dictionary<string, string[]> bundles = null;
		// With no bundle files present, both async calls still invoke their callbacks.
		BPAB.LoadAssetBundlesOfTypeAsync(BPAssetBundleType.GUI, new[] { "icons" }, result => bundles = result);
		bool assetCallback = false;
		// Starting with a non-null asset shows that the callback actually wrote null.
		GameObject asset = new GameObject("not loaded");
		BPAB.LoadAssetAsync<GameObject>(BPAssetBundleType.BoardObjects, "cougar", "cougar_prefab", result => { assetCallback = true; asset = result; });

		Assert.True(EngineLoop.StepUntil(() => bundles != null && assetCallback, 10));
		// The bundle that could not be read is listed with no assets.
		Assert.Empty(bundles["icons"]);
		Assert.Null(asset);
		// The synchronous load of an unreadable bundle returns null.
		Assert.Null(BPAB.LoadAsset<Sprite>(BPAssetBundleType.GUI, "icons", "Classes/X512/hud.png"));
	}

	[Fact]
	public void LoadProgressor_ReportsEachStageOfTheLoad_AndTheWeightedTotal()
	{
		// This test does not reset EngineLoop, so it clears the static progress itself first.
		BPLoadProgressor.CompleteAllLoad();
		BPLoadProgressor.StartLoad("Always");
		BPLoadProgressor.SetProgressForId(BPLoadProcessType.LaunchSceneStart, 0.5f);
		// Expected total: 2 × 0.5 / 6 ≈ 0.1667, which times 0.4 gives ≈ 0.0667.
		Assert.Equal(0.5f, BPLoadProgressor.GetProgressForId(BPLoadProcessType.LaunchSceneStart));
		// While only "Always" loads its share is scaled down to 40%: LaunchSceneStart weighs 2 of 6.
		Assert.Equal(2f * 0.5f / 6f * 0.4f, BPLoadProgressor.GetTotalProgress(), 4);

		// A stage of a process that was not started is not tracked.
		BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, 0.3f);
		Assert.Equal(0f, BPLoadProgressor.GetProgressForId(BPLoadProcessType.SceneGroupLoader));

		// Starting "Game" adds its stages, so the total weight becomes 11, and the expected total
		// below has no 0.4 factor.
		BPLoadProgressor.StartLoad("Game");
		BPLoadProgressor.SetProgressForId(BPLoadProcessType.SceneGroupLoader, 0.4f);
		// CompleteId puts the stage at 1. The total is (1 + 1.2 + 2) / 11 = 4.2 / 11 ≈ 0.3818.
		BPLoadProgressor.CompleteId(BPLoadProcessType.LoadingBasics);
		Assert.Equal(0.4f, BPLoadProgressor.GetProgressForId(BPLoadProcessType.SceneGroupLoader));
		Assert.Equal(1f, BPLoadProgressor.GetProgressForId(BPLoadProcessType.LoadingBasics));
		// Weights 2 (launch, at 0.5), 3 (scene groups, at 0.4), 2 (basics, done) out of 11.
		Assert.Equal((2f * 0.5f + 3f * 0.4f + 2f) / 11f, BPLoadProgressor.GetTotalProgress(), 4);

		// After CompleteAllLoad no stage is tracked, so reads return 0.
		BPLoadProgressor.CompleteAllLoad();
		Assert.Equal(0f, BPLoadProgressor.GetProgressForId(BPLoadProcessType.SceneGroupLoader));
	}
}
