/*
 * Flings the animated object in an arc onto a target tile. Playing sets the object's visual tile,
 * finds the flat direction and distance, and derives a constant speed so the trip takes
 * animationDuration. Each looping update moves the object, lifts it on a half-ellipse that peaks
 * at flingHeight, and spins it about Y. The fling ends when the horizontal distance stops
 * shrinking. Finalizing and skipping both snap the object onto the tile.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class FlingEffects : BaseEffects
{
    private Vector3 direction;
    private float distanceRemainingSquared;
    private float startingDistance;
    [SerializeField]
    private float animationDuration = 2f;
    [SerializeField]
    private float flingHeight = 2f;
    [SerializeField]
    private float rotationDegreesPerSecond = 360;

    private float movementSpeed;
    private float startingHeight;

    private Tile tile;
    private VisualTile visualTile;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 1;
        this.SettingsType = typeof(FlingEffectsSettings);
        this.animationLooping = true;
        this.skippable = false;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        this.tile = animationData.data[0] as Tile;
        if(this.tile == null)
        {
            return false;
        }

        this.visualTile = VisualTile.GetVisualTile(this.tile);
        return true;
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        FlingEffectsSettings castSettings = uncastSettings as FlingEffectsSettings;
        
        this.animationDuration = castSettings.animationDuration;
        this.flingHeight = castSettings.flingHeight;
        this.rotationDegreesPerSecond = castSettings.rotationDegreesPerSecond;
    }

    protected override void PlayAnimationSub()
    {
        this.animator.CurrentVisualTile = visualTile;

        Vector3 dir = visualTile.transform.position - animator.transform.position;
        // With y zeroed, the movement and the distance checks stay on the ground plane; the height
        // is set separately in each update.
        dir.y = 0f;
        direction = dir.normalized;

        distanceRemainingSquared = dir.x * dir.x + dir.z * dir.z;
        startingHeight = animator.transform.position.y;
        startingDistance = Mathf.Sqrt(distanceRemainingSquared);
        animator.transform.LookAt(animator.transform.position + direction);
        // Example: a distance of 4 over an animationDuration of 2 gives a speed of 2 units per
        // second.
        movementSpeed = startingDistance / animationDuration;
    }

    protected override void UpdateAnimationSub()
    {
        Vector3 move = direction * movementSpeed * Time.deltaTime;
        Vector3 newPos = animator.transform.position;
        newPos += move;

        // Start with a parabola formula
        Vector3 dirFromTile = newPos - visualTile.transform.position;
        float newDistance2 = dirFromTile.x * dirFromTile.x + dirFromTile.z * dirFromTile.z;
        float newDistance = Mathf.Sqrt(newDistance2);
        // x maps progress to -1 at the start, 0 at halfway and 1 at the tile. Example: a start of
        // 4 with 1 left gives (0.75 - 0.5) * 2 = 0.5.
        float x = ((startingDistance - newDistance) / startingDistance - 0.5f) * 2;
        // sqrt(1 - x²) traces a half-ellipse: the full flingHeight at halfway and zero at both
        // ends. At x = 0.5 the lift is about 0.87 of flingHeight.
        float heightOff = Mathf.Sqrt(1 - x * x) * flingHeight;
        newPos.y = startingHeight + heightOff;

        // Rotation
        animator.transform.Rotate(new Vector3(0, rotationDegreesPerSecond * Time.deltaTime, 0f));
        animator.transform.position = newPos;

        // check to see if we can stop this
        if(newDistance2 < this.distanceRemainingSquared)
        {
            this.distanceRemainingSquared = newDistance2;
        }
        else
        {
            // A step that gets no closer, on arrival or overshoot, ends the fling, and the snap in
            // finalize sets the exact end position.
            FinalizeAnimation();
        }
    }

    protected override void FinalizeAnimationSub()
    {
        VisualTile.SnapToTile(animator, tile, false);
    }

    protected override void SkipAnimationSub()
    {
        VisualTile.SnapToTile(animator, tile, false);
    }
}
