/*
 * Runs a one-shot cannon that fires at a fixed target tile when a player object stands on its
 * trigger tile during the MediumShoot priority. Firing queues one PriorityBoardAct that holds
 * explosive spawns on the target tile and its neighbours, noise spawns around both the impact and
 * the cannon, and the fire animation. Once fired is set, no further shot happens. Before firing,
 * TryGetActionVisualizer shows the trigger tile and the explosion area.
 */
using System.Collections.Generic;

public class CannonAI : HelperAIAction
{
    /// <summary>
    /// Saved and restored, so a fired cannon stays spent after a load.
    /// </summary>
    public bool fired;

    public Tile triggerTile;
    public Tile targetTile;

    public short explosionRadius;
    public short targetNoiseRadius;

    public CannonAI(
        MapData mapData,
        HelperObject helperObject,
        Tile triggerTile,
        Tile targetTile,
        short explosionRadius,
        short targetNoiseRadius)
            : base(
                  mapData,
                  helperObject)
    {
        this.fired = false;

        this.triggerTile = triggerTile;
        this.targetTile = targetTile;
        this.explosionRadius = explosionRadius;
        this.targetNoiseRadius = targetNoiseRadius;
        // The cannon faces its target from the start.
        this.target.lookAtTile = targetTile;
    }

    public CannonAI(
        MapData mapData,
        HelperObject helperObject,
        CannonAISaveData saveData)
            : base(
                  mapData,
                  helperObject,
                  saveData)
    {
        this.fired = saveData.fired;
        this.triggerTile = mapData.GetTile(saveData.triggerX, saveData.triggerY);
        this.targetTile = mapData.GetTile(saveData.targetX, saveData.targetY);

        this.explosionRadius = saveData.explosionRadius;
        this.targetNoiseRadius = saveData.targetNoiseRadius;
        this.target.lookAtTile = targetTile; 
    }

    public override void PrePriority(Priority priority)
    {
        if (priority != Priority.MediumShoot)
        {
            return;
        }

        // Checked before scanning the trigger tile, so after one shot a player on it does nothing.
        if (this.fired)
        {
            return;
        }
        BoardObject triggerer = null;
        // The first player object found on the trigger tile becomes the triggerer; other object
        // types never fire the cannon.
        foreach (BoardObject bo in triggerTile.boardObjects)
        {
            if (bo is PlayerObject)
            {
                triggerer = bo;
                break;
            }
        }
        // With no player on the trigger tile nothing is queued and fired stays false, so the check
        // repeats at the next MediumShoot phase.
        if (triggerer == null)
        {
            return;
        }

        this.fired = true;
        Tile startPos = this.target.currentPosition.GetValue();

        PriorityBoardAct bigBoom = new PriorityBoardAct((int) this.target, priority, true);

        // Every spawned effect credits the triggering player, and each spawn gets its own
        // identifier.
        BoardObjectIdentifier boardObjectIdentifier = 
            new BoardObjectIdentifier(
                this.mapData,
                ResolveIdentifier.Explosive,
                triggerer,
                string.Empty);

        new SpawnObjectEffects(bigBoom, boardObjectIdentifier, this.targetTile);
        // Explosives land on the target tile and on each of its direct neighbours.
        foreach (Tile nei in this.targetTile.neighboringTiles)
        {
            boardObjectIdentifier = 
                new BoardObjectIdentifier(
                    this.mapData, 
                    ResolveIdentifier.Explosive, 
                    triggerer, 
                    string.Empty);
            new SpawnObjectEffects(bigBoom, boardObjectIdentifier, nei);
        }

        // Noise spreads around the impact point within targetNoiseRadius, and around the cannon
        // itself using the object's noiseRadius.
        List<Tile> noiseTiles = this.targetTile.GetTilesInRadius(this.targetNoiseRadius);
        foreach (Tile tile in noiseTiles)
        {
            boardObjectIdentifier = 
                new BoardObjectIdentifier(
                    this.mapData, 
                    ResolveIdentifier.Noise, 
                    triggerer, 
                    string.Empty);
            new SpawnObjectEffects(bigBoom, boardObjectIdentifier, tile);
        }

        noiseTiles = startPos.GetTilesInRadius(this.target.noiseRadius);
        foreach (Tile tile in noiseTiles)
        {
            boardObjectIdentifier = 
                new BoardObjectIdentifier(
                    this.mapData, 
                    ResolveIdentifier.Noise, 
                    triggerer, 
                    string.Empty);
            new SpawnObjectEffects(bigBoom, boardObjectIdentifier, tile);
        }

        new PlayAnimationEffects(bigBoom, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(bigBoom, EffectsEvent.CannonFire((int) this.target, this.targetTile, false));
    }

    public override bool TryGetActionVisualizer(out ActionVisualizer actionVisualizer)
    {
        // A spent cannon shows nothing.
        if (this.fired)
        {
            actionVisualizer = null;
            return false;
        }

        // The highlighted area is explosionRadius around the target, and the trigger tile is the
        // only selectable tile.
        List<Tile> targetTiles = this.targetTile.GetTilesInRadius(this.explosionRadius, false);
        List<Tile> selectableTiles = new List<Tile>() { this.triggerTile };

        actionVisualizer = UnityEngine.Object.Instantiate<ActionVisualizer>(
            ActionVisualReferencer.CannonAction);
        actionVisualizer.SetVisualState(VisualState.Focussed);
        actionVisualizer.SetSelectableTiles(mapData, selectableTiles);

        foreach (Tile tile in targetTiles)
        {
            actionVisualizer.SelectTile(tile, false);
        }
        return true;
    }

    public override HelperAISaveData CreateSaveDataSub()
    {
        return new CannonAISaveData(this);
    }
}
