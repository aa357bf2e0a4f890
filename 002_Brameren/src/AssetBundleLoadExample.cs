using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleLoadExample : MonoBehaviour
{
    private IEnumerator Start()
    {
        // The one-second wait gives the bundle system time to start before a load is requested.
        yield return new WaitForSeconds(1f);

        GameObject loadedPrefab = null;
        // Set false only by the load callback; the loop below polls it once per frame.
        bool isLoading = true;
        BPAB.LoadAssetAsync<GameObject>(BPAssetBundleType.BoardObjects, "cougar", "cougar_prefab",
            (prefab) =>
            {
                loadedPrefab = prefab;
                isLoading = false;
            });

        // Wait for the bundles to finish loading.
        while (isLoading)
        {
            yield return null;
        }

        // A failed load can leave the prefab null, so nothing is spawned then.
        if (loadedPrefab != null)
        {
            Object.Instantiate(loadedPrefab);
        }

        // Unload the cougar bundle after a short delay, releasing its resources.
        yield return new WaitForSeconds(2f);
        BPAB.UnloadAssetBundle("cougar", true);
    }
}
