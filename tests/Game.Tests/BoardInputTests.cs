using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The board's touch input as the start's player gives it: typed lines (Program.HandleLine) put the touch screen's
/// finger on the board's tiles, whose colliders the board's raycast hits, and press the HUD's submit button.
/// </summary>
public class BoardInputTests
{
	[Fact]
	public void ThePlayerDragsTheirPieceToATileAndSubmitsTheMoveBeforeTheTurnTimerRunsOutAndTheTurnMovesIt()
	{
		TestSession.BootToMenu();
		Program.HandleLine("OfflineGameStart");
		// The player's turn: the controller has put up the previews of their actions.
		PlayerObject player = null;
		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<GameSimulation>.Exists && SingleSceneSingleton<GameSimulation>.Instance.CurrentPhase is ActionPhase
			&& (player = SingleSceneSingleton<BoardManager>.Instance.MapData.GetPlayerObject_UID(SingleSceneSingleton<PlayerProfile>.Instance.UID)) != null
			&& player.playerActions.Any(a => a.actionVisualizer != null), 100000));
		BoardManager board = SingleSceneSingleton<BoardManager>.Instance;
		BaseTurnTimer timer = board.turnTimer;
		Tile from = player.currentPosition.GetValue();
		Tile to = player.playerActions.SelectMany(a => a.GetDragRespondingTiles(board.MapData)).First(t => t != from);

		Program.HandleLine("drag " + from.TileLocationToString() + " " + to.TileLocationToString());
		Assert.True(EngineLoop.StepUntil(() => !Input.touching, 10));
		Program.HandleLine("click submitActionButton");
		// The player's wait ends (the bots act by themselves, within a few seconds): the turn goes on while the timer still runs.
		Assert.True(EngineLoop.StepUntil(() => !(SingleSceneSingleton<GameSimulation>.Instance.CurrentPhase is ActionPhase), 300));
		Assert.False(timer.IsFinished());

		Assert.True(EngineLoop.StepUntil(() => SingleSceneSingleton<GameSimulation>.Instance.CurrentPhase is EndTurnPhase, 10000));
		Assert.Equal(to, player.currentPosition.GetValue());
		Assert.False(player.punished);
	}
}
