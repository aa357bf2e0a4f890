using System.Collections;
using UnityEngine;
using GalraTix;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the map scene for the current game mode additively and lights it once the scene
/// initializer has finished.
/// </summary>
public class MapSceneLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every loader; null or empty means no map scene is loaded, and it
    /// is the name the unload and lighting calls use.
    /// </summary>
    public static string LoadedSceneName { get; private set; }

    [SerializeField]
    private MapIdentifier defaultMapType;

    /* Begins loading the map; if forceReload is true, the previously loaded map is unloaded first */
    public Coroutine Load(bool forceReload)
    {

        // A map already counts as loaded as soon as its name is set, even while its scene is still
        // loading.
        var mapset = !string.IsNullOrEmpty(LoadedSceneName);
        if (!forceReload && mapset)
        {
            Debug.LogFormat("MapSceneLoader:Load() already loaded a map ({0}) so will not reload", LoadedSceneName);
            // Returns null rather than a coroutine, so callers that yield on the result continue
            // on the next frame.
            return null;
        }

        if (forceReload && mapset)
        {
            GalraTixManager.UnloadScene(LoadedSceneName);

            // Cleared before the new load starts, so the next OnDestroy does not try to unload the
            // old scene a second time.
            LoadedSceneName = null;
        }

        /* The coroutine will try and load the map */
        var loadMapRoutine = StartCoroutine(LoadRoutine());

        return loadMapRoutine;
    }

    /* Loads the map of the current game mode, or the default map if none is set */
    private IEnumerator LoadRoutine()
    {

        // The current game mode's map takes priority; defaultMapType is used only when the mode
        // has MapIdentifier.None.
        MapIdentifier mapType = GameController.Instance.GameModeData.map;
        if (mapType == MapIdentifier.None)
        {
            /* Fall back to the configured default map */
            mapType = defaultMapType;
        }

        Debug.Log("mapsceneloader loadroutine");
        /* To convert the MapType enum into a string we need the following */
        string mapName = System.Enum.GetName(typeof(MapIdentifier), mapType);

        /* Map scenes are named after the map with a "Final" suffix */
        LoadedSceneName = mapName + "Final";
        Debug.Log("mapsceneloader loadroutine name = " + LoadedSceneName);

        /* We Load the map */ 
        GalraTixManager.LoadScene(LoadedSceneName, false, LoadSceneMode.Additive);

        // Runs as a separate coroutine, so LoadRoutine ends at once and the coroutine returned by
        // Load does not wait for lighting.
        StartCoroutine(SetMapAsActiveScene(LoadedSceneName));

        yield break;
    }

    public void ResetSimulation()
    {
    }

    private IEnumerator SetMapAsActiveScene(string levelName)
    {
        SceneInitializer initializer = SceneInitializer.GetInitializerForObject(gameObject);

        // Lighting has to wait until the initializer switches itself off; if it is already off,
        // waiting one frame gives the additive load time to register the scene.
        if (initializer.enabled)
        {
            while (initializer.enabled)
            {
                yield return null;
            }
        }
        else
        {
            yield return null;
        }

        /* We do nothing when it happens to be in the Menu scene, their own Light settings are off */
        if (SceneGroupLoader.ActiveFromTemplate != null && SceneGroupLoader.ActiveFromTemplate != GalraTixSettings.Instance.Menu)
        {
            ApplyLighting();
        }
    }

    void OnDestroy()
    {
        if (!string.IsNullOrEmpty(LoadedSceneName))
        {   
            GalraTixManager.UnloadScene(LoadedSceneName);
            LoadedSceneName = null;
        }
    }

    /// <summary>
    /// If the scene cannot be made active, SetActiveScene returns false and the lights are left as
    /// they are.
    /// </summary>
    public static void ApplyLighting()
    {
        Scene s = SceneManager.GetSceneByName(LoadedSceneName);
        var sceneSet = SceneManager.SetActiveScene(s);

        if (sceneSet)
        {
            // Light settings for the new scene.
            IngameLight.ToggleAllLights();
        }
    }
}
