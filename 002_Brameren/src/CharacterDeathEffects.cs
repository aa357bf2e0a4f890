/*
 * Turns a character's death into UI events on the dying player. Playing takes one of three paths.
 * If the animator's board object is not a PlayerObject, the map's matching player gets
 * CharacterDeath when one is found. A Ghost-class player is looked up again by UID and gets
 * GhostDeath. Any other player gets CharacterDeath, and if it is the local profile's player in a
 * mode that allows ghosts, the ghosts tutorial opens. Skipping only sends CharacterDeath, with no
 * ghost branch and no tutorial.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class CharacterDeathEffects : BaseEffects
{
    protected override void PlayAnimationSub()
    {
        MapData map = SingleSceneSingleton<BoardManager>.Instance.MapData;
        PlayerObject boardObject = animator.GetBoardObject() as PlayerObject;

        // Something went wrong, use the matching player instead
        if(boardObject == null)
        {
            PlayerObject updatedPlayer = map.GetMatchingPlayer(boardObject);
            if (updatedPlayer != null)
            {
                updatedPlayer.TriggerUIEvent(UIEventType.CharacterDeath);
            }
        }
        // Ghost death
        else if(boardObject.classData.playerClass == PlayerClassIdentifier.Ghost)
        {
            // We have to do a uid match here
            boardObject = map.GetPlayerObject_UID(boardObject.playerData.uid, true);
            // The event goes to the object the UID lookup returns, not to the animator's own
            // reference.
            boardObject.TriggerUIEvent(UIEventType.GhostDeath);
        }
        else
        {
            boardObject.TriggerUIEvent(UIEventType.CharacterDeath);
            // The tutorial is only triggered by the local player's own death.
            if(boardObject.playerData.uid == SingleSceneSingleton<PlayerProfile>.Instance.UID)
            {
                if (Singleton<GameController>.Instance.GameModeData.matchRules.allowGhosts)
                {
                    MetaGame.Tutorial.TriggerOnDemandTutorial(TutorialChaptersIdentifier.ODGhosts);
                }
            }
        }

        FinalizeAnimation();
    }

    protected override void SkipAnimationSub()
    {
        PlayerObject boardObject = animator.GetBoardObject() as PlayerObject;

        // Something went wrong, use the matching player instead
        if(boardObject == null)
        {
            MapData map = SingleSceneSingleton<BoardManager>.Instance.MapData;
            PlayerObject updatedPlayer = map.GetMatchingPlayer(boardObject);
            if (updatedPlayer != null)
            {
                updatedPlayer.TriggerUIEvent(UIEventType.CharacterDeath);
            }
        }
        else
        {
            boardObject.TriggerUIEvent(UIEventType.CharacterDeath);
        }
    }
}
