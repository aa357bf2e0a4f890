using System;
using System.Collections;
using GalraTix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The scene loading and coroutine helpers of 001 on the engine stand-in's frame loop.</summary>
public class EngineTests
{
	/// <summary>A scene's settings object: a single-scene singleton registered in Awake.</summary>
	class SceneSettings : SingleSceneSingleton<SceneSettings>
	{
		public int level;
		public int levelSeenInAwake = -1;

		protected override void Awake()
		{
			levelSeenInAwake = level;
			SetInstance(this);
		}
	}

	class Waiter : MonoBehaviour
	{
		public SceneSettings found;

		public IEnumerator WaitForSettings()
		{
			yield return SceneSettings.WaitForLoaded();
			found = SceneSettings.Instance;
		}
	}

	[Fact]
	public void GalraTixLoadsASceneOnALaterFrameAndUnloadingItClearsItsSingleton()
	{
		EngineLoop.Reset();
		EngineLoop.RegisterScene("Menu", () =>
		{
			var go = new GameObject("Settings");
			go.SetActive(false);
			go.AddComponent<SceneSettings>().level = 3;
			go.SetActive(true);
		});
		var waiter = new GameObject("Waiter").AddComponent<Waiter>();
		waiter.StartCoroutine(waiter.WaitForSettings());
		string loaded = null;
		Action<string> onLoaded = name => loaded = name;
		GalraTixManager.OnSceneLoaded += onLoaded;
		try
		{
			GalraTixManager.LoadScene("Menu", true, LoadSceneMode.Additive);
			Assert.False(GalraTixManager.GetIsSceneLoaded("Menu"));
			Assert.True(EngineLoop.StepUntil(() => loaded == "Menu", 10));
			Assert.Equal(3, SceneSettings.Instance.levelSeenInAwake);
			EngineLoop.Step();
			Assert.Same(SceneSettings.Instance, waiter.found);

			GalraTixManager.UnloadScene("Menu");
			Assert.True(EngineLoop.StepUntil(() => !GalraTixManager.GetIsSceneLoaded("Menu"), 10));
			Assert.False(SceneSettings.Exists);
			Assert.True(waiter != null);
		}
		finally
		{
			GalraTixManager.OnSceneLoaded -= onLoaded;
		}
	}

	[Fact]
	public void RoutineManagerStopsEveryRoutineItStarted()
	{
		EngineLoop.Reset();
		var routines = new RoutineManager(new GameObject("Owner").AddComponent<Waiter>());
		int finished = 0;
		IEnumerator Wait(float seconds)
		{
			yield return CoroutineUtil.WaitForSeconds(seconds);
			finished++;
		}

		for (int i = 0; i < 3; i++)
			routines.StartRoutine(Wait(1f));
		EngineLoop.StepUntil(() => Time.time >= 0.5f);
		routines.StopAllRoutines();
		EngineLoop.StepUntil(() => Time.time >= 2f);
		Assert.Equal(0, finished);

		routines.StartRoutine(Wait(1f));
		Assert.True(EngineLoop.StepUntil(() => finished == 1, 60));
	}
}
