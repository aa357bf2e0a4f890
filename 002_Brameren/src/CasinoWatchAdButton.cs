/*
 * Shows whether a rewarded video is available for the Casino placement and raises onButtonPress
 * when the button is pressed. While enabled, a coroutine adds up frame time and re-queries
 * availability each time the sum exceeds updateRate. It subtracts updateRate rather than
 * resetting, so leftover time carries into the next period.
 */
using UnityEngine;
using System;
using System.Collections;

public class CasinoWatchAdButton : MonoBehaviour
{
    [SerializeField]
    private GameObject adAvailableContainer = null;
    [SerializeField]
    private GameObject adNotAvailableContainer = null;

    [SerializeField]
    private float updateRate;

    public event Action onButtonPress = null;
    private const AdPlacementIdentifier adPlacement = AdPlacementIdentifier.Casino;

    private Coroutine updateAdAvailableLoop = null;
    private readonly EventVariable<CasinoWatchAdButton, bool> adAvailable;

    private CasinoWatchAdButton()
    {
        adAvailable = new EventVariable<CasinoWatchAdButton, bool>(this, false, false);
    }

    private void OnEnable()
    {
        // The current availability is stored before the handler is attached; the loop started
        // below keeps it current afterwards.
        adAvailable.value = IronSourceHelper.Instance.IsRewardedVideoPlacementAvailable(AdPlacementIdentifier.Casino);

        adAvailable.onValueChangeImmediate += OnValueChanged_RewardAdAvailable;
        updateAdAvailableLoop = StartCoroutine(UpdateAdAvailable());
    }

    private void OnDisable()
    {
        adAvailable.onValueChangeImmediate -= OnValueChanged_RewardAdAvailable;
        StopCoroutine(updateAdAvailableLoop);
    }

    private void OnValueChanged_RewardAdAvailable(CasinoWatchAdButton source, bool oldValue, bool newValue)
    {
        adAvailableContainer.SetActive(newValue);
        adNotAvailableContainer.SetActive(!newValue);
    }

    public void OnPress_WatchAd()
    {
        if (onButtonPress != null)
        {
            onButtonPress();
        }
    }

    /// <summary>
    /// Example: with updateRate 0.5, a sum of 0.52 triggers a query and keeps 0.02. With an
    /// updateRate of 0, every frame with a positive deltaTime queries.
    /// </summary>
    private IEnumerator UpdateAdAvailable()
    {
        float currentTime = 0f;
        while (true)
        {
            currentTime += Time.deltaTime;
            if (currentTime > updateRate)
            {
                currentTime -= updateRate;

                adAvailable.value = IronSourceHelper.Instance.IsRewardedVideoPlacementAvailable(AdPlacementIdentifier.Casino);
            }

            yield return null;
        }
    }
}
