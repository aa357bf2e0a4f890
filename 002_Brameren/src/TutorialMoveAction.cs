/*
 * Drives the move action in the tutorial, both for a human player dragging out a path and for a
 * computer player choosing one. Whenever the current tutorial step carries move data for this
 * player, both are narrowed to that scripted tile, and the step advances once the move is made or
 * released on it. Otherwise TilesInRange finds reachable tiles by a depth-ordered search,
 * HandleDrag grows or trims targetedTiles as the pointer moves, and GetBoardAct turns every entry
 * after the first into a SaveableMoveAct. targetedTiles has to be seeded by SetInitialSelection
 * before drags can extend it.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public class TutorialMoveAction : PlayerAction {
    /// <summary>
    /// Chosen path: entry 0 is the player's current tile from SetInitialSelection and each later
    /// entry is one step, so Count minus one is the number of steps.
    /// </summary>
    private List<TileMove> targetedTiles;
    /// <summary>
    /// Cache of the last TilesInRange result; SetInitialSelection copies it, so it holds whatever
    /// was computed last.
    /// </summary>
    private List<Tile> tilesInRange;
    /// <summary>
    /// True while a mouse-release callback for the tutorial target is pending, so dragging over the
    /// target again does not register a second one.
    /// </summary>
    private bool releaseBound;

    public TutorialMoveAction(MapData mapData, PlayerObject playerObject) : base(mapData, playerObject, ActionVisualReferencer.MoveAction) {
        this.targetedTiles = new List<TileMove>();
        this.tilesInRange = new List<Tile>();
    }

    /// <summary>
    /// Picks a move for a computer player: a scripted one during this player's tutorial move step,
    /// otherwise a weighted random reachable tile that is not dangerous, returning false when
    /// nothing qualifies.
    /// </summary>
    public override bool TryGetAIActSub(out AIAct aiAct)
    {
        MoveActionData moveActionData;
        // Scripted step: one non-jump move straight to the step's tile, prioritized, with the step
        // advanced at once.
        if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMoveActionData(out moveActionData) && moveActionData.nickName == this.playerObject.playerData.nickName) {
            TileMove tileMove = new TileMove {
                jump = false,
                toTile = this.mapData.GetTile(moveActionData.tileLocation)
            };
            aiAct = new AIAct {
                boardAct = new SaveableMoveAct(this.playerObject, new List<TileMove> {tileMove}), 
                prioritize = true
            };
            Singleton<TutorialStepMessenger>.Instance.NextStep();
            return true;
        }
        Tile tile = this.playerObject.currentPosition.GetValue();
        Dictionary<Tile, List<List<Tile>>> tilePaths = GetTilePaths(tile, this.playerObject.moveableHeight.GetValue(), false, this.playerObject.movement.GetValue());
        List<Tile> dangerousTiles = this.mapData.GetDangerousTiles(this.playerObject);
        FilterTilePaths(tilePaths, dangerousTiles);
        // Prioritization depends on whether the player stands on a dangerous tile now, not on the
        // destination.
        bool goingToBeInDanger = dangerousTiles.Contains(tile);
        if (tilePaths.Count == 0) {
            aiAct = new AIAct();
            return false;
        }
        Dictionary<Tile, double> unsafeTiles = this.mapData.GetUnsafeTiles(this.playerObject);
        WeightedDoubleRandomizer<Tile> weightedDoubleRandomizer = new WeightedDoubleRandomizer<Tile>();
        Dictionary<Tile, Dictionary<PlayerObject, int>> averageDistanceToOtherPlayersPerTile = this.mapData.GetAverageDistanceToOtherPlayersPerTile(tilePaths.Keys.ToListSafe(), this.playerObject);
        double maxRange = this.playerObject.maxRange.GetValue();
        using (Dictionary<Tile, Dictionary<PlayerObject, int>>.Enumerator enumerator = averageDistanceToOtherPlayersPerTile.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                KeyValuePair<Tile, Dictionary<PlayerObject, int>> keyValuePair = enumerator.Current;
                double weight = 1.0;
                foreach (int distance in keyValuePair.Value.Values) {
                    // Each other player's distance contributes 1 / ((distance - maxRange)^2 + 1),
                    // which peaks at 1 when the distance equals maxRange; e.g. maxRange 3 and
                    // distances 3 and 5 give 1 * 0.2 = 0.2.
                    weight *= 1.0 / (((double)distance - maxRange) * ((double)distance - maxRange) + 1.0);
                }
                double unsafety;
                if (unsafeTiles.TryGetValue(keyValuePair.Key, out unsafety)) {
                    // Unsafety scales the weight by 1 - unsafety/2; e.g. unsafety 0.4 gives a
                    // factor of 0.8, turning 0.2 into 0.16.
                    weight *= 1.0 - unsafety * 0.5;
                }
                weightedDoubleRandomizer.AddElement(keyValuePair.Key, weight);
            }
        }
        if (weightedDoubleRandomizer.GetElementCount() == 0) {
            aiAct = new AIAct();
            return false;
        }
        Tile randomElement = weightedDoubleRandomizer.GetRandomElement(true);
        PathCalculator pathCalculator = new PathCalculator();
        List<NodeInfo> path;
        if (!pathCalculator.TryGetPathInList(tile, randomElement, this.playerObject.moveableHeight.GetValue(), false, out path)) {
            aiAct = new AIAct();
            return false;
        }
        List<TileMove> moves = new List<TileMove>();
        // The first path node is skipped and each later node becomes one non-jump TileMove, so a
        // 4-node path yields 3 moves.
        for (int i = 0; i < path.Count - 1; i++) {
            moves.Add(new TileMove(path[i + 1].node as Tile, false));
        }
        aiAct = new AIAct {
            boardAct = new SaveableMoveAct(this.playerObject, moves), 
            prioritize = goingToBeInDanger
        };
        return true;
    }

    public override Tile GetMainTargetedTile()
	{
		// One entry or fewer means only the starting tile is selected, so the current position is
		// returned.
		if (this.targetedTiles.Count <= 1)
		{
			return this.playerObject.currentPosition.GetValue();
		}
		return this.targetedTiles[this.targetedTiles.Count - 1].toTile;
	}

	public override List<Tile> GetDragRespondingTiles(MapData mapData)
	{
		return this.TilesInRange(mapData);
	}

	public override bool AllowSubmit()
	{
		// Needs the start entry plus at least one step.
		return this.targetedTiles.Count >= 2;
	}

	public override List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject)
	{
		return this.TilesInRange(mapData);
	}

	/// <summary>
	/// Returns tiles reachable within movement steps without entering tiles that block at
	/// moveableHeight, start tile included; it refills and returns the shared tilesInRange field
	/// rather than a fresh list.
	/// </summary>
	private List<Tile> TilesInRange(MapData mapData)
	{
        this.tilesInRange.Clear();
		MoveActionData moveActionData;
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMoveActionData(out moveActionData) && string.Equals(moveActionData.nickName, this.playerObject.playerData.nickName))
		{
			Tile targetTile = mapData.GetTile(moveActionData.tileLocation);
            // During a scripted step only the target and the current tile respond, whatever the
            // distance; this swaps in a new list object.
            this.tilesInRange = new List<Tile> {targetTile, this.playerObject.currentPosition.GetValue()};
            return this.tilesInRange;
		}
		List<Tile> visited = new List<Tile>();
		List<TutorialMoveAction.TileDepth> stack = new List<TutorialMoveAction.TileDepth>();
		Tile tile = this.playerObject.currentPosition.GetValue();
		visited.Add(tile);
		stack.Add(new TutorialMoveAction.TileDepth(tile, 0, -1));
		int movement = this.playerObject.movement.GetValue();
		int moveableHeight = this.playerObject.moveableHeight.GetValue();
		while (stack.Count != 0) {
			// The stack is kept sorted by descending depth, so taking the last element pops the
			// shallowest tile, which gives breadth-first order; because tiles are marked visited
			// when pushed, this order is what makes each tile's depth its shortest step count.
			TutorialMoveAction.TileDepth tileDepth = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			this.tilesInRange.Add(tileDepth.tile);
			if (tileDepth.depth < movement) {
				foreach (Tile neighbor in tileDepth.tile.neighboringTiles) {
					if (!visited.Contains(neighbor)) {
						visited.Add(neighbor);
						// Blocking neighbors are still marked visited, so they are never retried
						// from another tile and never appear in the result.
						if (!neighbor.IsBlocking(moveableHeight)) {
							stack.Add(new TutorialMoveAction.TileDepth(neighbor, tileDepth.depth + 1, tileDepth.depth));
						}
					}
				}
				// Example: after popping the start, three depth-1 tiles give [1,1,1]; popping one
				// and pushing two depth-2 tiles gives [1,1,2,2], sorted to [2,2,1,1] so the next
				// pop is again depth 1.
				QuickSort(stack, 0, stack.Count - 1);
			}
		}
		return this.tilesInRange;
	}

	/// <summary>
	/// Recursive quicksort of the inclusive range low..high by descending depth; ranges with fewer
	/// than two entries are left unchanged.
	/// </summary>
	private static void QuickSort(List<TutorialMoveAction.TileDepth> input, int low, int high)
	{
		int pivotIndex = 0;
		if (low < high)
		{
			pivotIndex = TutorialMoveAction.Partition(input, low, high);
			TutorialMoveAction.QuickSort(input, low, pivotIndex - 1);
			TutorialMoveAction.QuickSort(input, pivotIndex + 1, high);
		}
	}

	/// <summary>
	/// This is a Lomuto partition that puts entries with depth &gt;= the pivot's depth in front,
	/// leaving smaller depths at the end of the list.
	/// </summary>
	private static int Partition(List<TutorialMoveAction.TileDepth> input, int low, int high)
	{
		// Example on depths [1,3,2] with pivot 2: the 3 is swapped to the front, then the pivot
		// swaps into index 1, giving [3,2,1] and returning 1.
		float pivotDepth = (float)input[high].depth;
		int storeIndex = low - 1;
		for (int i = low; i < high; i++) {
			if (input[i].depth >= pivotDepth) {
				storeIndex++;
				TutorialMoveAction.Swap(input, storeIndex, i);
			}
		}
		TutorialMoveAction.Swap(input, storeIndex + 1, high);
		return storeIndex + 1;
	}

	private static void Swap(List<TutorialMoveAction.TileDepth> ar, int a, int b)
	{
		TutorialMoveAction.TileDepth tileDepth = ar[a];
		ar[a] = ar[b];
		ar[b] = tileDepth;
	}

	public override void RespondDrag(Tile fromTile, Tile toTile)
	{
		// Visual effect updates stay locked while HandleDrag may unselect and reselect many tiles
		// in a row.
		this.actionVisualizer.LockExtraEffectUpdating();
		this.HandleDrag(fromTile, toTile);
		this.actionVisualizer.UnlockExtraEffectUpdating();
	}

	/// <summary>
	/// Runs on mouse release after the drag reached the tutorial target; the step advances only if
	/// the path is exactly one step ending on that tile, so a two-step path through it does not
	/// count.
	/// </summary>
	private void ReleaseCallback(object[] args)
	{
		Tile tile = args[0] as Tile;
		this.releaseBound = false;
		if (this.targetedTiles.Count == 2 && this.targetedTiles[1].toTile == tile)
		{
			Singleton<TutorialStepMessenger>.Instance.NextStep();
		}
	}

	/// <summary>
	/// Updates the path as the pointer moves from fromTile to toTile: first trims it when dragging
	/// back over chosen tiles, then extends it from the latest entry that can still reach toTile
	/// within the movement budget.
	/// </summary>
	private void HandleDrag(Tile fromTile, Tile toTile)
	{
		int fromIndex = this.targetedTiles.FindIndex((TileMove i) => i.toTile == fromTile);
		int toIndex = this.targetedTiles.FindIndex((TileMove i) => i.toTile == toTile);
		MoveActionData moveActionData;
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetMoveActionData(out moveActionData) && moveActionData.nickName == this.playerObject.playerData.nickName) {
			Tile targetTile = this.mapData.GetTile(moveActionData.tileLocation);
			// Registers a single release callback once the drag reaches the scripted target;
			// releaseBound stays true until ReleaseCallback clears it.
			if (targetTile == toTile && !this.releaseBound) {
				this.releaseBound = true;
				MouseReleaseCallback.InstantiateCallback(new Action<object[]>(this.ReleaseCallback), new object[] {targetTile});
			}
		}
		if (fromIndex >= 0)
		{
			// Dragging back onto an earlier tile keeps the path up to and including that tile;
			// index 0 trims it to just the start.
			if (toIndex < fromIndex && toIndex >= 0)
			{
				if (toIndex > 0)
				{
					while (this.targetedTiles.Count > toIndex + 1)
					{
						this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
						this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
					}
				}
				else
				{
					while (this.targetedTiles.Count > 1)
					{
						this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
						this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
					}
				}
			}
			else if (fromIndex > 0)
			{
				// Otherwise the path is cut right after fromTile, discarding everything beyond it.
				while (this.targetedTiles.Count > fromIndex + 1)
				{
					this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
					this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
				}
			}
			else
			{
				while (this.targetedTiles.Count > 1)
				{
					this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
					this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
				}
			}
		}
		// Searches from the newest entry backwards, so the path is extended from the furthest
		// point that still fits.
		for (int i = this.targetedTiles.Count - 1; i >= 0; i--)
		{
			PathCalculator pathCalculator = new PathCalculator();
			NodeInfo path = pathCalculator.GetPath(this.targetedTiles[i].toTile, toTile, this.playerObject.moveableHeight.GetValue(), false);
			// Steps already spent reaching entry i count against movement; e.g. with movement 4,
			// entry 2 plus a route of length 2 totals 4 and is accepted, a route of length 3 is
			// not.
			if (path != null && path.length + (float)i <= (float)this.playerObject.movement.GetValue())
			{
				List<Node> nodes = new List<Node>();
				// The previousNode chain is collected into nodes, which are later added from the
				// end of the list backwards.
				while (path != null)
				{
					nodes.Add(path.node);
					path = path.previousNode;
				}
				bool crossesPath = false;
				// Rejects the route if it touches any tile before entry i, so the path never
				// crosses itself.
				for (int j = 0; j < i; j++)
				{
					if (nodes.AnySafe((Node k) => k as Tile == this.targetedTiles[j].toTile))
					{
						crossesPath = true;
						break;
					}
				}
				if (!crossesPath)
				{
					// Entries from i onward, entry i included, are unselected and removed before
					// the route's nodes replace them.
					while (i < this.targetedTiles.Count)
					{
						this.actionVisualizer.UnSelectTile(this.targetedTiles[this.targetedTiles.Count - 1].toTile);
						this.targetedTiles.RemoveAt(this.targetedTiles.Count - 1);
					}
					for (int l = nodes.Count - 1; l >= 0; l--)
					{
						Tile tile = nodes[l] as Tile;
						this.targetedTiles.Add(new TileMove(tile, false));
						this.actionVisualizer.SelectTile(tile, true);
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Seeds the path with the current tile and offers the cached tilesInRange as selectable, so
	/// TilesInRange needs to have run for the current position first.
	/// </summary>
	public override void SetInitialSelection()
	{
		this.targetedTiles.Clear();
		this.targetedTiles.Add(new TileMove(this.playerObject.currentPosition.GetValue(), false));
		this.actionVisualizer.SetSelectableTiles(this.mapData, new List<Tile>(this.tilesInRange));
		this.actionVisualizer.SelectTile(this.playerObject.currentPosition.GetValue(), false);
	}

	public override NewSaveableBoardAct GetBoardAct()
	{
		// Null when no step is chosen; otherwise entry 0, the starting tile, is left out of the
		// act.
		if (this.targetedTiles.Count <= 1)
		{
			return null;
		}
		List<TileMove> moves = new List<TileMove>();
		for (int i = 1; i < this.targetedTiles.Count; i++)
		{
			moves.Add(this.targetedTiles[i]);
		}
		return new SaveableMoveAct(this.playerObject, moves);
	}

	/// <summary>
	/// Refused when the player cannot move, when no tile is in range, or during a shoot or reload
	/// step for any player, since those two checks do not compare nicknames.
	/// </summary>
	public override bool AllowAction()
	{
		if (!this.playerObject.canMove.GetValue())
		{
			return false;
		}
		List<Tile> tiles = this.TilesInRange(this.mapData);
		if (tiles.Count == 0)
		{
			return false;
		}
		ShootActionData shootActionData;
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetShootActionData(out shootActionData))
		{
			return false;
		}
		ReloadActionData reloadActionData;
		if (Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_GetReloadActionData(out reloadActionData))
		{
			return false;
		}
		return true;
	}

	public override bool KeepFocus()
	{
		// Focus is kept while the path has steps, and also while it is still empty before
		// SetInitialSelection.
		return this.targetedTiles.Count != 1;
	}

	public override ActionIconType GetActionIconType()
	{
		return ActionIconType.Move;
	}

    /// <summary>
    /// Entry of the TilesInRange search: a tile with its step count from the start.
    /// </summary>
    private struct TileDepth
	{
		public TileDepth(Tile tile, int depth, int fromDepth)
		{
			this.tile = tile;
			this.depth = depth;
			this.fromDepth = fromDepth;
		}

		public int fromDepth;

		public int depth;

		public Tile tile;
	}
}
