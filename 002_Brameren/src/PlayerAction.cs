/*
 * Base class for actions on the tile board, shared by the reload, shoot and throw actions. It
 * holds the map, the acting player, and a visualizer that InstantiateActionVisualizer builds from
 * a prefab and that subclasses drive when tiles are selected. GetMainTargetableTiles turns the
 * player's targeting type and ranges into the tiles that can be aimed at. TryGetAIAct checks
 * AllowAction before asking the subclass for an AI act. GetTilePaths and FilterTilePaths enumerate
 * movement paths, including jumps onto obstacles, and prune the paths that cross given tiles.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;

public abstract class PlayerAction {
    public MapData mapData;
    public PlayerObject playerObject;
    public ActionVisualizer actionVisualizer;
    /// <summary>
    /// Prefab only; the live copy is kept in actionVisualizer.
    /// </summary>
    protected ActionVisualizer actionVisualizerPrefab;
    /// <summary>
    /// The center of the effect of the action
    /// </summary>
    public abstract Tile GetMainTargetedTile();
    public abstract bool KeepFocus();
    public abstract NewSaveableBoardAct GetBoardAct();
    public abstract ActionIconType GetActionIconType();

    /// <summary>
    /// Stores the visualizer as a prefab. actionVisualizer stays null until
    /// InstantiateActionVisualizer runs.
    /// </summary>
    public PlayerAction(MapData mapData, PlayerObject playerObject, ActionVisualizer actionVisualizer) {
        this.mapData = mapData;
        this.playerObject = playerObject;
        this.actionVisualizerPrefab = actionVisualizer;
    }


    /// <summary>
    /// aiAct is default when AllowAction fails. Otherwise it is whatever TryGetAIActSub wrote, even
    /// when that call returns false.
    /// </summary>
    public bool TryGetAIAct(out AIAct aiAct) {
        aiAct = default;
        
        if (!AllowAction()) { return false; }

        if (!TryGetAIActSub(out aiAct)) { return false; }

        return true;
    }

    public virtual void InstantiateActionVisualizer() {
        // Creates at most one instance, and only when a prefab was given. Repeated calls keep the
        // existing instance.
        if (actionVisualizer == null && actionVisualizerPrefab != null) {
            actionVisualizer = UnityEngine.Object.Instantiate(actionVisualizerPrefab);
            actionVisualizer.SetPlayerObject(playerObject);
        }
    }
    /// <summary>
    /// Expects an instantiated visualizer. Afterwards, InstantiateActionVisualizer can build a new
    /// one.
    /// </summary>
    public void DestroyVisualizer() {
        actionVisualizer.Destroy();
        actionVisualizer = null;
    }


    /// <summary>
    /// Gets the targetable tiles on the map
    /// </summary>
    protected virtual List<Tile> GetMainTargetableTiles() {
        // Reads the player's current targeting type and range values on each call.
        TargetingType targetingType = playerObject.targetingType.GetValue();
        int targetableHeight = playerObject.targetableHeight;
        int minRange = playerObject.minRange.GetValue();
        int maxRange = playerObject.maxRange.GetValue();

        return GetMainTargetableTiles(targetingType, targetableHeight, minRange, maxRange);
    }

    protected List<Tile> GetMainTargetableTiles(TargetingType targetingType, int targetableHeight, int minRange, int maxRange) {
        List<Tile> tiles = new List<Tile>();

        //can hit yourself tile
        if (minRange == 0) {
            tiles.Add(playerObject.currentPosition.GetValue());
        }

        // Every value of the TileDirection enum is walked. Point uses the Pierce walk, and any
        // other targeting type throws.
        switch(targetingType) {
            case TargetingType.Arc:
                foreach(TileDirection tileDirection in Enum.GetValues(typeof(TileDirection))) {
                    AddTargetableTilesToList_Arc(tiles, tileDirection, targetableHeight, minRange, maxRange);
                }
                break;
            case TargetingType.Point:
            case TargetingType.Pierce:
                foreach(TileDirection tileDirection in Enum.GetValues(typeof(TileDirection))) {
                    AddTargetableTilesToList_Pierce(tiles, tileDirection, targetableHeight, minRange, maxRange);
                }
                break;
            default: 
                throw new MissingMethodException($"GetTargetableTiles does not have an implementation for TargetingType {targetingType}");
        }

        // Several directions can reach the same tile, and the own tile may already be listed, so
        // duplicates are removed.
        tiles = tiles.DistinctSafeList();

        return tiles;
    }

    /// <summary>
    /// Finds all tiles in a specific direction that can be hit.
    /// </summary>
    protected virtual void AddTargetableTilesToList_Pierce(List<Tile> tiles, TileDirection tileDirection, int targetableHeight, int minRange, int maxRange) {
        // Step order matters: the max-range and vision checks end the walk even inside minRange,
        // while height blocking and IsTargetable only skip the tile. Example: with minRange 2 and
        // maxRange 4, step 1 is skipped, steps 2 to 4 may be added and step 5 ends the walk; a
        // vision blocker at step 1 ends it at once.
        Tile tile = playerObject.currentPosition.GetValue();
        int distance = 0;
        while(tile.TryGetTileFromDirection(tileDirection, out tile)) {
            distance++;

            if (distance > maxRange) { break; }
            
            if (tile.IsVisionBlocking()) { break; } // has to be able to see the target

            if (distance < minRange) { continue; }
            
            if (tile.IsBlocking(targetableHeight)) { continue; }

            if (!IsTargetable(tile)) { continue; }

            tiles.Add(tile);
        }
    }

    /// <summary>
    /// Finds all tiles in a specific direction that can be hit
    /// </summary>
    protected virtual void AddTargetableTilesToList_Arc(List<Tile> tiles, TileDirection tileDirection, int targetableHeight, int minRange, int maxRange) {
        // Same walk as the pierce variant but without the vision check, so tiles past
        // vision-blocking tiles can still be added within range.
        Tile tile = playerObject.currentPosition.GetValue();
        int distance = 0;
        while(tile.TryGetTileFromDirection(tileDirection, out tile)) {
            distance++;

            if (distance > maxRange) { break; }

            if (distance < minRange) { continue; }
            
            if (tile.IsBlocking(targetableHeight)) { continue; }

            if (!IsTargetable(tile)) { continue; }

            tiles.Add(tile);
        }
    }

    /// <summary>
    /// Keeps the entries whose keys are in filterTiles, added in filterTiles order. A tile listed
    /// twice in filterTiles and present in tiles makes Dictionary.Add throw.
    /// </summary>
    protected Dictionary<Tile, double> FilterTiles(Dictionary<Tile, double> tiles, List<Tile> filterTiles) {
        Dictionary<Tile, double> returnTiles = new Dictionary<Tile, double>();
        foreach(Tile tile in filterTiles) {
            if (!tiles.TryGetValue(tile, out double distance)) { continue; }
            returnTiles.Add(tile, distance);
        }
        return returnTiles;
    }

    /// <summary>
    /// Depth-first search: specialDistaces works as a stack, popping the last entry and trying each
    /// neighbour of its path's last tile. Every path found to a tile is stored, not only the
    /// shortest. The search starts from the player's current position with a distance of 1.
    /// </summary>
    public Dictionary<Tile, List<List<Tile>>> GetTilePaths(Tile startPosition, int moveableHeight, bool canJump, int distance) {
        Dictionary<Tile, List<List<Tile>>> pathReference = new Dictionary<Tile, List<List<Tile>>>();

        List<SpecialDistance> specialDistaces = new List<SpecialDistance>();

        specialDistaces.Add(new SpecialDistance(playerObject.currentPosition.GetValue(), 1));

        while(specialDistaces.Count != 0) {
            SpecialDistance selectedSpecialDistance = specialDistaces[specialDistaces.Count - 1];
            Tile selectedTile = selectedSpecialDistance.path[selectedSpecialDistance.path.Count - 1];
            specialDistaces.RemoveAt(specialDistaces.Count - 1);

            foreach(Tile neighbor in selectedTile.neighboringTiles) {
                TryEvaluatePath(pathReference, specialDistaces, selectedTile, selectedSpecialDistance, neighbor, moveableHeight, canJump, distance);
            }
        }

        return pathReference;
    }

    /// <summary>
    /// A tile that isn't blocking at moveableHeight is a regular step of cost 1, and a path that
    /// would revisit one of its own tiles is dropped. A path is stored as soon as it is reached,
    /// but it is pushed for further expansion only while the parent's distance is below the limit.
    /// </summary>
    private void TryEvaluatePath(Dictionary<Tile, List<List<Tile>>> pathReference, List<SpecialDistance> specialDistaces, Tile selectedTile, SpecialDistance selectedSpecialDistance, Tile evaluatingTile, int moveableHeight, bool canJump, int distance) {
        //regular move
        if (!evaluatingTile.IsBlocking(moveableHeight)) {
            if (selectedSpecialDistance.path.Contains(evaluatingTile)) { return; }

            SpecialDistance newSpecialDistance = new SpecialDistance(selectedSpecialDistance, evaluatingTile, 1);
            if (!pathReference.TryGetValue(evaluatingTile, out List<List<Tile>> listPaths)) {
                listPaths = new List<List<Tile>>();
                pathReference.Add(evaluatingTile, listPaths);
            }
            listPaths.Add(newSpecialDistance.path);
            if (selectedSpecialDistance.distance < distance) {
                specialDistaces.Add(newSpecialDistance);
            }
            return;
        }

        //jump move
        if (!canJump) { return; }
        // A jump needs the parent's distance plus one to stay below the limit, and the tile must
        // hold an ObstacleObject or ResolveObject.
        if (selectedSpecialDistance.distance + 1 >= distance) { return; } // doesn't allow you to land on target

        // This can only jump on blocking walls
        if (!evaluatingTile.boardObjects.AnySafe(i => i is ObstacleObject || i is ResolveObject)) {return;}

        // Jumps are tried straight on and to both sides of the approach direction. For each
        // direction in which the obstacle tile has a neighbour, one path ending at the obstacle
        // tile with cost 2 is stored, so up to three entries can be added.
        selectedTile.TryGetTileDirectionStraight(evaluatingTile, out TileDirection tileDirection);
        TileDirection rotateLeft = tileDirection.RotateLeft();
        TileDirection rotateRight = tileDirection.RotateRight();

        if(evaluatingTile.TryGetTileFromDirection(tileDirection, out Tile tile)) {
            if (selectedSpecialDistance.path.Contains(evaluatingTile)) { return; }

            SpecialDistance newSpecialDistance = new SpecialDistance(selectedSpecialDistance, evaluatingTile, 2);
            if (!pathReference.TryGetValue(evaluatingTile, out List<List<Tile>> listPaths)) {
                listPaths = new List<List<Tile>>();
                pathReference.Add(evaluatingTile, listPaths);
            }
            listPaths.Add(newSpecialDistance.path);
            if (selectedSpecialDistance.distance < distance) {
                specialDistaces.Add(newSpecialDistance);
            }
        }

        if(evaluatingTile.TryGetTileFromDirection(rotateLeft, out tile)) {
            if (selectedSpecialDistance.path.Contains(evaluatingTile)) { return; }

            SpecialDistance newSpecialDistance = new SpecialDistance(selectedSpecialDistance, evaluatingTile, 2);
            if (!pathReference.TryGetValue(evaluatingTile, out List<List<Tile>> listPaths)) {
                listPaths = new List<List<Tile>>();
                pathReference.Add(evaluatingTile, listPaths);
            }
            listPaths.Add(newSpecialDistance.path);
            if (selectedSpecialDistance.distance < distance) {
                specialDistaces.Add(newSpecialDistance);
            }
        }

        if(evaluatingTile.TryGetTileFromDirection(rotateRight, out tile)) {
            if (selectedSpecialDistance.path.Contains(evaluatingTile)) { return; }

            SpecialDistance newSpecialDistance = new SpecialDistance(selectedSpecialDistance, evaluatingTile, 2);
            if (!pathReference.TryGetValue(evaluatingTile, out List<List<Tile>> listPaths)) {
                listPaths = new List<List<Tile>>();
                pathReference.Add(evaluatingTile, listPaths);
            }
            listPaths.Add(newSpecialDistance.path);
            if (selectedSpecialDistance.distance < distance) {
                specialDistaces.Add(newSpecialDistance);
            }
        }
    }

    /// <summary>
    /// Changes paths in place: filter tiles are first dropped as destinations, then any path with a
    /// filter tile after index 0 is removed. Index 0 is the start, so starting on a filter tile
    /// does not disqualify a path.
    /// </summary>
    public void FilterTilePaths(Dictionary<Tile, List<List<Tile>>> paths, List<Tile> filterTiles) {
        // This can't be in the filter tiles
        foreach(Tile filterTile in filterTiles) {
            paths.Remove(filterTile);
        }

        List<Tile> removingTargets = new List<Tile>();

        // remove tile paths that go through the filter tiles
        foreach(KeyValuePair<Tile, List<List<Tile>>> pathPair in paths) {
            List<List<Tile>> pathsRef = pathPair.Value;

            // Iterating backwards keeps the remaining indexes valid while entries are removed.
            for (int i = pathsRef.Count - 1; i >= 0; i--) {
                List<Tile> path = pathsRef[i];
                bool goesThroughFilterTiles = false;
                for (int j = 1; j < path.Count; j++) {
                    if (filterTiles.Contains(path[j])) {
                        goesThroughFilterTiles = true;
                        break;
                    }
                }
                if (goesThroughFilterTiles) {
                    pathsRef.RemoveAt(i);
                }
            }
            if (pathsRef.Count == 0) {
                removingTargets.Add(pathPair.Key);
            }
        }

        // Destinations left with no paths are removed after the loop, because removing keys while
        // enumerating the dictionary would throw.
        foreach (Tile removingTarget in removingTargets) {
            paths.Remove(removingTarget);
        }
    }

    /// <summary>
    /// For example, uthe used abbility so now they can't click the board.
    /// </summary>
    public virtual void Reset() { }

    /// <summary>
    /// Can be overridden for click/pan response
    /// </summary>
    public virtual void SetInitialSelection() {
    }

    /// <summary>
    /// Can be overriden by implementation to check for position, ailments, etc.
    /// </summary>
    protected virtual bool IsTargetable(Tile tile) { return true; }

    /// <summary>
    /// Optionally returns tiles that will also be hit that are not targetable for secondary effects
    /// </summary>
    protected virtual List<Tile> GetSecondairyTiles(Tile mainTile) { return new List<Tile>(); }

    /// <summary>
    /// Returns the tiles that respond if you select it
    /// </summary>
    public virtual List<Tile> GetSelectRespondingTiles(MapData mapData) { return new List<Tile>(); }

    /// <summary>
    /// Returns the tiles that respond if you drag it
    /// </summary>
    public virtual List<Tile> GetDragRespondingTiles(MapData mapData) { return new List<Tile>(); }

    /// <summary>
    /// Returns the tiles that you wouldn't like to be on
    /// </summary>
    public virtual List<Tile> GetUnsafeTiles(MapData mapData, PlayerObject playerObject) { return new List<Tile>(); }

    public virtual List<Tile> GetMoveTiles(MapData mapData, PlayerObject playerObject) { return new List<Tile>(); }

    public virtual void RespondDrag(Tile fromTile, Tile toTile) { }
    public virtual void RespondSelect(Tile tile) { }
    public virtual bool AllowSubmit() { return true; }
    public virtual bool AllowAction() { return true; }
    /// <summary>
    /// Default reports no AI act. TryGetAIAct calls this only after AllowAction passes.
    /// </summary>
    public virtual bool TryGetAIActSub(out AIAct aiAct) { aiAct = default; return false; }
}
