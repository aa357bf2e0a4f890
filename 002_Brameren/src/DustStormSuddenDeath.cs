/*
 * Runs a dust storm sudden death that sweeps bands of storm objects across the map, one wave per
 * turn. FirstPrePriority picks a direction, seeds the front from ghost tiles at the trailing edge
 * and steps it until it reaches real tiles. Each PrePriority spawns the front, advances it, and
 * flips the storm when the front runs out. The queue of per-wave object IDs is shared by spawning,
 * reversal and removal.
 */
using System.Collections.Generic;
using System.Linq;
using LinqExtensions;

public class DustStormSuddenDeath : BaseSuddenDeath {

    /// <summary>
    /// Direction of travel; leftDirection and rightDirection are its rotations and are recomputed
    /// whenever it changes.
    /// </summary>
    public TileDirection stormDirection;
    private TileDirection leftDirection;
    private TileDirection rightDirection;

    /// <summary>
    /// Tiles the next wave will cover, also returned by GetDangerousTiles.
    /// </summary>
    public List<Tile> nextStormLocations;
    public List<Tile> currentStormLocations;
    /// <summary>
    /// One entry per wave, oldest first, holding that wave's storm object IDs; a wave over only
    /// ghost tiles adds an empty list.
    /// </summary>
    public Queue<List<int>> allStormObjectIDs;

