/*
 * Serializable per-player match record whose copy constructor makes a new tally object and a deep
 * copy of the class list.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayerPlayerData
{
    public long uid;
    public ClassData[] selectedClasses;
    public int photonId;
    public bool aiControlled;
    public MatchResolveData MatchResolveData; // match resolve list of data

	public MultiplayerPlayerData()
	{
        this.MatchResolveData = new MatchResolveData();
    }

	public MultiplayerPlayerData( MultiplayerPlayerData copyObject )
	{
        this.uid = copyObject.uid;
        this.photonId = copyObject.photonId;
        this.aiControlled = copyObject.aiControlled;
        this.MatchResolveData = new MatchResolveData(copyObject.MatchResolveData);

        // Each ClassData is copied through its copy constructor, so the copy's classes and gear
        // arrays are separate from the source's.
        this.selectedClasses = new ClassData[copyObject.selectedClasses.Length];
        for (int i = 0; i < selectedClasses.Length; i++)
        {
            selectedClasses[i] = new ClassData(copyObject.selectedClasses[i]);
        }
    }
}
