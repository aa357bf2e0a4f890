/*
 * Drives a bear hazard through the move phases. When it has no angered target, it walks straight
 * along walkDirection and turns when blocked; when it has one, it chases along a computed path. At
 * PrePriority(Move) it records which players lie in a straight line and how far away they are, and
 * MidPriority(Move) compares that record with their new positions to choose a target. A meat slab
 * on the board or a custom-trigger interaction can also set the target. Chasing queues moves and
 * sets chasedThisTurn, which makes the LateMove walking and turning steps stand down for that
 * turn.
 */
using System.Collections.Generic;

public class BearAI : HazardAIAction
{
	/// <summary>
	/// Chase target; each hook drops it as soon as its position reads null.
	/// </summary>
	public BoardObject angeredObject;
	public TileDirection walkDirection;
	/// <summary>
	/// Upper bound for the chase loop, which starts at path index 1, so at most chaseTiles - 1
	/// steps are queued per chase.
	/// </summary>
	public short chaseTiles;
	private bool chasedThisTurn;
	/// <summary>
	/// Player-to-straight-line-distance record taken at PrePriority(Move), then read and replaced
	/// in MidPriority(Move).
	/// </summary>
	private List<KeyValuePair<PlayerObject, int>> linearPlayers;

	public BearAI( MapData mapData, HazardObject hazardObject, short chaseTiles ) : base( mapData, hazardObject )
	{
		this.chaseTiles = chaseTiles;
		chasedThisTurn = false;
		Tile position = target.currentPosition.GetValue();
		if( position != null )
		{
			// Faces a random free neighbour and derives walkDirection from it; with no position,
			// both keep their defaults.
			position.TryGetRandomFreeNeighboringTile( target.moveableHeight.GetValue(), out target.lookAtTile );
			position.TryGetTileDirectionStraight( target.lookAtTile, out walkDirection );
		}

		linearPlayers = new List<KeyValuePair<PlayerObject, int>>();
	}

	public BearAI( MapData mapData, HazardObject hazardObject, BearAISaveData saveData ) : base( mapData, hazardObject, saveData )
	{
		angeredObject = mapData.GetBoardObject( saveData.angeredObjectID );
		walkDirection = saveData.walkDirection;
		chaseTiles = saveData.chaseTiles;
		chasedThisTurn = false;
		Tile position = target.currentPosition.GetValue();
		// lookAtTile is rebuilt as the neighbour in the saved walkDirection.
		position.TryGetTileFromDirection( walkDirection, out target.lookAtTile );
		linearPlayers = new List<KeyValuePair<PlayerObject, int>>();
	}

	#region Action

