/*
 * Walks the animator in a straight line to its SharedPositionOffset target while the Move
 * animation and a move effect group play, optionally assigning and snapping to a destination tile.
 * With empty data there is no tile, and PlayAnimationSub takes the direction straight from the
 * current target. OnSharedPositionOffsetChanged recomputes direction and remaining squared
 * distance when the target changes. UpdateAnimationSub steps at movementSpeed until at most one
 * step remained, then clamps to the target and finishes.
 */
using FENRIREX;
using UnityEngine;

public class MoveEffects : BaseEffects
{
    protected override void Awake()
    {
        base.Awake();
        this.SettingsType = typeof(MoveEffectsSettings);
        this.animationLooping = true;
        this.skippable = false;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // An empty data array is accepted and means a move without a destination tile.
        if (animationData.data.Length < 1)
        {
            this.visualTile = null;
            return true;
        }
        this.tile = (animationData.data[0] as Tile);
        if (this.tile == null)
        {
            return false;
        }
        this.visualTile = VisualTile.GetVisualTile(this.tile);
        return true;
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        MoveEffectsSettings moveEffectsSettings = uncastSettings as MoveEffectsSettings;
        this.moveEffectGroupPrefab = moveEffectsSettings.moveEffectGroupPrefab;
        this.movementSpeed = moveEffectsSettings.movementSpeed;
    }

    protected override void PlayAnimationSub()
    {
        this.PlayAnimatorAnimations(AnimationEventType.Move);
        if (this.visualTile != null)
        {
            this.animator.CurrentVisualTile = this.visualTile;
            // direction comes from the last OnSharedPositionOffsetChanged call.
            this.animator.transform.LookAt(this.animator.transform.position + this.direction);
        }
        else
        {
            // Without a tile, direction and distance come from the target already set on the
            // animator.
            Vector3 toTarget = this.animator.transform.position;
            toTarget.x = this.animator.SharedPositionOffset.x - toTarget.x;
            toTarget.z = this.animator.SharedPositionOffset.y - toTarget.z;
            toTarget.y = 0f;
            this.direction = toTarget.normalized;
            this.distanceRemainingSquared = toTarget.x * toTarget.x + toTarget.z * toTarget.z;
        }
        base.CreateEffectGroupInstance(this.moveEffectGroupPrefab, this.animator.transform);
        // One step runs at once so movement begins on the frame the move is played.
        this.UpdateAnimationSub();
    }

    protected override void OnSharedPositionOffsetChanged(Vector2 sharedPositionOffset)
    {
        // Target changes that arrive with no animator assigned are ignored.
        if (this.animator == null)
        {
            return;
        }
        Vector3 toTarget = this.animator.transform.position;
        toTarget.x = sharedPositionOffset.x - toTarget.x;
        toTarget.z = sharedPositionOffset.y - toTarget.z;
        toTarget.y = 0f;
        this.direction = toTarget.normalized;
        this.distanceRemainingSquared = toTarget.x * toTarget.x + toTarget.z * toTarget.z;
    }

    protected override void UpdateAnimationSub()
    {
        // Reassigns the destination tile and facing if CurrentVisualTile was changed during the
        // move.
        if (this.visualTile != null && this.animator.CurrentVisualTile != this.visualTile)
        {
            this.animator.CurrentVisualTile = this.visualTile;
            this.animator.transform.LookAt(this.animator.transform.position + this.direction);
        }
        Vector3 step = this.direction * this.movementSpeed * Time.deltaTime;
        this.animator.transform.position += step;
        Vector3 toTarget = this.animator.transform.position;
        toTarget.x = this.animator.SharedPositionOffset.x - toTarget.x;
        toTarget.z = this.animator.SharedPositionOffset.y - toTarget.z;
        float distanceSquared = toTarget.x * toTarget.x + toTarget.z * toTarget.z;
        float stepSquared = step.x * step.x + step.z * step.z;
        // Compares the squared distance stored before this step with the squared step length, so
        // movement continues while more than one step remained. Example: 0.3 away with a 0.2 step
        // stores 0.01 after the step, and next frame 0.01 is not above 0.04, so it clamps and
        // finishes.
        if (this.distanceRemainingSquared > stepSquared)
        {
            this.distanceRemainingSquared = distanceSquared;
        }
        else
        {
            // Clamping x and z puts the animator exactly on the target and drops any overshoot;
            // height is kept.
            Vector3 position = this.animator.transform.position;
            position.x = this.animator.SharedPositionOffset.x;
            position.z = this.animator.SharedPositionOffset.y;
            this.animator.transform.position = position;
            this.FinalizeAnimation();
        }
    }

    protected override void FinalizeAnimationSub()
    {
        // With no current tile, snapping and facing are skipped.
        if (this.animator.CurrentVisualTile == null)
        {
            return;
        }
        VisualTile.SnapToTile(this.animator, this.tile, false);
        Vector3 position = this.animator.transform.position;
        Vector3 tilePosition = this.animator.CurrentVisualTile.transform.position;
        position.y = 0f;
        tilePosition.y = 0f;
        if (position != tilePosition)
        {
            tilePosition.y = this.animator.transform.position.y;
            this.animator.transform.LookAt(tilePosition);
        }
    }

    protected override void SkipAnimationSub()
    {
        // Assigns the parsed visual tile, which is null when the data was empty.
        this.animator.CurrentVisualTile = this.visualTile;
        VisualTile.SnapToTile(this.animator, this.tile, false);
    }

    [SerializeField]
    private TSEffectsGroup moveEffectGroupPrefab;

    private Vector3 direction;

    private float distanceRemainingSquared;

    private Tile tile;

    private VisualTile visualTile;

    [SerializeField]
    private float movementSpeed = 2f;
}
