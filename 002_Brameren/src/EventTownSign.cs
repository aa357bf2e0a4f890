/*
 * Shows an event's name, description, skull goal, allowed-class pictures and fame, or a
 * coming-soon placeholder when details are hidden. SetValues stores the event and the details
 * flag. UpdateFameAndRewards reuses that flag whenever player event data changes while the sign is
 * enabled. Class pictures are pooled in eventClassPictureInstances and registered in the base
 * allGraphics list so grayscale reaches them too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class EventTownSign : BaseTownSign
{
    [SerializeField] private Text descriptionText = null;
    [SerializeField] private EventTownSignClassImage classPicturePrefab = null;
    [SerializeField] private RectTransform classPicturesParent = null;

    [SerializeField] private Text fameValueText = null;
    [SerializeField] private GameObject normalFameBackground = null;
    [SerializeField] private GameObject unclaimedRewardsFameBackground = null;

    private List<EventTownSignClassImage> eventClassPictureInstances = new List<EventTownSignClassImage>();
    /// <summary>
    /// Holds the last details flag from SetValues, so a data update refreshes fame with the same
    /// visibility.
    /// </summary>
    private bool displayEventDetailsCached = false;

    public GameEventIdentifier GameEventIdentifier { get; private set; }

    private void OnEnable()
    {
        // Refreshes right after subscribing, so fame is current even if the data changed while the
        // sign was disabled.
        MetaGame.GameEvents.OnPlayerEventDataUpdated += OnPlayerEventDataUpdated;
        OnPlayerEventDataUpdated();
    }

    private void OnDisable()
    {
        // When MetaGame.GameEvents is null here, no unsubscribe is attempted.
        if (MetaGame.GameEvents != null)
        {
            MetaGame.GameEvents.OnPlayerEventDataUpdated -= OnPlayerEventDataUpdated;
        }
    }

    private void OnPlayerEventDataUpdated()
    {
        UpdateFameAndRewards(displayEventDetailsCached);
    }

    // showEventDetails will block name, icon, rules, fame and rewards from showing.
    public void SetValues(GameEventIdentifier gameEventIdentifier, bool displayEventDetails, bool grayScale)
    {
        this.GameEventIdentifier = gameEventIdentifier;
        this.displayEventDetailsCached = displayEventDetails;

        // The rules supply the skull goal and the allowed classes, and both are used only when
        // details are shown.
        var rulesIdentifier = DataManager.GameEventModel.GetMatchRules(this.GameEventIdentifier);

        string titleText;
        string descriptionKey;
        int skullsToShow;
        if (displayEventDetails)
        {
            string titleKey = DataManager.GameEventModel.GetEventNameKey(this.GameEventIdentifier);
            titleText = TSLocalization.GetTranslation(titleKey);
            descriptionKey = DataManager.GameEventModel.GetEventDescriptionKey(this.GameEventIdentifier);
            skullsToShow = DataManager.MatchRulesModel.GetGoal(rulesIdentifier);
        }
        else
        {            
            titleText = TSLocalization.GetTranslation("common_comingsoon");
            descriptionKey = string.Empty;
            // Hidden events show a translated coming-soon title, an empty description key and a
            // fixed three skulls.
            skullsToShow = 3;
        }

        // SetTitle receives translated text here rather than a key, and it skips the write when
        // the text is unchanged.
        SetTitle(titleText);
        GUIUtil.SetTextLocalization(descriptionText, descriptionKey);

        UpdateFameAndRewards(displayEventDetails);
        SetGrayscale(grayScale);
        SetSkullsToCount(skullsToShow);
        GUIUtil.SetActive(this.classPicturesParent.gameObject, displayEventDetails);

        // With details hidden, the picture parent is inactive and the method returns here, so
        // existing picture instances are kept rather than rebuilt.
        if (!displayEventDetails)
        {
            return;
        }

        var allowedClasses = DataManager.MatchRulesModel.GetAllowedClasses(rulesIdentifier);
        const int maxClassImagesToDisplay = 10;
        // More than 10 allowed classes shows none: the empty array makes
        // CreateClassPictureImagesForEvent destroy every existing picture.
        if (allowedClasses.Length > maxClassImagesToDisplay)
        {
            allowedClasses = new PlayerClassIdentifier[0];
        }

        CreateClassPictureImagesForEvent(allowedClasses);
    }

    private void UpdateFameAndRewards(bool showEventDetails)
    {
        // The None identifier marks the "Play More Events" sign, which has no fame to show.
        if (GameEventIdentifier == GameEventIdentifier.None)
        {
            // Don't execute on the "Play More Events" sign.
            return;
        }

        // With details hidden, both counts stay 0, so the normal background shows. Otherwise
        // exactly one of the two backgrounds is active, depending on whether unclaimed rewards
        // exist.
        int currentFame = 0;
        int unclaimedRewardsCount = 0;
        if (showEventDetails)
        {
            currentFame = MetaGame.GameEvents.GetCurrentFameFromEvent(this.GameEventIdentifier);
            unclaimedRewardsCount = MetaGame.GameEvents.GetUnclaimedRewardsCountFromEvent(this.GameEventIdentifier);
        }

        GUIUtil.SetTextNumber(fameValueText, currentFame);
        GUIUtil.SetActive(normalFameBackground, unclaimedRewardsCount == 0);
        GUIUtil.SetActive(unclaimedRewardsFameBackground, unclaimedRewardsCount > 0);
    }

    /// <summary>
    /// Base tilts in degrees, alternated between pictures and each multiplied by 1 or 2.
    /// </summary>
    private static readonly int[] randomPictureRotations = new []{ 5, -5 };

    private void CreateClassPictureImagesForEvent(PlayerClassIdentifier[] classes)
    {
        // If we need less pictures than come in from creation, remove until we have the right amount.
        while (eventClassPictureInstances.Count > classes.Length)
        {
            int lastIndex = eventClassPictureInstances.Count - 1;
            // Each removed picture's image leaves allGraphics before its object is destroyed.
            allGraphics.Remove(eventClassPictureInstances[lastIndex].image);
            Destroy(eventClassPictureInstances[lastIndex].gameObject);
            eventClassPictureInstances.RemoveAt(lastIndex);
        }

        // If we need more pictures than come in from creation, create more until we have the right amount.
        while (eventClassPictureInstances.Count < classes.Length)
        {
            EventTownSignClassImage newImageInstance = Instantiate(classPicturePrefab, classPicturesParent);
            eventClassPictureInstances.Add(newImageInstance);
            allGraphics.Add(newImageInstance.image);
        }

        // Update images, rotating in our list of random numbers so each image gets a random rotation.
        int currentRandomRotation = 0;
        for (int i = 0; i < classes.Length; ++i)
        {
            // With int bounds, Random.Range excludes the maximum, so this is 1 or 2. With the
            // index cycling, picture 0 tilts 5 or 10 degrees, picture 1 tilts -5 or -10, and
            // picture 2 is positive again.
            int randomRotation = UnityEngine.Random.Range(1, 3);
            int rotation = randomPictureRotations[currentRandomRotation] * randomRotation;
            eventClassPictureInstances[i].UpdateVisual(classes[i], rotation);
            ++currentRandomRotation;
            if (currentRandomRotation >= randomPictureRotations.Length)
            {
                currentRandomRotation = 0;
            }
        }
    }
}
