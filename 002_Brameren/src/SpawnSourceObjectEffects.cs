/*
 * Board act effect that creates the identified object at originPosition, then sets its position to
 * spawnPosition with QuickSetValue. The object is therefore created on the source tile but ends on
 * the target. Owner IDs are copied into ownerObjects as in SpawnObjectEffects.
 */
using System.Collections.Generic;

//made for empty turrets and traps
public class SpawnSourceObjectEffects : NewBoardActEffects
{
    public BoardObjectIdentifier boardObjectIdentifier;
    public Tile spawnPosition;
    public Tile originPosition;
    public List<int> ownerObjects;

    public SpawnSourceObjectEffects(NewBoardAct boardAct, BoardObjectIdentifier boardObjectIdentifier, Tile spawnPosition, Tile originPosition, params int[] owners) : base(boardAct)
    {
        this.boardObjectIdentifier = boardObjectIdentifier;
        this.spawnPosition = spawnPosition;
        this.originPosition = originPosition;
        this.ownerObjects = new List<int>(owners);
    }

    public override void Perform()
    {
        var boardObject = this.boardObjectIdentifier.CreateBoardObject(originPosition);
        boardObject.currentPosition.QuickSetValue(spawnPosition);
    }
}
