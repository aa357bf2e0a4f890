/*
 * Animates a thrown object: the animator swings toward a target tile, and when one of its effect
 * players raises an "End" event the object is spawned at a named child transform and flown along a
 * parabolic arc to that tile. TryParseAnimationData resolves the launch transform, object, tile
 * and ammo change, and ParseSettingsSub copies the tuning values. PrepareAnimationSub subscribes
 * OnPlayThrowEffect, which starts the flight that UpdateAnimationSub advances each frame until the
 * object reaches or passes the tile. FinalizeAnimationSub removes the tile markers and
 * unsubscribes, while SkipAnimationSub only spawns the object on its tile.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;
using FENRIREX;
using UnityEngine;

public class GearThrowEffects : BaseEffects
{
    protected override void Awake()
    {
        base.Awake();
        // TryParseAnimationData reads data[0] to data[2]: an int converted to a BoardObject, the
        // target Tile and an int ammo change.
        this.paramsRequired = 3;
        this.skippable = false;
        this.SettingsType = typeof(GearThrowEffectsSettings);
        // Holds the markers created in PlayAnimationSub so FinalizeAnimationSub can destroy them.
        this.coloredTileInstances = new List<ColoredTileMarker>();
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // Searches the animator and its active children for a transform named thrownParentName;
        // the flight starts from that transform, so no match rejects the event.
        this.thrownParent = this.animator.GetComponentsInChildren<Transform>().FindSafe((Transform i) => i.name == this.thrownParentName);
        if (this.thrownParent == null)
        {
            return false;
        }
        // data[0] is unboxed as an int and turned into a BoardObject through that type's explicit
        // conversion; a null result rejects the event.
        this.spawnedObject = (BoardObject)((int)animationData.data[0]);
        if (this.spawnedObject == null)
        {
            return false;
        }
        this.spawnedTile = (animationData.data[1] as Tile);
        if (this.spawnedTile == null)
        {
            return false;
        }
        this.ammoDifference = (int)animationData.data[2];
        this.visualTile = VisualTile.GetVisualTile(this.spawnedTile);
        // Reset so UpdateAnimationSub stays idle until this throw's own End event fires.
        this.throwTriggered = false;
        return true;
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        GearThrowEffectsSettings gearThrowEffectsSettings = uncastSettings as GearThrowEffectsSettings;
        this.projectileSpeed = gearThrowEffectsSettings.projectileSpeed;
        this.slope = gearThrowEffectsSettings.slope;
        this.thrownParentName = gearThrowEffectsSettings.thrownParentName;
        this.lookAtDirection = gearThrowEffectsSettings.lookAtDirection;
        this.snapToTileOnEnd = gearThrowEffectsSettings.snapToTileOnEnd;
        this.distanceToIgnore = gearThrowEffectsSettings.distanceToIgnore;
        this.rotationPerSecond = gearThrowEffectsSettings.rotationPerSecond;
    }

    protected override void PrepareAnimationSub()
    {
        if (this.animator.effectPlayers != null)
        {
            foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in this.animator.effectPlayers)
            {
                // The flight starts only when an effect player raises End; until then
                // UpdateAnimationSub returns at once.
                visualObjectEffectPlayer.SubscribeToEffectEvent("End", new Action(this.OnPlayThrowEffect));
            }
        }
    }

    protected override void PlayAnimationSub()
    {
        PlayerObject playerObject = this.animator.GetBoardObject() as PlayerObject;
        // A tile marker is shown only for player throwers and only when a marker prefab is
        // assigned.
        if (playerObject != null && this.coloredTileMarkerPrefab != null)
        {
            VisualTile visualTile = VisualTile.GetVisualTile(this.spawnedTile);
            ColoredTileMarker coloredTileMarker = UnityEngine.Object.Instantiate<ColoredTileMarker>(this.coloredTileMarkerPrefab, visualTile.transform);
            coloredTileMarker.transform.localPosition = default(Vector3);
            coloredTileMarker.ColorToPlayer(playerObject);
            this.coloredTileInstances.Add(coloredTileMarker);
        }
        this.PlayAnimatorAnimations(AnimationEventType.ArmSwing);
        Vector3 lookDirection = this.visualTile.transform.position - this.animator.transform.position;
        // Flattening the direction turns the thrower only around the vertical axis.
        lookDirection.y = 0f;
        lookDirection.Normalize();
        this.animator.transform.LookAt(this.animator.transform.position + lookDirection);
    }

    private void OnPlayThrowEffect()
    {
        this.throwTriggered = true;
        this.distanceFactor = 0f;
        // The object is spawned for the target tile through BoardManager, then its visual is moved
        // to the launch transform to begin the flight.
        this.thrownObject = SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(this.spawnedObject, this.spawnedTile, false);
        this.thrownObject.transform.position = this.thrownParent.transform.position;
        this.startingPosition = this.thrownObject.transform.position;
        Vector3 toTile = this.visualTile.transform.position - this.thrownObject.transform.position;
        this.direction = toTile;
        this.direction.y = 0f;
        this.direction.Normalize();
        // Horizontal distance only. Example: a tile 4 units away and 1 unit lower gives
        // startingDistance 4 and s = -1 / 4 = -0.25, the straight-line gradient.
        this.startingDistance = Mathf.Sqrt(toTile.x * toTile.x + toTile.z * toTile.z);
        this.s = toTile.y / this.startingDistance;
        // slopeFactor makes the arc leave the launch point with gradient slope, since the height's
        // gradient at distance 0 is slopeFactor + s; with slope 1 and s -0.25 it is 1.25.
        this.slopeFactor = this.slope - this.s;
        PlayerObject playerObject = this.animator.GetBoardObject() as PlayerObject;
        if (playerObject != null)
        {
            // The ammo display changes at release, not when the arm swing starts.
            playerObject.TriggerUIEvent(UIEventType.AdjustAmmo, new object[]
            {
                this.ammoDifference
            });
        }
        // One step runs at once so the object moves on the frame it is released.
        this.UpdateAnimationSub();
    }

    protected override void UpdateAnimationSub()
    {
        if (!this.throwTriggered)
        {
            return;
        }
        // distanceFactor is the fraction of horizontal distance covered; adding projectileSpeed /
        // startingDistance per second makes horizontal speed equal projectileSpeed, so a 4 unit
        // throw at speed 8 takes about 0.5 seconds.
        this.distanceFactor += this.projectileSpeed / this.startingDistance * Time.deltaTime;
        float travelledDistance = this.startingDistance * this.distanceFactor;
        Vector3 previousPosition = this.thrownObject.transform.position;
        Vector3 offsetFromTile = this.thrownObject.transform.position - this.visualTile.transform.position;
        // 3D distance to the tile before this step, compared below to detect that the object
        // stopped approaching.
        float previousDistanceToTile = Mathf.Sqrt(offsetFromTile.x * offsetFromTile.x + offsetFromTile.y * offsetFromTile.y + offsetFromTile.z * offsetFromTile.z);
        // Parabola in travelled distance d: at d = 0 it gives the launch height, and at d =
        // startingDistance the arc term is zero, leaving the tile height. With startingDistance 4,
        // s -0.25 and slopeFactor 1.25, d = 2 gives (2 - 1) * 1.25 - 0.5 = 0.75 above launch.
        float height = (travelledDistance - Mathf.Pow(travelledDistance, 2f) / this.startingDistance) * this.slopeFactor + travelledDistance * this.s + this.startingPosition.y;
        Vector3 newPosition = this.startingPosition + this.direction * (this.startingDistance * this.distanceFactor);
        newPosition.y = height;
        this.thrownObject.transform.position = newPosition;
        if (this.lookAtDirection)
        {
            // Aiming one frame's movement ahead points the object along its current path, pitch
            // included.
            Vector3 lookTarget = newPosition + (newPosition - previousPosition);
            this.thrownObject.transform.LookAt(lookTarget);
        }
        else
        {
            // Without path facing, the object spins by rotationPerSecond degrees per second around
            // its local axes.
            this.thrownObject.transform.Rotate(this.rotationPerSecond * Time.deltaTime);
        }
        offsetFromTile = this.thrownObject.transform.position - this.visualTile.transform.position;
        float distanceToTile = Mathf.Sqrt(offsetFromTile.x * offsetFromTile.x + offsetFromTile.y * offsetFromTile.y + offsetFromTile.z * offsetFromTile.z);
        // Ends within distanceToIgnore of the tile, or when the distance stops shrinking, which
        // catches a frame step that carried the object past the tile.
        if (distanceToTile <= this.distanceToIgnore || distanceToTile >= previousDistanceToTile)
        {
            if (this.snapToTileOnEnd)
            {
                Vector3 landingLookTarget = newPosition + (newPosition - previousPosition);
                // The landing facing keeps the last travel direction but drops its vertical part
                // so the object sits level.
                landingLookTarget.y = newPosition.y;
                this.thrownObject.transform.LookAt(landingLookTarget);
                VisualTile.SnapToTile(this.thrownObject, this.spawnedTile, false);
            }
            this.FinalizeAnimation();
        }
    }

    protected override void FinalizeAnimationSub()
    {
        foreach (ColoredTileMarker coloredTileMarker in this.coloredTileInstances)
        {
            UnityEngine.Object.Destroy(coloredTileMarker.gameObject);
        }
        // Clearing lets the next play start with an empty list.
        this.coloredTileInstances.Clear();
        if (this.animator.effectPlayers != null)
        {
            foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in this.animator.effectPlayers)
            {
                // Removes the handler added in PrepareAnimationSub so later End events are not
                // routed to this throw.
                visualObjectEffectPlayer.UnsubscribeToEffectEvent("End", new Action(this.OnPlayThrowEffect));
            }
        }
    }

    protected override void SkipAnimationSub()
    {
        // Skipping places the object without a flight, and the ammo display is not adjusted.
        SingleSceneSingleton<BoardManager>.Instance.OnObjectSpawned(this.spawnedObject, this.spawnedTile, false);
    }

    [SerializeField]
    private float projectileSpeed;

    /// <summary>
    /// Gradient of the path at launch, in rise per unit of horizontal travel.
    /// </summary>
    [SerializeField]
    private float slope;

    [SerializeField]
    private string thrownParentName;

    [SerializeField]
    private bool lookAtDirection;

    /// <summary>
    /// 3D distance to the tile at which the flight counts as landed.
    /// </summary>
    [SerializeField]
    private float distanceToIgnore;

    [SerializeField]
    private bool snapToTileOnEnd;

    [SerializeField]
    private Vector3 rotationPerSecond;

    [SerializeField]
    private ColoredTileMarker coloredTileMarkerPrefab;

    private List<ColoredTileMarker> coloredTileInstances;

    private Vector3 direction;

    private BoardObject spawnedObject;

    private Tile spawnedTile;

    private VisualTile visualTile;

    private float startingHeight;

    private int ammoDifference;

    /// <summary>
    /// Straight-line gradient from the launch point to the tile, set at release.
    /// </summary>
    private float s;

    private float slopeFactor;

    private Vector3 startingPosition;

    private Transform thrownParent;

    private float distanceFactor;

    private float startingDistance;

    private BaseVisualBoardObject thrownObject;

    private bool throwTriggered;
}
