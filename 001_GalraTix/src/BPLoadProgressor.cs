/*
 * Static registry of load progress. StartLoad registers the process types of named load processes
 * from the BPLoadProgressorData asset. Loaders report progress per type through SetProgressForId
 * or CompleteId, and GetTotalProgress turns that into a weighted fraction for the progress bar.
 * StartLoad must run before progress is reported, because unregistered types are refused with a
 * warning. CompleteAllLoad clears both the registry and the active process names.
 */
using System.Collections.Generic;
using LinqExtensions;

public static class BPLoadProgressor
{
    /// <summary>
    /// Set after the first StartLoad and not cleared by CompleteAllLoad, so the "Always" process is
    /// added only on the first load.
    /// </summary>
    private static bool didStartLoadAlways = false;
    private static List<string> activeLoadProcesses = new List<string>();

    private static BPLoadProgressorData data;
    private static Dictionary<BPLoadProcessType, float> progression = new Dictionary<BPLoadProcessType, float>();

    public static float GetTotalProgress()
    {
        float totalProg = 0;
        float totalMax = 0;
        // Each type counts by its configured contribution, with its value clamped to 0..1.
        // Example: weight 2 at 0.5 and weight 1 at 1 gives (1 + 1) / 3 ≈ 0.67.
        foreach (var entry in progression)
        {
            float weight = data.GetContributionForType(entry.Key);
            totalMax += weight;
            totalProg += weight * (UnityEngine.Mathf.Clamp01(entry.Value));
        }

        // Hack zum Ausgleichen des Loads "Stuff wird IMMER geladen"
        // Da die Progresselemente zeimlich schnell geladen sind,
        // sind die anderen Prozesse erst bei ca. 26% fertig =/
        if(activeLoadProcesses.Count == 1 && activeLoadProcesses[0] == "Always")
        {
            totalProg *= 0.4F;
        }

        return(totalProg / totalMax);
    }

    public static float GetProgressForId(BPLoadProcessType identifier)
    {
        if(!progression.ContainsKey(identifier))
        {
            return 0f;
        }

        return progression[identifier];
    }

    public static void SetProgressForId(BPLoadProcessType identifier, float progress)
    {
        if(!progression.ContainsKey(identifier))
        {
            UnityEngine.Debug.LogWarning("BPLoadProgressor::SetProgressForId: Did not expect " + identifier + " to be loaded!");

            return;
        }

        progression[identifier] = progress;
    }

    public static void CompleteId(BPLoadProcessType identifier)
    {
        if(!progression.ContainsKey(identifier))
        {
            UnityEngine.Debug.LogWarning("BPLoadProgressor::CompleteId: Did not expect " + identifier + " to be loaded!");

            return;
        }

        progression[identifier] = 1;
    }

    public static void StartLoad(string specificLoadName)
    {
        if(data == null)
        {
            // Loaded from Resources on the first StartLoad, before any type is registered, so
            // GetTotalProgress can read the weights.
            data = UnityEngine.Resources.Load<BPLoadProgressorData>("BPLoadProgressorData");
        }

        string[] loadNames;
        if(didStartLoadAlways || specificLoadName == "Always")
        {
            loadNames = new string[] { specificLoadName };
        } else
        {
            loadNames = new string[] { specificLoadName, "Always" };
        }

        List<BPLoadProcessType> toProgress = data.GetUniqueElementsToLoad(loadNames);
        foreach (var processType in toProgress)
        {
            // Types already registered keep their current progress; only new ones start at 0.
            if(!progression.ContainsKey(processType))
            {
                progression.Add(processType, 0);
            }
        }

        foreach(var loadName in loadNames)
        {
            activeLoadProcesses.Add(loadName);
        }

        didStartLoadAlways = true;
    }

    public static void CompleteAllLoad()
    {
        progression.Clear();
        activeLoadProcesses.Clear();
    }
}
