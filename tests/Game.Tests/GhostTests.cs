using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Ghosts (the rules' allowGhosts) on the shipped sheets, played as in MatchRulesTests.
/// </summary>
public class GhostTests
{
	const long Bandit = 1, Sniper = 2, Third = 3;

	[Fact]
	public void APlayerWithNoClassLeftRisesAsAGhostAfterTheSpawnersTimeAndParalyzesWhomItMeets()
	{
		TileLocation banditTile = new TileLocation(3, 2), sniperTile = new TileLocation(5, 2);
		List<bool> ghostBefore = new List<bool>();
		Func<MapData, bool> hasGhost = mapData => mapData.playerObjects.Any(p => p.classData.playerClass == PlayerClassIdentifier.Ghost);
		MapData board = MatchRulesTests.Play(TownTiersIdentifier.IronMesa, MapIdentifier.TheBadlands,
			new[] { MatchRulesTests.Player(Bandit, PlayerClassIdentifier.Bandit), MatchRulesTests.Player(Sniper, PlayerClassIdentifier.Sniper), MatchRulesTests.Player(Third, PlayerClassIdentifier.Bandit) },
			new[] { banditTile, sniperTile, new TileLocation(7, 7) },
			// Turn 1: the Bandit kills the Sniper, the player's only class.
			mapData => new NewSaveableBoardAct[] { new SaveableBanditShootAct(MatchRulesTests.PlayerOf(mapData, Bandit), mapData.tiles[sniperTile]) },
			mapData => { ghostBefore.Add(hasGhost(mapData)); return new NewSaveableBoardAct[0]; },
			// Turn 3: the player's ghost, risen where the Sniper died, drifts onto the Bandit.
			mapData =>
			{
				ghostBefore.Add(hasGhost(mapData));
				PlayerObject ghost = mapData.GetPlayerObject_UID(Sniper, false);
				return new NewSaveableBoardAct[] { new SaveableMoveAct(ghost, new List<TileMove> { new TileMove(mapData.tiles[new TileLocation(4, 2)], false), new TileMove(mapData.tiles[banditTile], false) }) };
			});

		// The spawner's two ghost-spawn phases have passed by the third turn, and the spawner has gone.
		Assert.Equal(new[] { false, true }, ghostBefore);
		Assert.DoesNotContain(board.boardObjects, o => o.ailments.OfType<GhostSpawnerAilment>().Any());
		PlayerObject risen = board.GetPlayerObject_UID(Sniper, false);
		Assert.Equal(PlayerClassIdentifier.Ghost, risen.classData.playerClass);
		Assert.Equal(board.tiles[banditTile], risen.currentPosition.GetValue());
		Assert.Equal(2, board.GetLivingPlayerObjectCount());
		// Meeting the ghost paralyzes the Bandit (for the turn) and counts for the ghost's player.
		Assert.Equal(1, risen.playerData.MatchResolveData.ghostParalyzeCount);

		// The turn before, reloaded from the match's history, holds the player's ghost again.
		BoardManager.Instance.LoadPreviousTurn();
		Assert.True(UnityEngine.EngineLoop.StepUntil(() => BoardManager.Instance.MapData != board, 40));
		Assert.Equal(PlayerClassIdentifier.Ghost, BoardManager.Instance.MapData.GetPlayerObject_UID(Sniper, false).classData.playerClass);
	}
}
