using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the countdown before a match's first turn: the whole seconds left, counted down to zero,
/// then hides itself. isCountingDown stays true until the count has ended.
/// </summary>
public class CountdownShower : SingleSceneSingleton<CountdownShower>
{
    [SerializeField]
    private GameObject container;

    [SerializeField]
    private Text countdownText;

    public bool isCountingDown { get; private set; }

    protected override void Awake()
    {
        SetInstance(this);
        GUIUtil.SetActive(container, false);
    }

    public void ShowCountdownTimer(int duration)
    {
        StopAllCoroutines();
        StartCoroutine(CountdownRoutine(duration));
    }

    private IEnumerator CountdownRoutine(int duration)
    {
        isCountingDown = true;
        GUIUtil.SetActive(container, true);

        for (int secondsLeft = duration; secondsLeft > 0; secondsLeft--)
        {
            GUIUtil.SetText(countdownText, secondsLeft.ToString());
            yield return new WaitForSeconds(1f);
        }

        GUIUtil.SetActive(container, false);
        isCountingDown = false;
    }
}
