/*
 * Narrows the view base to a board object of type T: SetBoardObjectSub stores the object cast to
 * T, and matching checks the type before comparing spawn types.
 */
using UnityEngine;

public abstract class VisualBoardObject<T> : BaseVisualBoardObject where T : BoardObject
{
    [HideInInspector]
    public T boardObject;

    protected VisualBoardObject()
    {
    }

    public override bool Matches(BoardObject boardObject)
    {
        if (!(boardObject is T))
        {
            return false;
        }
        return Matches(boardObject as T);
    }

    public virtual bool Matches(T other)
    {
        if (boardObjectType != other.mapSpawnObjectType)
        {
            return false;
        }
        return true;
    }

    public override BoardObject GetBoardObject()
    {
        return boardObject;
    }

    public override void SetBoardObjectSub(BoardObject boardObject)
    {
        // A board object of another type leaves this field null, because the as cast yields null.
        this.boardObject = boardObject as T;
    }
}
