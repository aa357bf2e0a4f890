/*
 * Gives other code static access to scene-configured objects: the floating text, the move, shoot,
 * reload, MoveLayMine and cannon action visualizers, the dust storm warning, and the cannon
 * trigger highlight with its flag. Each property reads a serialized field from the single
 * registered instance.
 */
using UnityEngine;

public class ActionVisualReferencer : SingleSceneSingleton<ActionVisualReferencer>
{
    [SerializeField] private FloatingText floatingText;
    [SerializeField] private ActionVisualizer moveAction;
    [SerializeField] private ActionVisualizer shootAction;
    [SerializeField] private ActionVisualizer reloadAction;
    [SerializeField] private ActionVisualizer moveLayMineAction;
    [SerializeField] private GameObject dustStormWWarning;

    [SerializeField] private ActionVisualizer cannonAction;
    [SerializeField] private GameObject cannonTriggerHighlight;
    /// <summary>
    /// Exposed unchanged through CannonTriggerHighlightHideBaseVisualTile; nothing in this class
    /// reads it.
    /// </summary>
    [SerializeField] private bool cannonTriggerHighlightHideBaseVisualTile;

    /// <summary>
    /// Registers this component as the shared instance that every static getter below reads, so the
    /// getters return its fields only after this has run.
    /// </summary>
    protected override void Awake()
    {
        base.SetInstance(this);
    }

    public static FloatingText FloatingText
    {
        get
        {
            return Instance.floatingText;
        }
    }

    public static ActionVisualizer MoveAction
    {
        get
        {
            return Instance.moveAction;
        }
    }

    public static ActionVisualizer ShootAction
    {
        get
        {
            return Instance.shootAction;
        }
    }

    public static ActionVisualizer ReloadAction
    {
        get
        {
            return Instance.reloadAction;
        }
    }

    public static ActionVisualizer MoveLayMineAction
    {
        get
        {
            return Instance.moveLayMineAction;
        }
    }

    public static GameObject DustStormWarning
    {
        get
        {
            return Instance.dustStormWWarning;
        }
    }

    public static ActionVisualizer CannonAction
    {
        get
        {
            return Instance.cannonAction;
        }
    }

    public static GameObject CannonTriggerHighlight
    {
        get
        {
            return Instance.cannonTriggerHighlight;
        }
    }

    public static bool CannonTriggerHighlightHideBaseVisualTile
    {
        get
        {
            return Instance.cannonTriggerHighlightHideBaseVisualTile;
        }
    }
}
