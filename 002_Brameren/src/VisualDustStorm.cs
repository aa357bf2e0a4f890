/*
 * Moves a dust-storm visual across the board and places warning markers for a bound
 * DustStormSuddenDeath. Each spawn or turn step picks a target, SharedUpdate glides the object
 * toward it every frame, and the finalize or skip steps snap it onto the target and rebuild the
 * warnings. Target, direction, movement distance and spawn offset are shared fields set by the
 * helper methods, so their call order matters. SetInitialTargetPosition supplies the
 * direction-specific distance and offset, so it must run before SetTargetPosition uses the
 * distance or a spawn applies the offset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class VisualDustStorm : VisualSuddenDeath {
    /// <summary>
    /// Each direction pairs a per-turn travel distance with a spawn offset;
    /// SetInitialTargetPosition copies one pair into movementDistance and spawnOffset.
    /// </summary>
    [SerializeField] private float movementDistanceLeft;
    [SerializeField] private float spawnOffsetLeft;
    [SerializeField] private float movementDistanceRight;
    [SerializeField] private float spawnOffsetRight;
    [SerializeField] private float movementDistanceUpLeft;
    [SerializeField] private float spawnOffsetUpLeft;
    [SerializeField] private float movementDistanceUpRight;
    [SerializeField] private float spawnOffsetUpRight;
    [SerializeField] private float movementDistanceDownLeft;
    [SerializeField] private float spawnOffsetDownLeft;
    [SerializeField] private float movementDistanceDownRight;
    [SerializeField] private float spawnOffsetDownRight;
    /// <summary>
    /// Units per second along directionNormalized, applied by SharedUpdate.
    /// </summary>
    [SerializeField] private float movementSpeed;

    private float movementDistance;
    private float spawnOffset;

    protected DustStormSuddenDeath suddenDeath;

    private Vector3 targetPosition;
    private Vector3 directionNormalized;

    private List<GameObject> dustStormWarnings;

    private void Awake() {
       dustStormWarnings = new List<GameObject>();
    }

    protected override void BindSub(BaseSuddenDeath baseSuddenDeath) {
        // On a wrong type the error is logged and suddenDeath stays as it was, so later steps that
        // read it fail if it was never bound.
        if (!(baseSuddenDeath is DustStormSuddenDeath)) {
           Debug.LogError("Not the correct suddendeath");
           return;
        }

        suddenDeath = baseSuddenDeath as DustStormSuddenDeath;
    }

    protected override void PlaySpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent)
    {
        // SetLookatDirection must follow, since it replaces the centre-based direction with the
        // storm's tile direction before the offset is applied.
        SetInitialTargetPosition(); 
        SetLookatDirection();
        // Starts spawnOffset units behind the target along the storm direction, e.g. an offset of
        // 3 puts it 3 units back so SharedUpdate carries it forward onto the tiles.
        transform.position = targetPosition - directionNormalized * spawnOffset;
    }

    protected override void UpdateSpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) {
       SharedUpdate();
    }

    protected override void SkipSpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent)
    {
        // Same setup as PlaySpawn, but it lands straight on the target without the offset glide.
        SetInitialTargetPosition();
        SetLookatDirection();
        transform.position = targetPosition;
    }

    protected override void FinalizeSpawn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) {
        transform.position = targetPosition;
        CreateIndicatorsAtCurrentTiles();
    }

    protected override void PlayTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent)
    {
        // Only the direction toward the next tiles' centre and the movement distance survive from
        // this call; SetTargetPosition then replaces the target with a point movementDistance
        // ahead of the current position.
        SetInitialTargetPosition();
        SetTargetPosition();
        DestroyAllIndicators();
    }

    protected override void UpdateTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) {
       SharedUpdate();
    }

    protected override void FinalizeTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) {
        transform.position = targetPosition;
        CreateIndicatorsAtCurrentTiles();
    }

    protected override void SkipTurn(SuddenDeathEffectsEvent suddenDeathEffectsEvent) {
       // Reuses the direction and movement distance kept from the last SetInitialTargetPosition
       // call.
       SetTargetPosition();
       transform.position = targetPosition;
       // Old warnings are destroyed first because CreateIndicatorsAtCurrentTiles clears the list
       // without destroying them.
       DestroyAllIndicators();
       CreateIndicatorsAtCurrentTiles();
    }

    public override string ToString() {
        return base.ToString();
    }

    private void SharedUpdate() { ;
       Vector3 currentPosition = transform.position;

       // Squared distances to the target are compared before and after this frame's step.
       Vector3 distance = targetPosition - currentPosition;
       float distanceToTarget = distance.x * distance.x + distance.y * distance.y + distance.z * distance.z; //No need to do sqrt.

       currentPosition += directionNormalized * Time.deltaTime * movementSpeed;

       Vector3 distanceAfterMove = targetPosition - currentPosition;
       float totalDistance = distanceAfterMove.x * distanceAfterMove.x + distanceAfterMove.y * distanceAfterMove.y + distanceAfterMove.z * distanceAfterMove.z; 

       // A step that does not shrink the squared distance ends the move, e.g. 0.3 units left and a
       // 0.8 step leave 0.5, so 0.25 >= 0.09 and it snaps; zero speed snaps on the first frame.
       if (totalDistance >= distanceToTarget)
       {
        currentPosition = targetPosition;
        FinalizeAnimation();
       }

       transform.position = currentPosition;
    }

    private void SetInitialTargetPosition()
    {
        // The target is the average of the next storm tiles' visual positions, ghost tiles
        // included; with an empty list the division is by a count of zero.
        targetPosition = new Vector3();

        foreach (Tile storm in suddenDeath.nextStormLocations) {
            targetPosition += VisualTile.GetVisualTile(storm).transform.position;
        }

        targetPosition /= suddenDeath.nextStormLocations.Count;
        // Points from where the object stands toward that centre.
        directionNormalized = (targetPosition - transform.position).normalized;

        switch (suddenDeath.stormDirection)
        {
            case TileDirection.DownLeft:
                movementDistance = movementDistanceDownLeft;
                spawnOffset = spawnOffsetDownLeft;
                break;
            case TileDirection.DownRight:
                movementDistance = movementDistanceDownRight;
                spawnOffset = spawnOffsetDownRight;
                break;
            case TileDirection.Left:
                movementDistance = movementDistanceLeft;
                spawnOffset = spawnOffsetLeft;
                break;
            case TileDirection.Right:
                movementDistance = movementDistanceRight;
                spawnOffset = spawnOffsetRight;
                break;
            case TileDirection.UpLeft:
                movementDistance = movementDistanceUpLeft;
                spawnOffset = spawnOffsetUpLeft;
                break;
            case TileDirection.UpRight:
                movementDistance = movementDistanceUpRight;
                spawnOffset = spawnOffsetUpRight;
                break;
            // Any other direction keeps the previous distance and offset.
            default:
                break;
        }
    }

    private void SetTargetPosition()
    {
        // E.g. position (0,0,0), distance 2 and direction (1,0,0) give a target of (2,0,0).
        targetPosition = transform.position + movementDistance * directionNormalized;
    }

    private void SetLookatDirection()
    {
        Vector3 temp = VisualTile.GetTileDirection(suddenDeath.stormDirection);
        directionNormalized = temp.normalized;
        // Turns the object to face along the storm direction from its current position.
        transform.LookAt(transform.position + directionNormalized);
    }

    private void DestroyAllIndicators()
    {
        // Destroys the warning objects but leaves their entries in the list.
        foreach (GameObject g in dustStormWarnings)
        {
            Destroy(g);
        }
    }

    private void CreateIndicatorsAtCurrentTiles() {
        // Only references are dropped here, so earlier warnings stay in the scene unless
        // DestroyAllIndicators ran first.
        dustStormWarnings.Clear();

        Queue<List<int>> indexQueue = suddenDeath.allStormObjectIDs;
        // One warning is placed on the current tile of every object ID in every queued group, at
        // the tile's local origin.
        foreach (List<int> group in indexQueue) {
            foreach (int index in group) {
                BoardObject target = (BoardObject)index;
                VisualTile visualTile = VisualTile.GetVisualTile(target.currentPosition.GetValue());
                GameObject warningObject = Instantiate(ActionVisualReferencer.DustStormWarning, visualTile.transform);
                warningObject.transform.localPosition = new Vector3();
                dustStormWarnings.Add(warningObject);
            }
        }

        List<Tile> nextTiles = suddenDeath.nextStormLocations;
        foreach (Tile t in nextTiles) {
            // Ghost tiles get no warning.
            if (t.IsGhostTile()) {
                continue;
            }

            VisualTile visualTile = VisualTile.GetVisualTile(t);
            GameObject warningObject = Instantiate(ActionVisualReferencer.DustStormWarning, visualTile.transform);
            warningObject.transform.localPosition = new Vector3();
            dustStormWarnings.Add(warningObject);
        }
    }

    protected override void OnDestroy() {
        DestroyAllIndicators();
    }

    public override void SyncLoad() {
        // Restores the state after a load: faces the storm direction, rebuilds the warnings and
        // lands on the next tiles' centre with no glide.
        SetInitialTargetPosition();  
        SetLookatDirection();
        CreateIndicatorsAtCurrentTiles();
        transform.position = targetPosition;
    }
}
