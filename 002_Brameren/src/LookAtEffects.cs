/*
 * Turns the animator to face a target tile around the vertical axis only, finishing on the frame
 * it starts.
 */
using UnityEngine;

public class LookAtEffects : BaseEffects
{
    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 1;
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

    protected override void PlayAnimationSub()
    {
        // Finishing at once leaves the turn to FinalizeAnimationSub, so playing and skipping end
        // in the same facing.
        this.FinalizeAnimation();
    }

    protected override void FinalizeAnimationSub()
    {
        Vector3 position = this.visualTile.transform.position;
        // Using the animator's own height for the target keeps the turn level.
        position.y = this.animator.transform.position.y;
        this.animator.transform.LookAt(position);
    }

    protected override void SkipAnimationSub()
    {
        Vector3 position = this.visualTile.transform.position;
        position.y = this.animator.transform.position.y;
        this.animator.transform.LookAt(position);
    }

    private Tile tile;

    private VisualTile visualTile;
}
