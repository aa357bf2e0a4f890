using System.Collections.Generic;

//when timer runs out, execute custom behavior

//footballstar defense energy
public class CustomTriggerTimerAilment : BaseAilment
{
    public short timer;
    public short timerRemaining;
    /// <summary>
    /// Not saved, so after loading a spent timer below zero keeps counting down and never fires
    /// again.
    /// </summary>
    bool timerDone;
    public CustomTriggerTimerAilment(MapData mapData, BoardObject target, short timer) 
        : base(mapData, AilmentCategoryIdentifier.Other, target)
    {
        this.timer = timer;
        this.timerRemaining = timer;
        this.timerDone = false;
    }

    public CustomTriggerTimerAilment(MapData mapData, CustomTriggerTimerAilmentSaveData saveData) 
        : base(mapData, AilmentCategoryIdentifier.Other, saveData)
    {
        timer = saveData.timer;
        timerRemaining = saveData.timerRemaining;
        this.timerDone = false;
    }

    public override AilmentSaveData CreateSaveData()
    {
        return new CustomTriggerTimerAilmentSaveData(this);
    }

    //ailment should create code in this section, ailment specific, don't trigger effect here
    public override List<Tile> GetDangerousTiles(PlayerObject playerObject)
    {
        //own tile, and neighboring tiles
        List<Tile> baseTiles = base.GetDangerousTiles(playerObject);

        Tile tile = target.currentPosition.GetValue();
        baseTiles.Add(tile);
        baseTiles.AddRange(tile.neighboringTiles);

        return baseTiles;
    }

    public override void PrePriority(Priority priority)
    {
        // only count down during the early ailments phase
        if (priority != Priority.AilmentsEarly) return;

        if (timerDone)
        {
            return;
        }

        //reduce timer
        this.timerRemaining -= 1;

        // Fires once, when the count hits exactly zero.
        if(this.timerRemaining == 0)
        {
            //timer is done
            this.timerDone = true;
            PriorityBoardAct boardAct = new PriorityBoardAct((int)target, priority);
            // The trigger waits for the board act callback instead of being added at once.
            new CallbackEffects(boardAct, OnCustomTriggerCallback);
        }
    }

    private void OnCustomTriggerCallback(object[] args)
    {
        //send a self custom trigger interaction
        SingleSceneSingleton<BoardManager>.Instance.extraInteractionManager.AddInteraction(target, target, ActionSettingsIdentifier.CustomTrigger);
    }
}
