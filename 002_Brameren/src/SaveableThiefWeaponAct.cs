/*
 * Throws the thief's weapon along a straight line towards a stored tile as a FastShoot act. At
 * queue time only the preventive shoot preset and a quest shoot action are set. The callback walks
 * from the player's tile toward the target and stops at the target or at the first tile holding an
 * object that blocks thief throws. A gun target spot and a knife are created there, ammo drops by
 * one and the throw animation plays.
 */
using System;
using LinqExtensions;

public class SaveableThiefWeaponAct : NewSaveableBoardAct
{
    public string tile;

    public SaveableThiefWeaponAct(BoardObject boardObject, Tile tile) : base(boardObject)
    {
        this.tile = tile.TileLocationToString();
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;
        Tile playerTile = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.FastShoot, false);
        priorityBoardAct.SetPreventivePreset_Shoot(playerTile);
        new QuestActionEffects(priorityBoardAct, playerObject, ActionType.ShootAction);
        new CallbackEffects(priorityBoardAct, new Action<object[]>(this.Callback), new object[]
        {
            playerObject,
            mapData
        });
    }

    private void Callback(object[] data)
    {
        PlayerObject player = data[0] as PlayerObject;
        MapData mapData = data[1] as MapData;

        Tile playerTile = player.currentPosition.GetValue();
        Tile target = mapData.GetTile(this.tile);
        TileDirection tileDirection;
        playerTile.TryGetTileDirectionStraight(target, out tileDirection);
        Tile testTile;
        playerTile.TryGetTileFromDirection(tileDirection, out testTile, true);
        // The walk starts one tile out. For example, with the target four tiles away and a
        // blocking object on the second tile, tiles one and two are checked and the knife lands on
        // tile two.
        while ((object)testTile != (object)target)
        {
            if (testTile.boardObjects.AnySafe(i => i.blocksThiefThrow))
            {
                break;
            }
            testTile.TryGetTileFromDirection(tileDirection, out testTile, true);
        }

        BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.GunTargetSpot, player, string.Empty);
        boardObjectIdentifier.CreateBoardObject(testTile);
        boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Knife, player, string.Empty);
        boardObjectIdentifier.CreateBoardObject(testTile);

        int ammoChange = -1;
        player.ammo.QuickSetValue((short)(player.ammo.GetValue() + ammoChange));
        EffectsEvent.Throw((int)player, boardObjectIdentifier.reservedIdentifier, testTile, ammoChange, true);
    }

    public override string GetActPrimaryTargetCoordinates()
    {
        return this.tile;
    }
}
