using System;
using UnityEngine;




//Abstract class and sub classes
/// <summary>
/// Save data for a sudden death-instance.
/// </summary>
[Serializable]//Sudden death needs to be serializable to read into memory
public abstract class SuddenDeathSaveData
{
    /// <summary>
    /// Subclasses are chosen per sudden-death type; LoadSuddenDeath on the concrete subclass
    /// rebuilds the matching runtime instance.
    /// </summary>
    public SuddenDeathIdentifier suddenDeathIdentifier;
    public Priority priority;

    /// <summary>
    /// Values are shorts, so ticks and counts above 32767 cannot be stored; the copy from the
    /// runtime instance assumes they fit.
    /// </summary>
    public short startTimer;    //tick value for set player instances of this sudden death-type
    public short startKillAmount;   //amount of players killed at which this sudden death starts
    public short delaySecondKill;   //delay in ticks before killing second player.
    
    /// <summary>
    /// Holds the runtime startedPre flag, so a reloaded instance can resume already started.
    /// </summary>
    public bool started;


    /// <summary>
    /// Loads a sudden death-instance.
    /// </summary>
    public abstract BaseSuddenDeath LoadSuddenDeath(MapData mapData);

    /// <summary>
    /// Constructor base function
    /// </summary>
    public SuddenDeathSaveData(BaseSuddenDeath suddenDeath)
    {
        //in case of base save data, simply parse everything along from the base
        //unless different elements in there are required as well. Simply override
        //the constructor for those sub-sub-classes.
        this.startTimer = suddenDeath.startTimer;
        this.startKillAmount = suddenDeath.startKillAmount;
        this.delaySecondKill = suddenDeath.delaySecondKill;
        this.suddenDeathIdentifier = suddenDeath.suddenDeathIdentifier;
        // startTimer is copied a second time here; only one of these assignments is needed.
        this.startTimer = suddenDeath.startTimer;
        this.priority = suddenDeath.priority;
        this.started = suddenDeath.startedPre;
    }
}
