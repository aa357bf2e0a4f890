/*
 * Tracks the scene's main map camera and its TSEffectsGroup. A MapCameraSetter on a camera
 * registers it from Awake through the lazily created MapCameraManager singleton, which raises
 * onMainCameraChanged on each change. On destroy, the setter clears the registration only if its
 * camera is still the registered one.
 */
using UnityEngine;
using FENRIREX;

public class MapCameraManager
{
    public delegate void CameraEvent(Camera camera);
    public event CameraEvent onMainCameraChanged;

    private void TriggerOnMainCameraChanged(Camera camera)
    {
        if (onMainCameraChanged != null)
        {
            onMainCameraChanged(camera);
        }
    }

    private static MapCameraManager instance;
    public static MapCameraManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MapCameraManager();
            }
            return instance;
        }
    }

    Camera mainCamera;
    TSEffectsGroup effectsGroup;

    /// <summary>
    /// Returns early when the camera is unchanged, so the effects group is not updated and no event
    /// fires. Passing null clears the camera and notifies listeners with null.
    /// </summary>
    public void SetMainCamera(Camera camera, TSEffectsGroup effectsGroup)
    {
        if (mainCamera == camera)
        {
            return;
        }

        this.effectsGroup = effectsGroup;
        this.mainCamera = camera;
        this.TriggerOnMainCameraChanged(mainCamera);
    }

    public Camera GetMainCamera()
    {
        return mainCamera;
    }

    public TSEffectsGroup GetMainCameraTransitionAnimation()
    {
        return effectsGroup;
    }
}

public class MapCameraSetter : MonoBehaviour
{
    Camera cachedCamera;
    TSEffectsGroup effectsGroup;

    private void Awake()
    {
        cachedCamera = GetComponent<Camera>();
        effectsGroup = GetComponent<TSEffectsGroup>();
        if (cachedCamera != null)
        {
            MapCameraManager.Instance.SetMainCamera(cachedCamera, effectsGroup);
        }
    }

    private void OnDestroy()
    {
        // The ownership check keeps a newer camera's registration from being cleared when an older
        // setter is destroyed.
        if (cachedCamera != null && MapCameraManager.Instance.GetMainCamera() == cachedCamera)
        {
            MapCameraManager.Instance.SetMainCamera(null, null);
        }
    }
}
