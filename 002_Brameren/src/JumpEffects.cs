using UnityEngine;

/// <summary>
/// Moves the animator toward the shared position offset along a half-circle height curve and then
/// snaps it onto the target tile.
/// </summary>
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
        // Setting CurrentVisualTile is expected to update SharedPositionOffset through
        // OnSharedPositionOffsetChanged, which sets direction and startingDistance.
        this.animator.CurrentVisualTile = this.visualTile;
        this.animator.transform.LookAt(this.animator.transform.position + this.direction);
    }

    protected override void OnSharedPositionOffsetChanged(Vector2 sharedPositionOffset)
    {
        Vector3 vector = this.animator.transform.position;
        // SharedPositionOffset is a Vector2 in XZ: its y is the world z.
        vector.x = sharedPositionOffset.x - vector.x;
        vector.z = sharedPositionOffset.y - vector.z;
        vector.y = 0f;
        this.direction = vector.normalized;
        float num = vector.x * vector.x + vector.z * vector.z;
        this.startingDistance = Mathf.Sqrt(num);
        this.animator.transform.LookAt(this.animator.transform.position + this.direction);
    }

    protected override void UpdateAnimationSub()
    {
        Vector3 a = this.direction * this.jumpSpeed * Time.deltaTime;
        Vector3 position = this.animator.transform.position;
        position += a;
        Vector3 vector = this.animator.transform.position;
        vector.x = this.animator.SharedPositionOffset.x - vector.x;
        vector.z = this.animator.SharedPositionOffset.y - vector.z;
        float num = vector.x * vector.x + vector.z * vector.z;
        float num2 = a.x * a.x + a.z * a.z;
        float num3 = Mathf.Sqrt(num);
        // num4 maps progress 0 to 1 onto -1 to 1, so sqrt(1 - num4²) traces a semicircle that is 0
        // at both ends and jumpHeight at the midpoint.
        float num4 = 2f * ((this.startingDistance - num3) / this.startingDistance - 0.5f);
        float num5 = Mathf.Sqrt(1f - num4 * num4) * this.jumpHeight;
        position.y = this.startingHeight + num5;
        // Stops when the remaining squared distance is no larger than one frame's step, so the
        // jump never overshoots the target.
        if (num > num2)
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
        Vector3 position2 = this.animator.CurrentVisualTile.transform.position;
        position.y = 0f;
        position2.y = 0f;
        // Turns only when a horizontal offset remains after the snap; LookAt at its own position
        // would give no usable direction.
        if (position != position2)
        {
            position2.y = this.animator.transform.position.y;
            this.animator.transform.LookAt(position2);
        }
    }

    protected override void SkipAnimationSub()
    {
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