	public override void PrePriority( Priority priority )
	{
		if( priority != Priority.Move && priority != Priority.LateMove )
		{
			return;
		}
		if( angeredObject != null && angeredObject.currentPosition.GetValue() == null )
		{
			angeredObject = null;
		}
		// With no target, any meat slab on the board becomes the target.
		if( angeredObject == null )
		{
			TryFollowMeatSlab();
		}
		if( priority == Priority.Move )
		{
			Tile curPos = target.currentPosition.GetValue();
			if( angeredObject == null )
			{
				// Fresh turn without a target: reset the chase flag and record straight-line
				// players with their distances, for MidPriority to compare.
				chasedThisTurn = false;
				linearPlayers.Clear();
				foreach( PlayerObject player in mapData.playerObjects )
				{
					Tile playerPos = player.currentPosition.GetValue();
					TileDirection dirToPlay;
					if( !curPos.TryGetTileDirectionStraight( playerPos, out dirToPlay ) )
					{
						continue;
					}
					int dist;
					curPos.TryGetTileDistanceStraight( playerPos, dirToPlay, out dist );
					linearPlayers.Add( new KeyValuePair<PlayerObject, int>( player, dist ) );
				}
			}
			else
			{
				chasedThisTurn = true;
				PathCalculator pathCalc = new PathCalculator();
				// Walking previousNode back from the returned node and reversing puts the chain's
				// last node at index 0, which serves as the starting tile of step 1.
				NodeInfo children = pathCalc.GetPath( curPos, angeredObject.currentPosition.GetValue(), target.moveableHeight.GetValue() );
				List<NodeInfo> children2 = new List<NodeInfo>();
				while( children != null )
				{
					children2.Add( children );
					children = children.previousNode;
				}
				children2.Reverse();
				// Example: chaseTiles 3 on a five-node path queues only 0→1 and 1→2, each a
				// PriorityBoardAct at Priority.Move with a preventive move preset, a position
				// change and a move animation.
				for( int i = 1; i < chaseTiles && i < children2.Count; i++ )
				{
					Tile curTile = children2[i - 1].node as Tile;
					Tile nextTile = children2[i].node as Tile;
					PriorityBoardAct act = new PriorityBoardAct( target, Priority.Move );
					act.SetPreventivePreset_Move( curTile, nextTile );
					new AdjustValueEffects( act, target.currentPosition.CreateValueChangeObject( nextTile ) );
					new PlayAnimationEffects( act, EffectsEvent.Move( target, nextTile ) );
				}
			}
		}
		if( priority == Priority.LateMove )
		{
			// LateMove order: skip if already chased; otherwise a meat slab target ends the step
			// without moving; otherwise step forward; otherwise turn and try forward once more.
			if( chasedThisTurn )
			{
				return;
			}
			if( TryFollowMeatSlab() )
			{
				return;
			}
			if( TryMoveForward() )
			{
				return;
			}
			if( !TryChangeFreeDirection() )
			{
				return;
			}
			TryMoveForward();
		}
	}

	public override void MidPriority( Priority priority )
	{
		if( priority != Priority.Move )
		{
			return;
		}
		if( chasedThisTurn )
		{
			return;
		}
		if( angeredObject != null && angeredObject.currentPosition.GetValue() == null )
		{
			angeredObject = null;
		}
		// Runs whether or not a target is set, so a meat slab on the board replaces any current
		// target.
		TryFollowMeatSlab();
		Tile curPos = target.currentPosition.GetValue();
		if( angeredObject == null )
		{
			List<KeyValuePair<PlayerObject, int>> linearPlayers = new List<KeyValuePair<PlayerObject, int>>();
			foreach( PlayerObject player in mapData.playerObjects )
			{
				Tile playerPos = player.currentPosition.GetValue();
				TileDirection dirToPlay;
				int dist;
				if( !curPos.TryGetTileDirectionStraight( playerPos, out dirToPlay ) )
				{
					continue;
				}
				curPos.TryGetTileDistanceStraight( playerPos, dirToPlay, out dist );
				// A player angers the bear when the earlier record held them at a smaller distance
				// than now, e.g. recorded 2 and now 3; the direction is not compared. Each
				// whisperer or feather addition gets its own prevent roll, and a later player in
				// the loop can overwrite an earlier target.
				if( LinqExtensions.LinqExtensions.AnySafe( this.linearPlayers, ( i ) => i.Key == player && i.Value < dist ) )
				{
					PassiveAnimalWhisperer addition;
					if( player.ContainsAddition( out addition ) && BPRandom.PassedRandomCheck( addition.preventChance ) )
					{
						continue;
					}
					PassiveEagleFeather addition2;
					if( player.ContainsAddition( out addition2 ) && BPRandom.PassedRandomCheck( addition2.preventChance ) )
					{
						continue;
					}
					angeredObject = player;
				}
				linearPlayers.Add( new KeyValuePair<PlayerObject, int>( player, dist ) );
			}
			// The new record replaces the old one, so the next comparison starts from these
			// distances.
			this.linearPlayers = linearPlayers;
		}
		if( angeredObject != null )
		{
			chasedThisTurn = true;
			PathCalculator pathCalc = new PathCalculator();
			NodeInfo children = pathCalc.GetPath( curPos, angeredObject.currentPosition.GetValue(), target.moveableHeight.GetValue() );
			List<NodeInfo> children2 = new List<NodeInfo>();
			while( children != null )
			{
				children2.Add( children );
				children = children.previousNode;
			}
			children2.Reverse();
			for( int i = 1; i < chaseTiles && i < children2.Count; i++ )
			{
				Tile curTile = children2[i - 1].node as Tile;
				Tile nextTile = children2[i].node as Tile;
				// Same chase as in PrePriority, but queued as QuickBoardAct rather than
				// PriorityBoardAct.
				QuickBoardAct act = new QuickBoardAct( target );
				act.SetPreventivePreset_Move( curTile, nextTile );
				new AdjustValueEffects( act, target.currentPosition.CreateValueChangeObject( nextTile ) );
				new PlayAnimationEffects( act, EffectsEvent.Move( target, nextTile ) );
			}
		}
	}

