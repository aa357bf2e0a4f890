/*
 * Slides the animator in a straight line to a target position while its Hit animation plays, then
 * snaps it onto the given tile. OnSharedPositionOffsetChanged sets the direction and squared
 * distance toward the SharedPositionOffset target. UpdateAnimationSub moves at movementSpeed and
 * ends the slide once the squared distance stops shrinking. FinalizeAnimationSub snaps to the tile
 * and turns toward it if the animator is still off its horizontal position.
 */
using UnityEngine;

public class KnockbackEffects : BaseEffects
{
    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 1;
        this.SettingsType = typeof(KnockbackEffectsSettings);
        this.skippable = false;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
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
        KnockbackEffectsSettings knockbackEffectsSettings = uncastSettings as KnockbackEffectsSettings;
        this.movementSpeed = knockbackEffectsSettings.movementSpeed;
    }

    protected override void PlayAnimationSub()
    {
        // The tile is assigned when the slide begins, before the animator has moved.
        this.animator.CurrentVisualTile = this.visualTile;
        this.PlayAnimatorAnimations(AnimationEventType.Hit);
    }

    protected override void OnSharedPositionOffsetChanged(Vector2 sharedPositionOffset)
    {
        Vector3 toTarget = this.animator.transform.position;
        toTarget.x = sharedPositionOffset.x - toTarget.x;
        toTarget.z = sharedPositionOffset.y - toTarget.z;
        toTarget.y = 0f;
        this.direction = toTarget.normalized;
        // Kept squared because it is only compared, never shown as a length.
        this.distanceRemainingSquared = toTarget.x * toTarget.x + toTarget.z * toTarget.z;
    }

    protected override void UpdateAnimationSub()
    {
        Vector3 step = this.direction * this.movementSpeed * Time.deltaTime;
        this.animator.transform.position += step;
        Vector3 toTarget = this.animator.transform.position;
        toTarget.x = this.animator.SharedPositionOffset.x - toTarget.x;
        toTarget.z = this.animator.SharedPositionOffset.y - toTarget.z;
        float squaredDistance = toTarget.x * toTarget.x + toTarget.z * toTarget.z;
        // Still approaching, so the smaller value is kept for the next frame. Example: 0.1 away
        // with a 0.3 step ends 0.2 past the target, and 0.04 is not below 0.01, so the else branch
        // runs.
        if (squaredDistance < this.distanceRemainingSquared)
        {
            this.distanceRemainingSquared = squaredDistance;
        }
        else
        {
            // Clamps x and z onto the target, undoing any overshoot, and keeps the current height.
            Vector3 position = this.animator.transform.position;
            position.x = this.animator.SharedPositionOffset.x;
            position.z = this.animator.SharedPositionOffset.y;
            this.animator.transform.position = position;
            this.FinalizeAnimation();
        }
    }

    protected override void FinalizeAnimationSub()
    {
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
        // Unlike JumpEffects, skipping assigns CurrentVisualTile before snapping.
        this.animator.CurrentVisualTile = this.visualTile;
        VisualTile.SnapToTile(this.animator, this.tile, false);
    }

    private Vector3 direction;

    private float distanceRemainingSquared;

    private Tile tile;

    private VisualTile visualTile;

    [SerializeField]
    private float movementSpeed = 6f;
}
