/*
 * Builds helper board objects and checks where they may spawn. Construction follows the same steps
 * as hazards: pass the model's action-result identifier to the base, store the kind, run
 * AddValues, then fetch a visual identifier unless the "BOPreviewer" scene is loaded.
 * CanSpawnBoardObject, called from BoardObjectIdentifier before spawning, rejects a cannon tile
 * with no walkable target; AddCannonValues repeats the same scan on the placed cannon and aims it
 * at a randomly chosen walkable tile.
 */
using System.Collections.Generic;
using UnityEngine;
using IdentifierExtensions;
using LinqExtensions;

public partial class HelperObject : AIControllingObject
{
    public readonly HelperIdentifier helperIdentifier;

    public HelperObject(MapData mapData, HelperIdentifier helperIdentifier, Tile startingPosition)
        : this(mapData, helperIdentifier, startingPosition, new Tile[0])
    {
    }

    public HelperObject(MapData mapData, HelperIdentifier helperIdentifier, Tile startingPosition, Tile[] adjacentTiles, short uniqueIdentifier = -1)
        : base(mapData, MapSpawnObjectType.Helper, GetActionResultIdentifier(helperIdentifier), startingPosition, adjacentTiles, uniqueIdentifier)
    {
        // Set before AddValues, which switches on it.
        this.helperIdentifier = helperIdentifier;
        AddValues(mapData, this, false);

        if (GalraTix.GalraTixManager.GetIsSceneLoaded("BOPreviewer"))
        {
            return;
        }

        visualIdentifier = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.GetVisualIdentifier(this);
    }

    public HelperObject(MapData mapData, HelperObjectSaveData saveData)
        : base(mapData, saveData)
    {
        helperIdentifier = saveData.helperIdentifier;
        // With fromSaveData true neither horse nor cannon setup runs, so no AI is built here.
        AddValues(mapData, this, true);
    }

    /// <summary>
    /// Only the cannon has a placement rule; every other helper kind is accepted on any tile.
    /// </summary>
    public static bool CanSpawnBoardObject(HelperIdentifier helperIdentifier, Tile tile)
    {
        switch (helperIdentifier)
        {
            case HelperIdentifier.Cannon:
                return CanSpawnCannon(tile);
        }
        return true;
    }

    private static bool CanSpawnCannon(Tile tile)
    {
        // Entries 2 and 3 of the cannon extra data are the maximum and minimum shoot distance,
        // parsed as int here and as short in AddCannonValues.
        object[] cannonData = DataManager.HelperModel.GetExtraData(HelperIdentifier.Cannon);
        int shootDistance = int.Parse(cannonData[2] as string);
        int minimumShootDistance = int.Parse(cannonData[3] as string);
        //Get walkable neighbouring tiles
        List<Tile> neighbouringTiles = tile.neighboringTiles.WhereSafeList((i) => i.IsBlocking(MovementType.Walking) == false);
        // Returns true at the first walkable neighbour whose line of fire holds a walkable tile;
        // with no walkable neighbour the loop never runs and the tile is rejected.
        foreach (Tile neighbouringTile in neighbouringTiles)
        {
            //Get directions from tile towards neighbour tiles
            neighbouringTile.TryGetTileDirectionStraight(tile, out TileDirection direction);
            //Get tiles that cannon could hit (between the minimum and the shoot distance)
            List<Tile> shootableTiles = tile.GetTilesInStraightLine(direction, minimumShootDistance, shootDistance);
            //Verify that there is at least one walkable tile in shootable range
            List<Tile> walkable = shootableTiles.WhereSafeList((i) => i.IsBlocking(MovementType.Walking) == false);
            if (walkable.Count >= 1)
            {
                return true;
            }
        }
        return false;
    }

    public override string GetName()
    {
        return DataManager.HelperModel.GetIngameName(helperIdentifier);
    }

    public override string ToString()
    {
        return (helperIdentifier + " " + currentPosition.GetValue().tileLocation);
    }

    protected override bool CompareIdentifier(string identifier)
    {
        // Parses the string into a HelperIdentifier and compares it with this helper's kind.
        return helperIdentifier == EnumExtensions.ParseIdentifierEnum<HelperIdentifier>(identifier);
    }

    public override BoardObjectSaveData CreateSaveData()
    {
        return new HelperObjectSaveData(this);
    }

    public static ActionResultsIdentifier GetActionResultIdentifier(HelperIdentifier helperIdentifier)
    {
        return DataManager.HelperModel.GetActionResultsIdentifier(helperIdentifier);
    }

    public static void AddValues(MapData mapData, HelperObject helperObject, bool fromSaveData)
    {
        switch (helperObject.helperIdentifier)
        {
            case HelperIdentifier.WildHorse:
                AddHorseValues(mapData, helperObject, fromSaveData);
                break;
            case HelperIdentifier.Cannon:
                AddCannonValues(mapData, helperObject, fromSaveData);
                break;
        }
    }

    private static void AddHorseValues(MapData mapData, HelperObject helperObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            helperObject.aiAction = new HorseAI(mapData, helperObject);
        }
    }

    private static void AddCannonValues(MapData mapData, HelperObject helperObject, bool fromSaveData)
    {
        if (fromSaveData == false)
        {
            // Entries 0 and 1 are the minimum and maximum shoot damage passed to CannonAI; entries
            // 2 and 3 are the same distances CanSpawnCannon reads.
            object[] cannonData = DataManager.HelperModel.GetExtraData(HelperIdentifier.Cannon);
            short minShootDamage = short.Parse(cannonData[0] as string);
            short maxShootDamage = short.Parse(cannonData[1] as string);
            short shootDistance = short.Parse(cannonData[2] as string);
            short minimumShootDistance = short.Parse(cannonData[3] as string);
            Tile myTile = helperObject.currentPosition.GetValue();
            // Without a tile there are no neighbours to scan, so the cannon is left without an AI
            // and a warning is logged.
            if (myTile == null)
            {
                Debug.LogWarning($"{nameof(HelperObject)}::{nameof(AddCannonValues)}: object isn't on a tile, cannot add ai action");
                return;
            }
            //Get walkable neighbouring tiles
            List<Tile> neighbouringTiles = myTile.neighboringTiles.WhereSafeList((i) => i.IsBlocking(MovementType.Walking) == false);
            // Same scan as CanSpawnCannon, in the same neighbour order; the first neighbour with a
            // walkable target wins, and that neighbour and the target both go to CannonAI. If none
            // qualifies, no CannonAI is assigned.
            foreach (Tile neighbouringTile in neighbouringTiles)
            {
                //Get directions from tile towards neighbour tiles
                neighbouringTile.TryGetTileDirectionStraight(myTile, out TileDirection direction);
                //Get tiles that cannon could hit (between the minimum and the shoot distance)
                List<Tile> shootableTiles = myTile.GetTilesInStraightLine(direction, minimumShootDistance, shootDistance);
                //Verify that there is at least one walkable tile in shootable range
                List<Tile> walkable = shootableTiles.WhereSafeList((i) => i.IsBlocking(MovementType.Walking) == false);
                if (walkable.Count > 0)
                {
                    // The target is picked at random among the walkable candidates with BPRandom;
                    // the break then stops the loop so only one CannonAI is made.
                    Tile shootAt = walkable[BPRandom.Next(0, walkable.Count)];
                    helperObject.aiAction = new CannonAI(mapData, helperObject, neighbouringTile, shootAt, minShootDamage, maxShootDamage);
                    break;
                }
            }
        }
    }
}
