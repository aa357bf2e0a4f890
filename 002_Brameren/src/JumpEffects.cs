/*
 * Moves the animator to a target position in a semicircular hop, then snaps it onto the given
 * tile. The horizontal target is the animator's SharedPositionOffset, whose x and y map to world x
 * and z. OnSharedPositionOffsetChanged derives the direction and total distance, and
 * PlayAnimationSub records the starting height and assigns the tile. UpdateAnimationSub steps
 * along direction each frame, with height set by how far along the hop the animator is. The
 * looping animation runs until UpdateAnimationSub calls FinalizeAnimation, whose override snaps to
 * the tile and faces it.
 */
using UnityEngine;

public class JumpEffects : BaseEffects
{
    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 1;
        this.SettingsType = typeof(JumpEffectsSettings);
        this.animationLooping = true;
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
        JumpEffectsSettings jumpEffectsSettings = uncastSettings as JumpEffectsSettings;
        this.jumpSpeed = jumpEffectsSettings.jumpSpeed;
        this.jumpHeight = jumpEffectsSettings.jumpHeight;
    }

    protected override void PlayAnimationSub()
    {
        this.startingHeight = this.animator.transform.position.y;
        this.animator.CurrentVisualTile = this.visualTile;
        // direction is the value last set by OnSharedPositionOffsetChanged.
        this.animator.transform.LookAt(this.animator.transform.position + this.direction);
    }

    protected override void OnSharedPositionOffsetChanged(Vector2 sharedPositionOffset)
    {
        Vector3 toTarget = this.animator.transform.position;
        toTarget.x = sharedPositionOffset.x - toTarget.x;
        toTarget.z = sharedPositionOffset.y - toTarget.z;
        toTarget.y = 0f;
        this.direction = toTarget.normalized;
        float squaredDistance = toTarget.x * toTarget.x + toTarget.z * toTarget.z;
        // startingDistance is fixed here and is the denominator of hop progress in
        // UpdateAnimationSub.
        this.startingDistance = Mathf.Sqrt(squaredDistance);
        this.animator.transform.LookAt(this.animator.transform.position + this.direction);
    }

    protected override void UpdateAnimationSub()
    {
        Vector3 step = this.direction * this.jumpSpeed * Time.deltaTime;
        Vector3 position = this.animator.transform.position;
        position += step;
        // Remaining distance is measured from the position before this frame's step.
        Vector3 toTarget = this.animator.transform.position;
        toTarget.x = this.animator.SharedPositionOffset.x - toTarget.x;
        toTarget.z = this.animator.SharedPositionOffset.y - toTarget.z;
        float remainingSquaredDistance = toTarget.x * toTarget.x + toTarget.z * toTarget.z;
        float stepSquaredLength = step.x * step.x + step.z * step.z;
        float remainingDistance = Mathf.Sqrt(remainingSquaredDistance);
        // centeredProgress maps progress 0 to 1 onto -1 to 1, so sqrt(1 - centeredProgress²) traces a semicircle that is 0
        // at both ends and jumpHeight at the midpoint.
        float centeredProgress = 2f * ((this.startingDistance - remainingDistance) / this.startingDistance - 0.5f);
        // Example: startingDistance 2 with 0.5 remaining gives progress 0.75, centeredProgress 0.5
        // and height sqrt(0.75) * 2, about 1.73 for a jumpHeight of 2.
        float heightOffset = Mathf.Sqrt(1f - centeredProgress * centeredProgress) * this.jumpHeight;
        position.y = this.startingHeight + heightOffset;
        // The final step is not applied: once at most one step remains, the hop ends and
        // FinalizeAnimationSub snaps the animator to the tile instead.
        if (remainingSquaredDistance > stepSquaredLength)
        {
            this.animator.transform.position = position;
        }
        else
        {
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
        // Turning only when the horizontal positions differ avoids a LookAt toward the animator's
        // own position, which has no direction.
        if (position != tilePosition)
        {
            tilePosition.y = this.animator.transform.position.y;
            this.animator.transform.LookAt(tilePosition);
        }
    }

    protected override void SkipAnimationSub()
    {
        // Skipping snaps to the tile without assigning CurrentVisualTile or turning.
        VisualTile.SnapToTile(this.animator, this.tile, false);
    }

    private Vector3 direction;

    private float startingDistance;

    private float startingHeight;

    private Tile tile;

    private VisualTile visualTile;

    [SerializeField]
    private float jumpSpeed = 2f;

    [SerializeField]
    private float jumpHeight = 2f;
}