    public DustStormSuddenDeath(MapData mapData, short startTimer, short startKillAmount) : base(mapData, SuddenDeathIdentifier.DustStorm, Priority.SuddenDeath, startTimer, startKillAmount) {

        nextStormLocations = new List<Tile>();
        currentStormLocations = new List<Tile>();
        allStormObjectIDs = new Queue<List<int>>();

    }
    /// <summary>
    /// Restores a saved storm: direction and ID queue come from the save, and the next front is
    /// rebuilt from the saved current front using the same step as GetNextTiles.
    /// </summary>
    public DustStormSuddenDeath(MapData mapData, DustStormSuddenDeathSaveData saveData) : base(mapData, saveData) {

        nextStormLocations = new List<Tile>();
        currentStormLocations = new List<Tile>();

        allStormObjectIDs = saveData.allStormObjectIDs;

        stormDirection = saveData.stormDirection;
        leftDirection = stormDirection.RotateLeft();
        rightDirection = stormDirection.RotateRight();

        foreach(string str in saveData.currentStormTileIDs) {
            currentStormLocations.Add(mapData.GetTile(str));
        }
        foreach(Tile item in currentStormLocations) {
            Tile left;
            if(item.TryGetTileFromDirection(leftDirection, out left, true)) {
                nextStormLocations.Add(left);
            }
            Tile right;
            if(item.TryGetTileFromDirection(rightDirection, out right, true)) {
                nextStormLocations.Add(right);
            }
        }
        nextStormLocations = nextStormLocations.DistinctSafeList();

    }
    //======================================================================
    protected override void FirstPrePriority() {

        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(-1, Priority.SuddenDeath, false);

        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ShowBanner(BannerType.DustStorm));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, SuddenDeathEffectsEvent.Spawn(this));

        DuststormDirectionData duststormData;
        if(Singleton<TutorialStepMessenger>.Instance.TryGetStepInfo_DuststormDirection(out duststormData)) {
            stormDirection = duststormData.tileDirection;
            Singleton<TutorialStepMessenger>.Instance.NextStep();
        }
        else {
            stormDirection = TileDirectionFunctions.GetRandomTileDirection();
        }

        leftDirection = stormDirection.RotateLeft();
        rightDirection = stormDirection.RotateRight();
        // The front starts on ghost tiles, so this loop keeps stepping it, recording empty waves,
        // until at least one front tile is a real tile.
        nextStormLocations = GetMostCorneredTiles(stormDirection);
        while(!nextStormLocations.AnySafe(i => !i.IsGhostTile())) {
            CreateStormTiles(nextStormLocations, priorityBoardAct);
            GetNextTiles();
        }
    }
    protected override void PrePriority() {

        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(-1, Priority.SuddenDeath, false);

        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, SuddenDeathEffectsEvent.Update(this));

        CreateStormTiles(nextStormLocations, priorityBoardAct);
        //clear oldest storm
        //if list is empty repeat in opposite direction
        //add storm tiles
        GetNextTiles();
        if(nextStormLocations.Count == 0) {
            stormDirection = stormDirection.Flip();
            leftDirection = stormDirection.RotateLeft();
            rightDirection = stormDirection.RotateRight();

            // At the edge the new front is taken from the positions of the objects in the queue's
            // front entry, the oldest wave held. The queue is then reversed, so the newest wave is
            // dequeued next.
            nextStormLocations = allStormObjectIDs.ToArray()[0].SelectSafeList(i => mapData.GetBoardObject(i).currentPosition.GetValue());
            allStormObjectIDs = new Queue<List<int>>(allStormObjectIDs.Reverse());
            GetNextTiles();
        }

        // Only one wave is removed per call: a sixth enqueue raises the count to six and the
        // oldest is dequeued, leaving five.
        if(allStormObjectIDs.Count > 5) {
            RemoveStormTiles();
        }
    }
    //======================================================================
    private void CreateStormTiles(List<Tile> tiles, NewBoardAct boardAct) {
        // Ghost tiles get no object but still join currentStormLocations; the ID list is enqueued
        // even when empty, so each call adds exactly one wave.
        currentStormLocations.Clear();
        List<int> idList = new List<int>();
        foreach(Tile item in tiles) {
            if(!item.IsGhostTile()) {
                BoardObjectIdentifier idData = new BoardObjectIdentifier(mapData, ResolveIdentifier.DustStorm);
                new SpawnObjectEffects(boardAct, idData, item);
                idList.Add((int)idData.reservedIdentifier);
            }
            currentStormLocations.Add(item);
        }
        currentStormLocations = currentStormLocations.DistinctSafeList();
        allStormObjectIDs.Enqueue(idList);
    }
    public void RemoveStormTiles() {
        List<int> removeIDList = allStormObjectIDs.Dequeue();
        foreach(int item in removeIDList) {
            // Each stored ID is cast to BoardObject and queued as a Remove interaction with itself
            // as source and target.
            BoardManager.Instance.extraInteractionManager.AddInteraction((BoardObject)item, (BoardObject)item, ActionSettingsIdentifier.Remove);
        }
    }
    /// <summary>
    /// Each front tile adds its neighbours one rotation left and right of the storm direction; a
    /// three-tile front yields up to six candidates, fewer after duplicates are dropped. An empty
    /// result is what PrePriority treats as the map edge.
    /// </summary>
    private void GetNextTiles() {
        List<Tile> tiles = new List<Tile>();
        foreach(Tile item in nextStormLocations) {
            Tile nextTile;
            if(item.TryGetTileFromDirection(leftDirection, out nextTile, true)) {
                tiles.Add(nextTile);
            }
            if(item.TryGetTileFromDirection(rightDirection, out nextTile, true)) {
                tiles.Add(nextTile);
            }
        }
        nextStormLocations = tiles.DistinctSafeList();
    }
    /// <summary>
    /// Keeps the ghost tiles with no neighbour behind them or at either rotation of behind,
    /// relative to tileDirection: the trailing edge the storm starts from.
    /// </summary>
    private List<Tile> GetMostCorneredTiles(TileDirection tileDirection) {

        TileDirection oppositeDirection = tileDirection.Flip();

        TileDirection leftDir = oppositeDirection.RotateLeft();
        TileDirection rightDir = oppositeDirection.RotateRight();

        List<Tile> tiles = new List<Tile>();

        foreach(Tile tile in mapData.ghostTiles.Values) {
            Tile found;
            if(tile.TryGetTileFromDirection(oppositeDirection, out found, true)) {
                //opposite direction
            }
            else if(tile.TryGetTileFromDirection(leftDir, out found, true)) {
                //left direction
            }
            else if(tile.TryGetTileFromDirection(rightDir, out found, true)) {
                //right direction
            }
            else {
                tiles.Add(tile);
            }
        }

        return tiles;
    }
    public override List<Tile> GetDangerousTiles() {
        return nextStormLocations;
    }
    public override SuddenDeathSaveData CreateSaveData() {
        return new DustStormSuddenDeathSaveData(this);
    }
}
