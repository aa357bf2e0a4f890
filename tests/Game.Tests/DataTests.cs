using System.Collections;
using System.Collections.Generic;
using Brameren;
using UnityEngine;
using Xunit;

/// <summary>The data sheets shipped in Resources/DataSheets, loaded by DataManager as the Managers scene does.</summary>
public class DataTests
{
	class Waiter : MonoBehaviour
	{
		public bool ready;

		public IEnumerator WaitForData()
		{
			yield return DataManager.WaitForReady();
			ready = true;
		}
	}

	/// <summary>RuntimeModelDataManager's Awake loads the sheets; a coroutine waits for them on the frame loop.</summary>
	static RuntimeModelDataManager Boot()
	{
		EngineLoop.Reset();
		FoxgloveLoader.Dataset = null;
		MatchRulesModel.forcedMapIdentifier = null;
		RuntimeModelDataManager manager = new GameObject("Managers").AddComponent<RuntimeModelDataManager>();
		Waiter waiter = new GameObject("Waiter").AddComponent<Waiter>();
		waiter.StartCoroutine(waiter.WaitForData());
		Assert.True(EngineLoop.StepUntil(() => waiter.ready, 10));
		return manager;
	}

	/// <summary>A "tun" section as the server sends it: rows is an object of row index to column values.</summary>
	static void SendTuning(string file, string rows)
	{
		GameObject go = new GameObject("Foxglove");
		go.SetActive(false);
		go.AddComponent<ServerMessenger>();
		Dataset dataset = go.AddComponent<Dataset>();
		dataset.Init();
		dataset.Subscribe((change, section) => { });
		DataSection tuning = dataset.CreateSection("tun_1");
		tuning.GetOrCreate("file").Set(DataType.Str, file, false);
		tuning.GetOrCreate("rows").Set(DataType.Dictionary, Parse.Tree(rows, 0)[0].value, false);
		// RuntimeModelDataManager subscribes once the Dataset exists and hears the section as Modified.
		FoxgloveLoader.Dataset = dataset;
		EngineLoop.Step();
		EngineLoop.Step();
	}

	[Fact]
	public void ATunSectionChangesTheRecordOnlyWhileUnlocked()
	{
		Boot();
		Assert.False(DataManager.SettingsModel.ShouldForceUpgrade);

		DataManager.Instance.Lock();
		// Row 0 of SETTINGS is Force Upgrade.
		SendTuning("Settings", "{\"0\":{\"settingsvalue\":\"1\"}}");
		Assert.False(DataManager.SettingsModel.ShouldForceUpgrade);

		DataManager.Instance.Unlock();
		Assert.True(DataManager.SettingsModel.ShouldForceUpgrade);
	}

	[Fact]
	public void ARowNamingNoIdentifierIsLeftOutAndTheRestOfTheSheetLoads()
	{
		Boot();
		List<GearIdentifier> gears = DataManager.GearModel.GetGearsList();
		Assert.Equal(new[] { GearIdentifier.Saw, GearIdentifier.QuickDrawGloves }, gears.GetRange(0, 2));

		// Row 0 of GEAR is the Saw; a tuned identifier that no GearIdentifier names makes the record throw.
		SendTuning("Gear", "{\"0\":{\"identifier\":\"Chainsaw\"}}");

		gears.RemoveAt(0);
		Assert.Equal(gears, DataManager.GearModel.GetGearsList());
		Assert.Equal(0, DataManager.GearModel.GetGearSize(GearIdentifier.Saw));
	}
}
