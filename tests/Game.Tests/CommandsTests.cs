using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug console's commands as the player types them into the start (Program.HandleLine), while their owners
/// live: here the board's replay commands during an offline match.
/// </summary>
public class CommandsTests
{
	/// <summary>Each player's piece on the board: its owner and its tile.</summary>
	static string[] Pieces(BoardManager board)
	{
		return board.MapData.playerObjects.Select(p => p.playerData.uid + "@" + p.currentPosition.GetValue().TileLocationToString()).ToArray();
	}

	/// <summary>The match waits for the players' acts of that turn.</summary>
	static bool ActingInTurn(int turn)
	{
		return BoardManager.Exists && BoardManager.Instance.CurrentTurn == turn && GameSimulation.Instance.CurrentPhase is ActionPhase;
	}

	[Fact]
	public void LoadPreviousTurnPutsBackTheBoardOfTheTurnBeforeAndTheMatchReplaysFromIt()
	{
		TestSession.BootToMenu();
		Program.HandleLine("OfflineGameStart");
		Assert.True(EngineLoop.StepUntil(() => ActingInTurn(1), 20000));
		string[] turnOne = Pieces(BoardManager.Instance);
		Assert.True(EngineLoop.StepUntil(() => ActingInTurn(2), 20000));
		string[] turnTwo = Pieces(BoardManager.Instance);

		Program.HandleLine("LoadPreviousTurn");
		Assert.Equal(1, BoardManager.Instance.CurrentTurn);
		Assert.Equal(turnOne, Pieces(BoardManager.Instance));

		// The turn's saved random seed came back with its board: the turn plays out again as it did.
		Assert.True(EngineLoop.StepUntil(() => ActingInTurn(2), 20000));
		Assert.Equal(turnTwo, Pieces(BoardManager.Instance));
	}
}
