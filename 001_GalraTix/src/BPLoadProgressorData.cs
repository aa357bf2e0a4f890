/*
 * Asset holding named load processes, each a list of process types, plus a contribution weight per
 * type. BPLoadProgressor reads both to decide what to track and how much each type counts.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LinqExtensions;

[CreateAssetMenu(fileName = "BPLoadProgressorData", menuName = "Sample Company/GalraTix/BPLoadProgressorData")]
public class BPLoadProgressorData : ScriptableObject
{
    [SerializeField]
    public List<BPLoadProgressorProcess> loadProcesses = new List<BPLoadProgressorProcess>();

    [SerializeField, Space]
    public BPLoadProgressorElement[] elements = new BPLoadProgressorElement[0];

    public float GetContributionForType(BPLoadProcessType identifier)
    {
        // Looks up the element entry whose identifier matches through FindSafe and returns its
        // weight.
        return elements.FindSafe(e => { return e.identifier == identifier; }).contribution;
    }

    /// <summary>
    /// Ladet alle einzigartigen Elemenente der LoadProcesse mit den gebennten Namen
    /// </summary>
    /// <param name="loadProcessNames">Die Namen der LoadProcesse, die geladen werden sollen</param>
    public List<BPLoadProcessType> GetUniqueElementsToLoad(string[] loadProcessNames)
    {
        List<BPLoadProcessType> elems = new List<BPLoadProcessType>();

        foreach (string processName in loadProcessNames)
        {
            BPLoadProgressorProcess process = loadProcesses.FindSafe(p => { return p.name == processName; });
            // Lists are concatenated in the order of the given names, so a type shared by two
            // processes appears twice until DistinctSafeList reduces the result.
            elems.AddRange(process.progressElements);
        }

        return elems.DistinctSafeList();
    }
}

[Serializable]
public class BPLoadProgressorElement
{
    public BPLoadProcessType identifier;
    public float contribution;
}

[Serializable]
public class BPLoadProgressorProcess
{
    public string name;
    public List<BPLoadProcessType> progressElements;
}
