/*
 * Shows one peddler dialogue step of the tutorial. TutorialTextStepManager calls ShowStep with the
 * step's data. ShowStep sets the localized text and picks a face texture from the emotion state.
 * It then moves the panel to a top or bottom height and shows only the left or right set of
 * objects. EndStep asks the messenger for the next step. The same object is reused across steps:
 * it is hidden, not destroyed, when the tutorial ends, and ShowStep reactivates it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PeddlerContainer : MonoBehaviour
{
    /// <summary>
    /// ShowStep changes only its local Y; X and Z are kept from the current position.
    /// </summary>
    [SerializeField]
    private RectTransform peddlerTransform;

    /// <summary>
    /// Shown for left locations and hidden for right ones; rightGameObjects is the mirror set.
    /// </summary>
    [SerializeField]
    private List<GameObject> leftGameObjects;
    [SerializeField]
    private List<GameObject> rightGameObjects;

    [SerializeField]
    private GameObject raycastable;

    /// <summary>
    /// Local Y used for TopLeft and TopRight; bottomHeight is used for the two bottom locations.
    /// </summary>
    [SerializeField]
    private float topHeight;
    [SerializeField]
    private float bottomHeight;

    [SerializeField]
    private Text peddlerText;

    [SerializeField]
    private RawImage peddlerImageLeft;
    [SerializeField]
    private RawImage peddlerImageRight;

    private const string SUSPICIOUS_PEDDLER_IMAGE_FILENAME  = "tutorial_travel_peddler_suspicious";
    private const string HAPPY_PEDDLER_IMAGE_FILENAME       = "tutorial_travel_peddler_happy";
    private const string NEUTRAL_PEDDLER_IMAGE_FILENAME     = "tutorial_travel_peddler_neutral";

    private void Awake()
    {
        TutorialStepMessenger.onTutorialStepsEnded += OnTutorialStepsEnded;
    }

    /// <summary>
    /// Hides instead of destroying, so the instance cached by TutorialTextStepManager can be shown
    /// again by a later ShowStep.
    /// </summary>
    private void OnTutorialStepsEnded()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Moving to the last sibling draws the panel over the other children of its parent. This runs
    /// only on an inactive-to-active change, so ShowStep on a panel that is already visible does
    /// not reorder it.
    /// </summary>
    private void OnEnable()
    {
        gameObject.transform.SetAsLastSibling();
    }

    private void OnDestroy()
    {
        TutorialStepMessenger.onTutorialStepsEnded -= OnTutorialStepsEnded;
    }

    public void ShowStep(PeddlerData peddlerData)
    {
        gameObject.SetActive(true);

        GUIUtil.SetTextLocalization(peddlerText, peddlerData.localizationKey);

        // The raycastable object is active only for steps whose data sets peddlerSkipsStep.
        raycastable.SetActive(peddlerData.peddlerSkipsStep);

        // Stays null for an emotion state not listed below, and that null is then assigned to the
        // chosen side's image, clearing it.
        Texture2D tex = null;
        switch (peddlerData.emotionState)
        {
            case PeddlerEmotionState.Happy:
                tex = IconBundle.LoadIconTexture(IconFolderTypes.Peddler, IconSizeTypes.X1024, HAPPY_PEDDLER_IMAGE_FILENAME);
                break;
            case PeddlerEmotionState.Neutral:
                tex = IconBundle.LoadIconTexture(IconFolderTypes.Peddler, IconSizeTypes.X1024, NEUTRAL_PEDDLER_IMAGE_FILENAME);
                break;
            case PeddlerEmotionState.Suspicious:
                tex = IconBundle.LoadIconTexture(IconFolderTypes.Peddler, IconSizeTypes.X1024, SUSPICIOUS_PEDDLER_IMAGE_FILENAME);
                break;
            default:
                break;
        }
            

        // Each location sets the height, shows one side's objects, hides the other side's and
        // gives the texture to that side's image. For example, TopRight uses topHeight, enables
        // rightGameObjects and fills peddlerImageRight. A location not listed changes none of
        // these.
        switch (peddlerData.location)
        {
            case PeddlerLocation.BottomLeft:
                peddlerTransform.localPosition = new Vector3(peddlerTransform.localPosition.x, bottomHeight, peddlerTransform.localPosition.z);
                foreach (GameObject go in leftGameObjects)
                {
                    go.SetActive(true);
                }
                foreach (GameObject go in rightGameObjects)
                {
                    go.SetActive(false);
                }
                peddlerImageLeft.texture = tex;
                break;
            case PeddlerLocation.BottomRight:
                peddlerTransform.localPosition = new Vector3(peddlerTransform.localPosition.x, bottomHeight, peddlerTransform.localPosition.z);
                foreach (GameObject go in rightGameObjects)
                {
                    go.SetActive(true);
                }
                foreach (GameObject go in leftGameObjects)
                {
                    go.SetActive(false);
                }
                peddlerImageRight.texture = tex;
                break;
            case PeddlerLocation.TopLeft:
                peddlerTransform.localPosition = new Vector3(peddlerTransform.localPosition.x, topHeight, peddlerTransform.localPosition.z);
                foreach (GameObject go in leftGameObjects)
                {
                    go.SetActive(true);
                }
                foreach (GameObject go in rightGameObjects)
                {
                    go.SetActive(false);
                }
                peddlerImageLeft.texture = tex;
                break;
            case PeddlerLocation.TopRight:
                peddlerTransform.localPosition = new Vector3(peddlerTransform.localPosition.x, topHeight, peddlerTransform.localPosition.z);
                foreach (GameObject go in rightGameObjects)
                {
                    go.SetActive(true);
                }
                foreach (GameObject go in leftGameObjects)
                {
                    go.SetActive(false);
                }
                peddlerImageRight.texture = tex;
                break;
        }

    }

    /// <summary>
    /// Only advances the messenger's step; the panel itself stays visible.
    /// </summary>
    public void EndStep()
    {
        TutorialStepMessenger.Instance.NextStep();
    }
}
