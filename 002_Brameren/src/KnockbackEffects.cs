using UnityEngine;

/// <summary>
/// Slides the animator straight to the shared position offset while playing Hit, then snaps it onto
/// the tile.
/// </summary>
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
        this.animator.CurrentVisualTile = this.visualTile;
        this.PlayAnimatorAnimations(AnimationEventType.Hit);
    }

    /// <summary>
    /// Sets the direction and the starting squared distance; UpdateAnimationSub depends on both
    /// being set before the first frame.
    /// </summary>
    protected override void OnSharedPositionOffsetChanged(Vector2 sharedPositionOffset)
    {
        Vector3 vector = this.animator.transform.position;
        vector.x = sharedPositionOffset.x - vector.x;
        vector.z = sharedPositionOffset.y - vector.z;
        vector.y = 0f;
        this.direction = vector.normalized;
        this.distanceRemainingSquared = vector.x * vector.x + vector.z * vector.z;
    }

    protected override void UpdateAnimationSub()
    {
        Vector3 a = this.direction * this.movementSpeed * Time.deltaTime;
        this.animator.transform.position += a;
        Vector3 vector = this.animator.transform.position;
        vector.x = this.animator.SharedPositionOffset.x - vector.x;
        vector.z = this.animator.SharedPositionOffset.y - vector.z;
        float num = vector.x * vector.x + vector.z * vector.z;
        // The slide keeps going only while the distance shrinks; the first frame that does not get
        // closer counts as arrival and clamps x and z to the target.
        if (num < this.distanceRemainingSquared)
        {
            this.distanceRemainingSquared = num;
        }
        else
        {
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
        Vector3 position2 = this.animator.CurrentVisualTile.transform.position;
        position.y = 0f;
        position2.y = 0f;
        if (position != position2)
        {
            position2.y = this.animator.transform.position.y;
            this.animator.transform.LookAt(position2);
        }
    }

    protected override void SkipAnimationSub()
    {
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
