/*
 * Gives the required AudioController its audio object prefab, loaded from Resources by the
 * serialized path. A static dictionary keeps one loaded prefab per path, shared by every instance
 * in the process.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioController))]
public class AssetBundleAudioController : MonoBehaviour
{
    [SerializeField]
    private string audioObjectPrefab = string.Empty;

    private static Dictionary<string, GameObject> loadedAudioObjectPrefabs =
        new Dictionary<string, GameObject>();

    private void Awake()
    {
        // Resources.Load returns null for a missing path, and that null is cached as well, so
        // later instances with the same path get it without a new load.
        if (!loadedAudioObjectPrefabs.ContainsKey(this.audioObjectPrefab))
        {
            GameObject g = (GameObject)Resources.Load(this.audioObjectPrefab);
            loadedAudioObjectPrefabs.Add(this.audioObjectPrefab, g);
        }

        var prefab = loadedAudioObjectPrefabs[this.audioObjectPrefab];
        this.GetComponent<AudioController>().AudioObjectPrefab = prefab;
    }
}
