/*
 * Draws one indicator over a world position, driven by static show and hide events that any code
 * can trigger. Each instance subscribes in Awake, unsubscribes in OnDestroy and follows the main
 * camera as it changes. Showing removes the previous indicator before creating a new one at a
 * canvas position derived from the camera's viewport, plus an offset that depends on the wanted
 * flag.
 */
using System;

using UnityEngine;

public class PlayerIndicatorShower : MonoBehaviour
{
    [SerializeField] private Vector2 offSetWanted;
    [SerializeField] private Vector2 offSet;
    [SerializeField] private RectTransform canvasRect;
    [SerializeField] private GameObject indicatorPrefab;
    private GameObject indicatorInstance;
    private Camera sceneCamera;

    public static event Action<Vector3, bool> onShowPlayerIndicator;
    public static event Action onHidePlayerIndicator;

    public static void TriggerOnShowPlayerIndicator(Vector3 worldLocation, bool wanted)
    {
        onShowPlayerIndicator.Raise(worldLocation, wanted);
    }

    public static void TriggerOnHidePlayerIndicator()
    {
        onHidePlayerIndicator.Raise();
    }

    void Awake()
    {
        onShowPlayerIndicator += this.OnEvent_ShowPlayerIndicator;
        onHidePlayerIndicator += this.OnEvent_HidePlayerIndicator;
        MapCameraManager.Instance.onMainCameraChanged += this.OnMainCameraChanged;
        // Takes the current camera now; later changes arrive through OnMainCameraChanged.
        this.sceneCamera = MapCameraManager.Instance.GetMainCamera();
    }

    private void OnMainCameraChanged(Camera camera)
    {
        this.sceneCamera = camera;
    }

    void OnEvent_ShowPlayerIndicator(Vector3 worldPosition, bool wanted)
    {
        this.RemovePlayerIndicator();
        
        Vector2 viewPoint = sceneCamera.WorldToViewportPoint(worldPosition);
        // Maps a viewport point (0 to 1) to coordinates centred on the canvas. On a 1920x1080
        // canvas, viewport (0.5, 0.5) gives (0, 0) and (1, 1) gives (960, 540).
        Vector2 canvasPoint = new Vector2(viewPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
        // Wanted players get their own offset from the centred point.
        canvasPoint = canvasPoint + (wanted? offSetWanted : offSet);

        indicatorInstance = GameObject.Instantiate(indicatorPrefab, this.transform) as GameObject;
        ((RectTransform)indicatorInstance.transform).anchoredPosition = canvasPoint;
    }

    private void OnEvent_HidePlayerIndicator()
    {
        this.RemovePlayerIndicator();
    }

    /// <summary>
    /// Does nothing when no indicator exists, so hiding twice is harmless.
    /// </summary>
    void RemovePlayerIndicator()
    {
        if(indicatorInstance == null)
        {
            return;
        }
        
        Destroy(indicatorInstance);
    }

    void OnDestroy()
    {
        onShowPlayerIndicator -= this.OnEvent_ShowPlayerIndicator;
        onHidePlayerIndicator -= this.OnEvent_HidePlayerIndicator;
        MapCameraManager.Instance.onMainCameraChanged -= this.OnMainCameraChanged;
    }
}
