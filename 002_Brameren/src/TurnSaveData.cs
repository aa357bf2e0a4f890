/*
 * One history entry that pairs a turn's game snapshot with its board act list; the list is stored
 * as given, not copied.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TurnSaveData
{
    public GameSaveData gameSaveData;

    public List<NewSaveableBoardAct> boardActSaveDatas;

    public TurnSaveData(GameSaveData gameSaveData, List<NewSaveableBoardAct> boardActSaveDatas)
    {
        this.gameSaveData = gameSaveData;
        this.boardActSaveDatas = boardActSaveDatas;
    }
}
