/*
 * Fires the smoking-guns ability as a MediumShoot act from the player's current tile. It spawns a
 * shotgun target spot on every neighbouring tile and noise on every tile within the player's noise
 * radius. It then plays one shoot animation at the neighbours with no ammo change, triggers a
 * shoot action, and marks the skill used in a callback. The origin tile string is captured at
 * construction for GetActPrimaryTargetCoordinates.
 */
using System;
using System.Collections.Generic;

public class SaveableSmokingGunsAct : NewSaveableBoardAct
{
    private string origin;

    public SaveableSmokingGunsAct(BoardObject boardObject) : base(boardObject)
    {
        if (boardObject != null)
        {
            Tile tile = boardObject.currentPosition.GetValue();
            if (tile != null)
            {
                this.origin = tile.TileLocationToString();
            }
        }
    }

    public override void CreateBoardActSub(MapData mapData, PlayerObject playerObject)
    {
        playerObject.punished = false;

        // The player's tile is read at queue time. It serves both as the shot origin for the
        // preventive preset and as the source tile of every target spot.
        Tile tile = playerObject.currentPosition.GetValue();
        PriorityBoardAct priorityBoardAct = new PriorityBoardAct((int)playerObject, Priority.MediumShoot, false);
        priorityBoardAct.SetPreventivePreset_Shoot(tile);
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.PlayActiveSkillAnimation(playerObject.activeSkill, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.NewAnimationList(false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.TriggerActiveAbility((int)playerObject, false));
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Particle((int)playerObject, ParticleType.ActiveSkill, 2f, 0f, false));

        // This variable refers to the same list object as neighboringTiles, so the spawn loop and
        // the shoot animation use the same tiles; n neighbours yield n target spots.
        List<Tile> tilesInDirection = tile.neighboringTiles;
        foreach (Tile target in tilesInDirection)
        {
            BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.ShotgunTargetSpot, playerObject, string.Empty);
            new SpawnSourceObjectEffects(priorityBoardAct, boardObjectIdentifier, target, tile, new int[]
            {
                (int)playerObject
            });
        }

        // Spawn noise object
        List<Tile> noiseTiles = tile.GetTilesInRadius(playerObject.noiseRadius, true);
        foreach (Tile noiseTile in noiseTiles)
        {
            // A new identifier is built per tile, so each noise tile gets a separate object; noise
            // spawns have an empty owner array.
            BoardObjectIdentifier boardObjectIdentifier = new BoardObjectIdentifier(mapData, ResolveIdentifier.Noise, playerObject, string.Empty);
            new SpawnObjectEffects(priorityBoardAct, boardObjectIdentifier, noiseTile, new int[0]);
        }

        // The ammo change is 0, so this ability spends no ammo.
        new PlayAnimationEffects(priorityBoardAct, EffectsEvent.Shoot((int)playerObject, tilesInDirection, 0, false));
        new TriggerPlayerAction(priorityBoardAct, playerObject, ActionType.ShootAction, new object[0]);

        new CallbackEffects(priorityBoardAct, new Action<object[]>(SetActiveSkillUsed), new object[]
        {
            playerObject
        });
    }

    private void SetActiveSkillUsed(object[] extraData)
    {
        PlayerObject player = extraData[0] as PlayerObject;

        player.activeAbilityUsed = true;
        player.activeSkill.UnSelectActiveSkill();
    }

    public override string GetActPrimaryTargetCoordinates()
    {
        return origin;
    }
}
