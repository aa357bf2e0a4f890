using Brameren;
using UnityEngine;
using Xunit;
using static TestSession;

/// <summary>
/// The backend client as the program joins it: ServerMessenger and Dataset over StubConnection with
/// the offline server (OfflineStubContext), on the engine's frame loop.
/// </summary>
public class BackendTests
{
	[Fact]
	public void ASessionBringsTheNewPlayersProfileFromTheDataSheetsToTheDataset()
	{
		Dataset dataset = Connect();

		Assert.True(EngineLoop.StepUntil(() => dataset.GetSection("profile") != null, 300));
		DataSection profile = dataset.GetSection("profile");
		long gold;
		int level;
		Assert.True(profile.Get("gold", out gold, 0L));
		Assert.True(profile.Get("level", out level, 0));
		Assert.Equal(1, level);
		TownTiersIdentifier tier = DataManager.UserLevelModel.GetHighestTownTierForLevel(1);
		Assert.True(gold >= DataManager.MatchAnteModel.GetMatchAnte(DataManager.TownTiersModel.GetMatchAnteForId(tier)));
		int classes = 0;
		dataset.EnumSections("character", ds => classes++);
		Assert.Equal(DataManager.PlayerClassModel.GetClassList().Count, classes);
		// the reply's uid and token are kept on the device
		Assert.Equal("offline-1", Keychain.Get("token", string.Empty));
	}
}
