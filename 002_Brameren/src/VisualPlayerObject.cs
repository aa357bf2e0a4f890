/*
 * Visual for a player board object, chosen per player class. On Awake it instantiates an optional
 * camera pivot prefab. On Start, in a game with a board, it turns to face the map centre. On
 * binding it fires the player's GhostSpawn UI event and points the pivot at the player's UI render
 * texture.
 */
using System;
using UnityEngine;

public class VisualPlayerObject : VisualBoardObject<PlayerObject>
{
    public PlayerClassIdentifier playerClassIdentifier;

    [SerializeField]
    private Transform camPivotParent;

    [SerializeField]
    private GameObject camPivotPrefab;

    private CameraPivotter camPivotInstance;

    protected override void Awake()
    {
        base.Awake();

        if (camPivotPrefab != null)
        {
            var camPivot = GameObject.Instantiate(camPivotPrefab, camPivotParent);
            camPivotInstance = camPivot.GetComponentInChildren<CameraPivotter>();
        }
    }

    private void Start()
    {
        if (!SingleSceneSingleton<BoardManager>.Exists)
        {
            return;
        }

        if (usedOutsideGame)
        {
            return;
        }

        var mapCenter = BoardManager.Instance.mapVisualizer.GetMapCenterPoint();
        // The centre is moved to the model's own height, so LookAt turns it only about the
        // vertical axis.
        mapCenter.y = transform.position.y;

        // LookAt is skipped when the model stands exactly on the centre, where there is no
        // direction to face.
        if (mapCenter.Equals(transform.position))
        {
            return;
        }

        transform.LookAt(mapCenter);
    }

    public override void SetBoardObjectSub(BoardObject boardObject)
    {
        base.SetBoardObjectSub(boardObject);

        var playerObject = (PlayerObject)boardObject;

        var mapData = BoardManager.Instance.MapData;
        var firstPlayer = mapData.GetMatchingPlayer(playerObject);

        if (firstPlayer != null)
        {
            firstPlayer.TriggerUIEvent(UIEventType.GhostSpawn);
        }

        // Without a pivot the render texture stays unset. GhostPerspective models are exempt from
        // the error, so a missing pivot goes unreported only for them.
        if (camPivotInstance != null)
        {
            camPivotInstance.SetRenderTexture(playerObject.playerData.uiIndex);
        }
        else if(!this.Matches(PlayerClassIdentifier.GhostPerspective))
        {
            Debug.LogError("PlayerObject " + playerObject.classData.playerClass.ToString() + " doesn't have camera pivot, introduction won't work correctly!");
        }
    }

    public override MapSpawnObjectType boardObjectType
    {
        get { return MapSpawnObjectType.Player; }
    }

    public override bool Matches(PlayerObject other)
    {
        if (!base.Matches(other))
        {
            return false;
        }

        if (playerClassIdentifier != other.classData.playerClass)
        {
            return false;
        }

        return true;
    }

    public override bool Matches<T>(T enumType)
    {
        if (!(enumType is PlayerClassIdentifier))
        {
            return false;
        }

        return enumType.Equals(playerClassIdentifier);
    }
}
