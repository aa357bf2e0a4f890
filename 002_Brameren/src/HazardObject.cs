/*
 * Builds hazard board objects and gives each hazard kind its behaviour. The main constructor
 * passes the kind's action-result identifier from HazardModel to the base class, stores the kind,
 * runs AddValues, then asks the board's map visualizer for a visual identifier unless the
 * "BOPreviewer" scene is loaded. AddValues dispatches on the kind: most branches attach an AI
 * built from model extra data, the beehive spawns a bees hazard and the slumbra plant creates an
 * ailment. The save-data constructor calls AddValues with fromSaveData true, and none of the
 * per-kind helpers does any setup in that case. On death, responsible players are credited with
 * the kill.
 */
using System.Collections.Generic;
using IdentifierExtensions;
using GalraTix;
using UnityEngine;

public partial class HazardObject : AIControllingObject
{
    /// <summary>
    /// Readonly, so the kind is fixed once a constructor runs; AddValues, the custom-trigger switch
    /// and the death credit all branch on it.
    /// </summary>
    public readonly HazardIdentifier hazardIdentifier;

    /// <summary>
    /// Single-tile form, also used by the beehive setup to spawn its bees.
    /// </summary>
    public HazardObject(MapData mapData, HazardIdentifier hazardIdentifier, Tile startingPosition)
        : this(mapData, hazardIdentifier, startingPosition, new Tile[0])
    {
    }

    public HazardObject(MapData mapData, HazardIdentifier hazardIdentifier, Tile startingPosition, Tile[] startingPositions, short uniqueIdentifier = -1)
        : base(mapData, MapSpawnObjectType.Hazard, GetActionResultIdentifier(hazardIdentifier), startingPosition, startingPositions, uniqueIdentifier)
    {
        // Must be assigned before AddValues, which switches on this field.
        this.hazardIdentifier = hazardIdentifier;
        AddValues(mapData, this, false);

        // Skips the BoardManager singleton lookup when the "BOPreviewer" scene is loaded, leaving
        // visualIdentifier as it was before this point.
        if (GalraTixManager.GetIsSceneLoaded("BOPreviewer"))
        {
            return;
        }

        visualIdentifier = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.GetVisualIdentifier(this);
    }

    public HazardObject(MapData mapData, HazardObjectSaveData saveData)
        : base(mapData, saveData)
    {
        // Restores the kind from saved data; AddValues then runs with fromSaveData true, so no AI,
        // bees or ailment is created here.
        hazardIdentifier = saveData.hazardIdentifier;
        AddValues(mapData, this, true);
    }

    public override string ToString()
    {
        return (hazardIdentifier + " " + currentPosition.GetValue().tileLocation);
    }

    protected override bool CompareIdentifier(string identifier)
    {
        // Parses the string into a HazardIdentifier and compares it with this hazard's kind.
        return hazardIdentifier == EnumExtensions.ParseIdentifierEnum<HazardIdentifier>(identifier);
    }

    public override BoardObjectSaveData CreateSaveData()
    {
        return new HazardObjectSaveData(this);
    }

    public override string GetName()
    {
        return DataManager.HazardModel.GetIngameName(hazardIdentifier);
    }

    public static ActionResultsIdentifier GetActionResultIdentifier(HazardIdentifier hazardIdentifier)
    {
        return DataManager.HazardModel.GetActionResultsIdentifier(hazardIdentifier);
    }

