/*
 * Waits one frame, then creates the shared Foxglove dataset once per run, keeps it across scene
 * loads and exposes it statically; the loader object destroys itself either way.
 */
using Brameren;
using System.Collections;
using UnityEngine;

/**
 * Load the foxglove prefab on game start-up.
 * 
 */
public class FoxgloveLoader : MonoBehaviour
{
    public static Dataset Dataset = null;
    
    [SerializeField] private Dataset foxglovePrefab;

    static bool DidInitFoxglove = false;

    IEnumerator Start()
    {
        yield return null;

        if (!DidInitFoxglove)
        {
            Dataset ds = Instantiate(foxglovePrefab, this.transform);
            Dataset = ds;
            DidInitFoxglove = true;
            ds.transform.parent = null;
            DontDestroyOnLoad(ds);
        }

        Destroy(gameObject);
    }
}
