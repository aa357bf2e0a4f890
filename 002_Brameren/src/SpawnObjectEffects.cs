/*
 * Board act effect that creates the identified board object on spawnPosition when performed. Any
 * owner IDs passed are copied into ownerObjects, which is an empty list when none are given.
 */
using System.Collections.Generic;

//made for empty turrets and traps
public class SpawnObjectEffects : NewBoardActEffects
{
    public BoardObjectIdentifier boardObjectIdentifier;
    public Tile spawnPosition;
    public List<int> ownerObjects;

    public SpawnObjectEffects(NewBoardAct boardAct, BoardObjectIdentifier boardObjectIdentifier, Tile spawnPosition, params int[] owners) : base(boardAct)
    {
        this.boardObjectIdentifier = boardObjectIdentifier;
        this.spawnPosition = spawnPosition;
        this.ownerObjects = new List<int>(owners);
    }

    public override void Perform()
    {
       this.boardObjectIdentifier.CreateBoardObject(spawnPosition);
    }
}
