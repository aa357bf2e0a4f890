/*
 * Groups board acts by priority for the board to run. Acts from one board object at one priority
 * are chained through followupAct, and only the first act of the chain is listed under that
 * priority. Acts flagged simultaneous are listed directly and never chained. GetBoardActs hands
 * out a priority's list; RemoveBoardActs and ResetActs drop entries.
 */
using static LinqExtensions.LinqExtensions;
using System.Collections.Generic;

public class PriorityActManager
{
    Dictionary<BoardObjectPriority, BoardObjectActs> boardActs;
    Dictionary<Priority, List<NewBoardAct>> simultaniousActs;

    public PriorityActManager()
    {
        boardActs = new Dictionary<BoardObjectPriority, BoardObjectActs>();
        simultaniousActs = new Dictionary<Priority, List<NewBoardAct>>();
    }

    /// <summary>
    /// Example: object 5 adds acts A, B and C at priority P without the flag. The list for P then
    /// holds only A, with A followed by B and B followed by C. A flagged act D is added to the list
    /// as well.
    /// </summary>
    public void AddBoardAct(PriorityBoardAct boardAct, bool simulatious)
    {
        if (simulatious)
        {
            if (!simultaniousActs.TryGetValue(boardAct.priority, out List<NewBoardAct> currentSimultaniousActs))
            {
                currentSimultaniousActs = new List<NewBoardAct>();
                simultaniousActs.Add(boardAct.priority, currentSimultaniousActs);
            }

            currentSimultaniousActs.Add(boardAct);
            return;
        }

        var key = new BoardObjectPriority { boardObjectID = boardAct.boardObjectID, priority = boardAct.priority };

        if (!boardActs.TryGetValue(key, out BoardObjectActs actsContainer))
        {
            actsContainer = new BoardObjectActs { firstAct = boardAct, lastAct = boardAct };
            boardActs.Add(key, actsContainer);

            if (!simultaniousActs.TryGetValue(boardAct.priority, out List<NewBoardAct> currentSimultaniousActs))
            {
                currentSimultaniousActs = new List<NewBoardAct>();
                simultaniousActs.Add(boardAct.priority, currentSimultaniousActs);
            }

            currentSimultaniousActs.Add(boardAct);
        }
        else
        {
            actsContainer.lastAct.followupAct = boardAct;
            actsContainer.lastAct = boardAct;
        }
    }

    public void RemoveBoardActs(Priority priority, int boardObjectID)
    {
        if (simultaniousActs.TryGetValue(priority, out List<NewBoardAct> currentSimultaniousActs))
        {
            // Iterates backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (int i = currentSimultaniousActs.Count - 1; i >= 0; i--)
            {
                if (currentSimultaniousActs[i].boardObjectID == boardObjectID)
                {
                    currentSimultaniousActs.RemoveAt(i);
                }
            }
        }

        var key = new BoardObjectPriority { boardObjectID = boardObjectID, priority = priority };
        boardActs.Remove(key);
    }

    public void ResetActs()
    {
        boardActs.Clear();
        simultaniousActs.Clear();
    }

    public List<NewBoardAct> GetBoardActs(Priority priority)
    {
        // A missing priority yields a fresh empty list that is not stored; an existing priority
        // returns the live stored list.
        if (!simultaniousActs.TryGetValue(priority, out List<NewBoardAct> boardActs))
        {
            boardActs = new List<NewBoardAct>();
        }
        return boardActs;
    }

    /// <summary>
    /// Dictionary key; as a struct, it compares equal when both the object ID and the priority
    /// match.
    /// </summary>
    struct BoardObjectPriority
    {
        public int boardObjectID;
        public Priority priority;
    }

    class BoardObjectActs
    {
        public NewBoardAct firstAct;
        public NewBoardAct lastAct;
    }
}