    /// <summary>
    /// Kinds without a case here get no extra setup.
    /// </summary>
    public static void AddValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        switch (hazardObject.hazardIdentifier)
        {
            case HazardIdentifier.Quicksand:
                AddQuicksandValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.Rattlesnake:
                AddRattleSnakeValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.Tornado:
                AddTornadoValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.Cougar:
                AddCougarValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.Buffalo:
                AddBuffaloValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.Beehive:
                AddBeehiveValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.Bees:
                AddBeesValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.Bear:
                AddBearValues(mapData, hazardObject, fromSaveData);
                break;
            case HazardIdentifier.SlumbraPlant:
                AddSlumbraPlantValues(mapData, hazardObject, fromSaveData);
                break;
        }
    }

    private static void AddQuicksandValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
    }

    private static void AddRattleSnakeValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            hazardObject.aiAction = new RattlesnakeAI(mapData, hazardObject);
        }
    }

    private static void AddTornadoValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            hazardObject.aiAction = new TornadoAI(mapData, hazardObject);
        }
    }

    private static void AddCougarValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            // Extra data arrives as objects; entries 0 and 1 must be strings that short.Parse
            // accepts, giving leap damage and stun duration, otherwise parsing throws and the
            // cougar is not constructed.
            object[] cougarData = DataManager.HazardModel.GetExtraData(HazardIdentifier.Cougar);
            short leapDamage = short.Parse(cougarData[0] as string);
            short stunDuration = short.Parse(cougarData[1] as string);
            hazardObject.aiAction = new CougarAI(mapData, hazardObject, leapDamage, stunDuration);
        }
    }

    private static void AddBuffaloValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            // Entry 0 of the buffalo extra data is the ram damage, parsed as a short.
            object[] buffaloData = DataManager.HazardModel.GetExtraData(HazardIdentifier.Buffalo);
            short ramDamage = short.Parse(buffaloData[0] as string);
            BuffaloAI buffaloAI = new BuffaloAI(mapData, hazardObject, ramDamage);
            hazardObject.aiAction = buffaloAI;
        }
    }

    private static void AddBeehiveValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            // Creating the bees runs this class's constructor again with HazardIdentifier.Bees,
            // whose setup only assigns BeesAI, so the nesting stops after one level. The bees
            // start on the beehive's own tile and are then handed to EffectsEvent.SpecialSpawn.
            Tile myTile = hazardObject.currentPosition.GetValue();
            BoardObject bees = new HazardObject(mapData, HazardIdentifier.Bees, myTile);
            EffectsEvent.SpecialSpawn(bees, myTile, true, true);
        }
    }

    private static void AddBeesValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            hazardObject.aiAction = new BeesAI(mapData, hazardObject);
        }
    }

    private static void AddBearValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            // Entry 0 of the bear extra data is the maul damage.
            object[] bearData = DataManager.HazardModel.GetExtraData(HazardIdentifier.Bear);
            short mauldamage = short.Parse(bearData[0] as string);
            hazardObject.aiAction = new BearAI(mapData, hazardObject, mauldamage);
        }
    }

    private static void AddSlumbraPlantValues(MapData mapData, HazardObject hazardObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            // The ailment instance is not stored by this method; it is built only for fresh
            // hazards, not loaded ones.
            new SporesOnTriggerAilment(mapData, hazardObject);
        }
    }

    protected override void HandleDeath(List<DeathData> datas)
    {
        // Base death handling runs first, then the kill credit is given.
        base.HandleDeath(datas);

        // Gathers everyone each death record names as responsible; records without an interactor
        // are skipped.
        List<BoardObject> responsibles = new List<BoardObject>();
        foreach (BoardObject.DeathData deathData in datas)
        {
            if (deathData.interactor == null)
            {
                continue;
            }
            responsibles.AddRange(deathData.interactor.GetReponsible());
        }

        // Only PlayerObject entries are credited; a player listed more than once, in one record or
        // across records, is notified once per listing.
        foreach (BoardObject responsible in responsibles)
        {
            PlayerObject player = responsible as PlayerObject;
            if (player == null)
            {
                continue;
            }
            player.playerData.MatchResolveData.OnHazardKilled(hazardIdentifier);
        }
    }

    protected override void HandleCustomTrigger(List<CustomTriggerData> datas)
    {
        // Rattlesnake triggers go to their own handler and do not reach the base implementation;
        // every other kind uses the base handler.
        switch (hazardIdentifier)
        {
            case HazardIdentifier.Rattlesnake:
                HandleCustomTrigger_Rattlesnake(datas);
                break;
            default:
                base.HandleCustomTrigger(datas);
                break;
        }
    }

    private void HandleCustomTrigger_Rattlesnake(List<CustomTriggerData> datas)
    {
    }
}
