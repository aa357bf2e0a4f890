/*
 * Loads a map's lighting scene next to the previewer. It unloads the previous map scene,
 * additively loads "<map enum name>Final", switches all in-game lights, and makes the map scene
 * active. It then caches that scene's enabled cameras, and USE_SCENE_CAMERA turns them all on or
 * off.
 */
using System.Collections;
using System.Collections.Generic;
using IdentifierExtensions;
using GalraTix;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BOPreviewerLightingSettings : MonoBehaviour
{
    /// <summary>
    /// False by default, so the cached map cameras are turned off after every load until the toggle
    /// is pressed.
    /// </summary>
    [HideInInspector]
    public bool USE_SCENE_CAMERA;
    private string loadedSceneName;

    private List<Camera> cachedCameras = new List<Camera>();
    
    private IEnumerator Start()
    {
        yield return DataManager.WaitForReady();
        OnPress_ApplyLightingFor(MapIdentifier.TheBadlands);
    }

    public void OnPress_ApplyLightingFor(MapIdentifier identifier)
    {
        StartCoroutine(ApplyLightingForRoutine(identifier));
    }

    public void OnPress_ToggleCameraSetting()
    {
        USE_SCENE_CAMERA = !USE_SCENE_CAMERA;
        ApplyCameraSettingToScene();
    }

    private IEnumerator ApplyLightingForRoutine(MapIdentifier identifier)
    {
        try
        {
            if (!string.IsNullOrEmpty(loadedSceneName))
            {
                GalraTixManager.UnloadScene(loadedSceneName);
            }
        }
        catch
        {
            //comp time warnings
        }
        
        cachedCameras.Clear();

        // Example: TheBadlands, loaded from Start, gives the scene name "TheBadlandsFinal".
        string enumName = System.Enum.GetName(typeof(MapIdentifier), identifier);
        loadedSceneName = enumName + "Final";
        GalraTixManager.LoadScene(loadedSceneName, false, LoadSceneMode.Additive);
        
        yield return null;
        IngameLight.ToggleAllLights();

        // Setting the map scene active makes Unity use its lighting settings; the cameras are then
        // gathered from its root objects.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(loadedSceneName));
        Scene scene = SceneManager.GetSceneByName(loadedSceneName);
        GameObject[] rootObjects = scene.GetRootGameObjects();
        foreach (GameObject root in rootObjects)
        {
            var cameras = root.GetComponentsInChildren<Camera>(true);
            foreach (var camera in cameras) 
            {
                // Only cameras enabled at load time are cached, so a camera that starts disabled
                // is never switched by the toggle.
                if (camera.enabled)
                {
                    cachedCameras.Add(camera);
                }
            }
        }
        
        ApplyCameraSettingToScene();
    }

    private void ApplyCameraSettingToScene()
    {
        foreach (var camera in cachedCameras)
        {
            camera.enabled = USE_SCENE_CAMERA;
        }
    }
}
