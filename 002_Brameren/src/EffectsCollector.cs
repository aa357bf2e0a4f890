/*
 * Holds queued effect events in three levels: a total list of collections, each a list of lists,
 * each a list of events. AddAnimation always appends to the newest list of the newest collection,
 * NewAnimationList and NewAnimationCollection open new ones, and ResetSimulation clears everything
 * back to one empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsCollector 
{
	private List<BaseEffectsEvent> currentAnimationEventList;
    public List<List<BaseEffectsEvent>> animationEventCollection;
    public List<List<List<BaseEffectsEvent>>> animationTotalCollection;
    public List<BaseEffectsEvent> adjustmentEventCollection;
    public bool adjustmentsLocked;

    public ControlledEventVariable<EffectsCollector, int> runningAnimations;

	public EffectsCollector()
    {
        // Must be created before ResetSimulation, which writes runningAnimations.value;
        // CheckRunningAnimations is passed in and returns 0 for negative values, so -1 becomes 0.
        runningAnimations = new ControlledEventVariable<EffectsCollector, int>(this, 0, CheckRunningAnimations);
        ResetSimulation();
	}

    private int CheckRunningAnimations(EffectsCollector source, int value) {
        if (value <0)
            return 0;

        return value;
    }

	public void ResetSimulation(){
        currentAnimationEventList = new List<BaseEffectsEvent>();
        animationEventCollection = new List<List<BaseEffectsEvent>>();
        animationTotalCollection = new List<List<List<BaseEffectsEvent>>>();
        adjustmentEventCollection = new List<BaseEffectsEvent>();

        // Starts with one empty list inside one collection, [[[]]], so AddAnimation always has a
        // target.
        animationEventCollection.Add(currentAnimationEventList);
        animationTotalCollection.Add(animationEventCollection);

        adjustmentsLocked = false;

        runningAnimations.value = 0;
    }
	
	public void AddAdjustmentAnimation(BaseEffectsEvent animationEvent){
    }

    public void AddAnimation(BaseEffectsEvent animationEvent)
    {
        currentAnimationEventList.Add(animationEvent);
    }

    public void NewAnimationCollection()
    {
        // Checks the first list of the current collection: a collection whose first list is still
        // empty is reused instead of leaving an empty one behind.
        if (animationEventCollection[0].Count == 0)
            return;

        animationEventCollection = new List<List<BaseEffectsEvent>>();

        currentAnimationEventList = new List<BaseEffectsEvent>();
        animationEventCollection.Add(currentAnimationEventList);
        animationTotalCollection.Add(animationEventCollection);
    }

	public void NewAnimationList()
    {
        // An empty current list is reused, so repeated calls add at most one empty list; after
        // AddAnimation(e1) this turns [[e1]] into [[e1],[]].
        if (currentAnimationEventList.Count == 0)
            return;

        currentAnimationEventList = new List<BaseEffectsEvent>();
        animationEventCollection.Add(currentAnimationEventList);
    }
}
