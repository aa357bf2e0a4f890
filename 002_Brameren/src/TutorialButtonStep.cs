/*
 * Moves a mask and optional extra rect transforms so they sit centered over a target UI object
 * found by name, and keeps them there every frame while the target exists. Awake looks the target
 * up through a scene reference table. If that fails, Start polls GameObject.Find once per wait
 * until the target is found. The shared CheckForGameObjectInUpdate flag can also trigger one
 * lookup from Update. The object destroys itself when the tutorial steps end.
 */
using System.Collections;
using UnityEngine;

public class TutorialButtonStep : MonoBehaviour
{
    [SerializeField]
    private RectTransform maskTransform;
    [SerializeField]
    private RectTransform[] maskTransformExtra;

    [SerializeField]
    private string maskLockOnToObjectName = string.Empty;

    /// <summary>
    /// Canvas the mask lives in; its camera converts the target's screen position back to world
    /// space.
    /// </summary>
    private Canvas rootCanvas;

    private RectTransform lockedToTransform;
    private Canvas lockedToCanvas;

    /// <summary>
    /// Static and shared by every instance. The first instance whose Update sees it set while still
    /// unlocked tries one lookup and clears it, whether or not the object was found.
    /// </summary>
    public static bool CheckForGameObjectInUpdate = false;

    private void Awake()
    {
        // mask onto object
        rootCanvas = GetComponentInParent<Canvas>().rootCanvas;

        TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepsEnded;

        if (!string.IsNullOrEmpty(maskLockOnToObjectName))
        {
            GameObject go = GalraTix.SceneObjectReference.GetReference(maskLockOnToObjectName);
            if(go != null)
            {
                lockedToTransform = go.transform as RectTransform;
                lockedToCanvas = lockedToTransform.GetComponentInParent<Canvas>().rootCanvas;
            }
        }

        if (lockedToTransform != null)
        {
            UpdatePositions();
        }
    }

    private IEnumerator Start()
    {
        // try to find go, maybe doesn't exist yet
        while(lockedToTransform == null)
        {
            if (!string.IsNullOrEmpty(maskLockOnToObjectName))
            {
                GameObject go = GameObject.Find(maskLockOnToObjectName);
                if(go != null)
                {
                    lockedToTransform = go.transform as RectTransform;
                    lockedToCanvas = lockedToTransform.GetComponentInParent<Canvas>().rootCanvas;
                }
            }

            if(lockedToTransform != null)
            {
                UpdatePositions();
                break;
            }

            yield return CoroutineUtil.WaitForSecondsRealtime(1);
        }
    }

    private void UpdatePositions()
    {
        UpdateTransformToLockedTransform(rootCanvas, maskTransform, lockedToCanvas, lockedToTransform);

        for(int i = 0; i < maskTransformExtra.Length; i++)
        {
            if(maskTransformExtra[i] != null)
            {
                UpdateTransformToLockedTransform(rootCanvas, maskTransformExtra[i], lockedToCanvas, lockedToTransform);
            }
        }
    }
    
    private void OnDestroy()
    {
        TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepsEnded;
    }

    /// <summary>
    /// Repositions every frame so the mask follows a target that moves.
    /// </summary>
    protected virtual void Update()
    {
        if(lockedToTransform != null)
        {
            UpdatePositions();
        }

        // in the event that we did not have a go on our awake, but show up in the actual scene, and our logic change to position ourselves
        // doesn't run until the button comes up
        if (lockedToTransform == null && CheckForGameObjectInUpdate == true)
        {
            GameObject go = GameObject.Find(maskLockOnToObjectName);
            if(go != null)
            {
                lockedToTransform = go.transform as RectTransform;
                lockedToCanvas = lockedToTransform.GetComponentInParent<Canvas>().rootCanvas;
            }

            CheckForGameObjectInUpdate = false;
        }
    }

    protected virtual void OnTutorialStepsEnded()
    {
        Object.Destroy(gameObject);
    }

    /// <summary>
    /// Takes the center of the target's screen rect using its own canvas camera. It then projects
    /// that point onto the plane of the given transform using the root canvas camera, so canvases
    /// with different cameras still line up. A screen rect at (100, 200) sized 50 by 40 gives the
    /// point (125, 220).
    /// </summary>
    private static void UpdateTransformToLockedTransform(Canvas rootCanvas, RectTransform transform, Canvas lockedToUICanvas, RectTransform lockedToTransform)
    {
        Rect rect = UIHelpers.GetScreenRect(lockedToTransform, lockedToUICanvas.worldCamera);
        Vector2 lockedScreenPos = new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);

        RectTransformUtility.ScreenPointToWorldPointInRectangle(
            transform,
            lockedScreenPos,
            rootCanvas.worldCamera, out Vector3 position);

        transform.position = position;
    }
}
