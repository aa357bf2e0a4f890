/*
 * Spawns powder kegs on random unblocked tiles each turn of the sudden death, the count set by a
 * chain of configured probabilities read at construction. The opening turn also shows a banner
 * before spawning.
 */
using System.Collections.Generic;
using LinqExtensions;
using ParseExtensions;
using UnityEngine;

public class PowderKegsSuddenDeath : BaseSuddenDeath {

    /// <summary>
    /// Per-keg chances in order; entry n is the chance of another keg once n rolls have passed.
    /// </summary>
    float[] spawnRates;

    public PowderKegsSuddenDeath(MapData mapData, short startTimer, short startKillAmount) : base(mapData, SuddenDeathIdentifier.PowderKegs, Priority.SuddenDeath, startTimer, startKillAmount) {
        SetSpawnRates();
    }
    public PowderKegsSuddenDeath(MapData mapData, PowderKegsSuddenDeathSaveData saveData) : base(mapData, saveData) {
        SetSpawnRates();
    }
    //======================================================================
    private void SetSpawnRates() {
        string[] values = DataManager.SuddenDeathModel.GetFirstValues(suddenDeathIdentifier);
        spawnRates = new float[values.Length];
        for(int i = 0; i < values.Length; i++) {
            string item = values[i];
            // A value that fails to parse is logged and the remaining values still load.
            if(!item.TryParseFloat(out spawnRates[i])) {
                Debug.Log("Powder kegs spawnrates not set correctly");
            }
        }
    }
    protected override void FirstPrePriority() {

        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(-1, Priority.SuddenDeath, false);

        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ShowBanner(BannerType.DustStorm));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));

        SpawnKegs(priorityBoardAct);
    }
    protected override void PrePriority() {

        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(-1, Priority.SuddenDeath, false);

        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));

        SpawnKegs(priorityBoardAct);
    }
    private void SpawnKegs(NewBoardAct boardAct) {

        int kegsToSpawn = 0;
        // Rolls must pass in turn: with rates 1.0, 0.5, 0.2 and rolls 0.3, 0.4, 0.7 the third roll
        // fails, giving two kegs. The count never exceeds the number of rates.
        while(kegsToSpawn < spawnRates.Length && BPRandom.NextDouble() <= spawnRates[kegsToSpawn]) {
            kegsToSpawn++;
        }

        List<Tile> tiles = new List<Tile>(mapData.tiles.SelectSafe(i => i.Value).WhereSafeList(i => !i.IsBlocking()));
        for(int i = 0; i < kegsToSpawn; i++) {
            if(tiles.Count == 0) {
                break;
            }
            Tile tile = tiles[BPRandom.Next(tiles.Count)];
            // Removing the picked tile keeps two kegs off one tile; spawning stops early when
            // unblocked tiles run out.
            tiles.Remove(tile);

            BoardObjectIdentifier idData = new BoardObjectIdentifier(mapData, ResolveIdentifier.PowderKeg);
            new SpawnObjectEffects(boardAct, idData, tile);
            new PlayAnimationEffects(boardAct, EffectsEvent.SpecialSpawn(idData.reservedIdentifier, tile, true));
        }
    }
    public override SuddenDeathSaveData CreateSaveData() {
        return new PowderKegsSuddenDeathSaveData(this);
    }
}
