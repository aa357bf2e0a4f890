/*
 * Spawns random hazards and helpers on unblocked tiles each turn of the sudden death. Setup reads
 * two configured lists: probabilities that decide how many animals appear, and identifiers whose
 * spawn weights fill a weighted randomizer. Each spawn takes a free tile and a weighted pick, then
 * spawns it as the matching hazard or helper.
 */
using System.Collections.Generic;
using IdentifierExtensions;
using LinqExtensions;
using ParseExtensions;
using UnityEngine;

public class WildAnimalsSuddenDeath : BaseSuddenDeath {

    /// <summary>
    /// Pairs an identifier held as an int with whether it names a hazard or a helper, so one
    /// randomizer can hold both kinds.
    /// </summary>
    struct AnimalDetails {
        public int identifier;
        public MapSpawnObjectType type;

        public AnimalDetails(int identifier, MapSpawnObjectType type) {
            this.identifier = identifier;
            this.type = type;
        }
    }

    WeightedIntRandomizer<AnimalDetails> weightedRandomizer;
    /// <summary>
    /// Chained probabilities; the animal count is how many rolls pass in order.
    /// </summary>
    float[] spawnRates;

    public WildAnimalsSuddenDeath(MapData mapData, short startTimer, short startKillAmount) : base(mapData, SuddenDeathIdentifier.WildAnimals, Priority.SuddenDeath, startTimer, startKillAmount) {
        SetSpawnRates();
    }
    public WildAnimalsSuddenDeath(MapData mapData, WildAnimalsSuddenDeathSaveData saveData) : base(mapData, saveData) {
        SetSpawnRates();
    }
    //======================================================================
    private void SetSpawnRates() {
        weightedRandomizer = new WeightedIntRandomizer<AnimalDetails>();
        string[] firstValues = DataManager.SuddenDeathModel.GetFirstValues(suddenDeathIdentifier);
        spawnRates = new float[firstValues.Length];
        for(int i = 0; i < firstValues.Length; i++) {
            string item = firstValues[i];
            if(!item.TryParseFloat(out spawnRates[i])) {
                Debug.Log("Wild animals suddendeath spawnrates not set correctly");
            }
        }

        string[] secondValues = DataManager.SuddenDeathModel.GetSecondValues(suddenDeathIdentifier);
        foreach(string item in secondValues) {
            int weight;
            AnimalDetails animalDetails;
            HazardIdentifier hazardIdentifier;
            // Each name is tried as a hazard first, then as a helper; a name matching neither is
            // skipped with a warning and never enters the randomizer.
            if(item.TryParseIdentifierEnum(out hazardIdentifier)) {
                weight = DataManager.HazardModel.GetSpawnWeight(hazardIdentifier);
                // The enum is narrowed to short and stored as int; SpawnAnimals casts back through
                // short to the same enum.
                animalDetails = new AnimalDetails((short)hazardIdentifier, MapSpawnObjectType.Hazard);
            }
            else {
                HelperIdentifier helperIdentifier;
                if(item.TryParseIdentifierEnum(out helperIdentifier)) {
                    weight = DataManager.HelperModel.GetSpawnWeight(helperIdentifier);
                    animalDetails = new AnimalDetails((short)helperIdentifier, MapSpawnObjectType.Helper);
                }
                else {
                    Debug.LogWarning(string.Format("{0} is not a valid identifier for helper or hazard", item));
                    continue;
                }
            }
            weightedRandomizer.AddElement(animalDetails, weight);
        }
    }
    protected override void FirstPrePriority() {

        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(-1, Priority.SuddenDeath, false);

        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.ShowBanner(BannerType.DustStorm));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));

        SpawnAnimals(priorityBoardAct);
    }
    protected override void PrePriority() {

        PriorityBoardAct priorityBoardAct = new PriorityBoardAct(-1, Priority.SuddenDeath, false);

        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));

        SpawnAnimals(priorityBoardAct);
    }

    private void SpawnAnimals(NewBoardAct boardAct) {

        int animalsToSpawn = 0;
        // With rates 0.9, 0.4 and rolls 0.2, 0.6 the second roll fails, giving one animal; rolls
        // are fresh each turn.
        while(animalsToSpawn < spawnRates.Length && BPRandom.NextDouble() <= spawnRates[animalsToSpawn]) {
            animalsToSpawn++;
        }

        List<Tile> tiles = new List<Tile>(mapData.tiles.SelectSafe(i => i.Value).WhereSafeList(i => !i.IsBlocking()));
        for(int i = 0; i < animalsToSpawn; i++) {
            if(tiles.Count == 0) {
                break;
            }
            Tile tile = tiles[BPRandom.Next(tiles.Count)];
            // Removing the tile keeps two animals off the same tile; the loop stops early once
            // none remain.
            tiles.Remove(tile);

            AnimalDetails item = weightedRandomizer.GetRandomElement(true);

            // SetSpawnRates only ever adds Hazard or Helper details, so one of these two branches
            // runs for each pick.
            if(item.type == MapSpawnObjectType.Hazard) {
                BoardObjectIdentifier idData = new BoardObjectIdentifier(mapData, (HazardIdentifier)(short)item.identifier);
                new SpawnObjectEffects(boardAct, idData, tile);
                new PlayAnimationEffects(boardAct, EffectsEvent.SpecialSpawn(idData.reservedIdentifier, tile, true));
            }
            else if(item.type == MapSpawnObjectType.Helper) {
                BoardObjectIdentifier idData = new BoardObjectIdentifier(mapData, (HelperIdentifier)(short)item.identifier);
                new SpawnObjectEffects(boardAct, idData, tile);
                new PlayAnimationEffects(boardAct, EffectsEvent.SpecialSpawn(idData.reservedIdentifier, tile, true));
            }
        }
    }
    public override SuddenDeathSaveData CreateSaveData() {
        return new WildAnimalsSuddenDeathSaveData(this);
    }
}
