/*
 * Shows how a SceneGroupLoader subclass hooks into the switch. Before loading, it raises a
 * cache-clear event and then a load-save event whose subscribers each report back through a
 * callback. After loading, it raises the cache-clear event again.
 */
using System;
using System.Collections;
using UnityEngine;
using GalraTix;

public class SceneGroupLoaderOverrideExampple : GalraTix.SceneGroupLoader
{
    public static event Action ClearLoadedCacheDataEvent;
    public static event Action<SceneGroupTemplate, Action> SwitchRaiseLoadSaveEvent;

    protected override IEnumerator DoPreLoadActions(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
    {
        if (ClearLoadedCacheDataEvent != null)
        {
            ClearLoadedCacheDataEvent();
        }
        else
        {
            Debug.LogWarning("Unable to ClearLoadedCacheData because no event is attached! (SaveGameDataManager.Instance == null??)");
        }
        if (SwitchRaiseLoadSaveEvent != null)
        {
            // Uses the same counting as DoPreLoadActionsOfFunction: the routine waits until every
            // subscriber has called the shared callback once.
            int delegatesCount = SwitchRaiseLoadSaveEvent.GetInvocationList().Length;
            SwitchRaiseLoadSaveEvent(toTemplate, () =>
            {
                delegatesCount--;
            });

            while (delegatesCount > 0)
            {
                yield return null;
            }
        }
    }

    protected override IEnumerator DoPostLoadActions(SceneGroupTemplate fromTemplate, SceneGroupTemplate toTemplate)
    {
        if (ClearLoadedCacheDataEvent != null)
        {
            ClearLoadedCacheDataEvent();
        }
        else
        {
            Debug.LogWarning("Unable to ClearLoadedCacheData because no event is attached! (SaveGameDataManager.Instance == null??)");
        }
        yield break;
    }

    protected override void CleanupRuntimeExtra()
    {
    }
}