	public override void PostPriority( Priority priority )
	{
		if( priority != Priority.LateMove )
		{
			return;
		}
		if( angeredObject != null && angeredObject.currentPosition.GetValue() == null )
		{
			angeredObject = null;
		}
		if( angeredObject != null )
		{
			return;
		}
		if( chasedThisTurn )
		{
			return;
		}
		// Only a bear that is walking turns here: when the tile ahead is missing or blocking at
		// its height, it picks a new direction, aims lookAtTile that way and plays a LookAt
		// animation in a FinalizeBoardAct.
		Tile curPos = target.currentPosition.GetValue();
		if( curPos != null )
		{
			Tile forwardTile;
			if( !curPos.TryGetTileFromDirection( walkDirection, out forwardTile ) || forwardTile.IsBlocking( target.moveableHeight.GetValue() ) )
			{
				if( TryChangeFreeDirection() )
				{
					curPos.TryGetTileFromDirection( walkDirection, out target.lookAtTile );
					FinalizeBoardAct act2 = new FinalizeBoardAct( target );
					new PlayAnimationEffects( act2, EffectsEvent.LookAt( target, target.lookAtTile ) );
				}
			}
		}
	}
	#endregion
	#region Interaction
	public override void HandleInteraction( BoardObject interactor, CategoryType categoryType, List<InteractionData> interactionData )
	{
		if( categoryType != CategoryType.CustomTrigger )
		{
			return;
		}
		// Works on a copy, so the caller's list is untouched while rejected interactions are
		// removed.
		List<InteractionData> possibleInteractions = new List<InteractionData>( interactionData );
		while( true )
		{
			// Interactions are drawn at random. A prevented one is removed, and the first
			// interactor not prevented becomes the target; if all are prevented, the target is
			// left unchanged.
			InteractionData interaction = possibleInteractions[BPRandom.Next( possibleInteractions.Count )];
			PassiveAnimalWhisperer addition;
			if( interaction.responsibleInteractor.ContainsAddition( out addition ) && BPRandom.PassedRandomCheck( addition.preventChance ) )
			{
				possibleInteractions.Remove( interaction );
				if( possibleInteractions.Count == 0 )
				{
					break;
				}
				continue;
			}
			PassiveEagleFeather addition2;
			if( interaction.responsibleInteractor.ContainsAddition( out addition2 ) && BPRandom.PassedRandomCheck( addition2.preventChance ) )
			{
				possibleInteractions.Remove( interaction );
				if( possibleInteractions.Count == 0 )
				{
					break;
				}
				continue;
			}
			angeredObject = interaction.responsibleInteractor;
			break;
		}
	}
	/// <summary>
	/// Tries one rotation step left and right, then two steps, then the reverse, accepting only
	/// existing non-blocking tiles, and picks at random among free choices. Example: left blocked
	/// and right free gives right. Returns false with walkDirection unchanged when every option is
	/// blocked.
	/// </summary>
	public bool TryChangeFreeDirection()
	{
		int height = target.moveableHeight.GetValue();
		TileDirection left = TileDirectionFunctions.RotateLeft( walkDirection );
		TileDirection right = TileDirectionFunctions.RotateRight( walkDirection );
		Tile position = target.currentPosition.GetValue();
		Tile leftTile;
		Tile rightTile;
		List<TileDirection> possibleDirections = new List<TileDirection>();
		if( position.TryGetTileFromDirection( left, out leftTile ) && !leftTile.IsBlocking( height ) )
		{
			possibleDirections.Add( left );
		}
		if( position.TryGetTileFromDirection( right, out rightTile ) && !rightTile.IsBlocking( height ) )
		{
			possibleDirections.Add( right );
		}
		if( possibleDirections.Count == 0 )
		{
			left = TileDirectionFunctions.RotateLeft( left );
			right = TileDirectionFunctions.RotateRight( right );
			if( position.TryGetTileFromDirection( left, out leftTile ) && !leftTile.IsBlocking( height ) )
			{
				possibleDirections.Add( left );
			}
			if( position.TryGetTileFromDirection( right, out rightTile ) && !rightTile.IsBlocking( height ) )
			{
				possibleDirections.Add( right );
			}
			if( possibleDirections.Count == 0 )
			{
				TileDirection reverse = TileDirectionFunctions.Flip( walkDirection );
				Tile reverseTile;
				if( !position.TryGetTileFromDirection( reverse, out reverseTile ) || reverseTile.IsBlocking( height ) )
				{
					return false;
				}
				walkDirection = reverse;
				return true;
			}
		}
		if( possibleDirections.Count == 0 )
		{
			return false;
		}
		walkDirection = possibleDirections[BPRandom.Next( possibleDirections.Count )];
		return true;
	}
	#endregion
	private bool TryFollowMeatSlab()
	{
		PassiveMeatSlab passive;
		// Targets the slab with the shortest path length, breaking ties at random: lengths 4, 2, 2
		// leave the two slabs at 2 to choose from. The path call passes int.MaxValue as height,
		// where chases pass moveableHeight.
		List<BoardObject> meatSlabs = LinqExtensions.LinqExtensions.WhereSafeList( mapData.boardObjects, ( i ) => i.ContainsAddition( out passive ) );
		if( meatSlabs.Count == 0 )
		{
			return false;
		}
		PathCalculator path = new PathCalculator();
		Tile pos = target.currentPosition.GetValue();
		List<BoardObject> shortestPath = new List<BoardObject>();
		int shortestDistance = int.MaxValue;
		foreach( BoardObject slab in meatSlabs )
		{
			Tile slabPos = slab.currentPosition.GetValue();
			NodeInfo info = path.GetPath( pos, slabPos, int.MaxValue );
			if( info.length > shortestDistance )
			{
				continue;
			}
			if( info.length < shortestDistance )
			{
				shortestDistance = info.length;
				shortestPath.Clear();
			}
			shortestPath.Add( slab );
		}
		angeredObject = shortestPath[BPRandom.Next( shortestPath.Count )];
		return true;
	}
	/// <summary>
	/// Queues one step along walkDirection at Priority.LateMove; returns false only when no tile
	/// exists that way, and does not check IsBlocking itself.
	/// </summary>
	private bool TryMoveForward()
	{
		Tile pos = target.currentPosition.GetValue();
		Tile newPos;
		if( !pos.TryGetTileFromDirection( walkDirection, out newPos ) )
		{
			return false;
		}
		PriorityBoardAct act = new PriorityBoardAct( target, Priority.LateMove );
		act.SetPreventivePreset_Move( pos, newPos );
		new AdjustValueEffects( act, target.currentPosition.CreateValueChangeObject( newPos ) );
		new PlayAnimationEffects( act, EffectsEvent.Move( target, newPos ) );
		return true;
	}
	#region SaveData
	public override HazardAISaveData CreateSaveDataSub()
	{
		return new BearAISaveData( this );
	}
	#endregion
}
