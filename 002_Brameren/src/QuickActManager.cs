/*
 * Collects QuickBoardAct instances so that each board object's acts run as one ordered chain,
 * while different objects and acts flagged simultaneous sit side by side. AddBoardAct puts the
 * first act for each object ID into a flat list and links later acts for that ID through
 * followupAct. GetBoardActs hands out a copy of that list, and ResetActs empties both structures.
 */
using System.Collections.Generic;
public class QuickActManager {
    public QuickActManager() {
        this.boardActs = new Dictionary<int, QuickActManager.BoardObjectActs>();
        this.simultaniousActs = new List<NewBoardAct>();
    }
    public void AddBoardAct(QuickBoardAct boardAct, bool simultanious) {
        if (simultanious) {
            this.simultaniousActs.Add(boardAct);
            return;
        }
        int boardObjectID = boardAct.boardObjectID;
        QuickActManager.BoardObjectActs boardObjectActs;
        // Example: acts A and B for object 5, then C for object 7, give the list [A, C] with
        // A.followupAct = B. B is reached only through A.
        if (!this.boardActs.TryGetValue(boardObjectID, out boardObjectActs)) {
            boardObjectActs = new QuickActManager.BoardObjectActs {
                firstAct = boardAct,
                lastAct = boardAct
            };
            this.boardActs.Add(boardObjectID, boardObjectActs);
            this.simultaniousActs.Add(boardAct);
            return;
        }
        // Appending through lastAct keeps insertion order without walking the chain, and the next
        // act for this ID attaches after this one.
        boardObjectActs.lastAct.followupAct = boardAct;
        boardObjectActs.lastAct = boardAct;
    }
    public void ResetActs() {
        this.boardActs.Clear();
        this.simultaniousActs = new List<NewBoardAct>();
    }
    public List<NewBoardAct> GetBoardActs() {
        // A copy is returned, so callers that add or remove entries cannot alter the manager's
        // list.
        List<NewBoardAct> result = new List<NewBoardAct>(this.simultaniousActs);
        return result;
    }
    private Dictionary<int, QuickActManager.BoardObjectActs> boardActs;
    private List<NewBoardAct> simultaniousActs;
    private class BoardObjectActs {
        public NewBoardAct firstAct;
        public NewBoardAct lastAct;
    }
}
