/*
 * Empty serializable base type from which score board save data classes derive.
 */
using System;

[Serializable]
public abstract class BaseScoreBoardSaveData
{
    protected BaseScoreBoardSaveData()
    {
    }
}
