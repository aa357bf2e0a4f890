/*
 * Fills a UI Image from BPLoadProgressor's weighted total, easing toward a target each frame.
 * previousTotalProgress is the highest target so far, so the bar never aims backwards. Once real
 * progress reaches 1, the fill snaps there and updates stop.
 */
using UnityEngine;
using UnityEngine.UI;

public class BPLoadProgressBar : MonoBehaviour
{
    private const float fakeProgressAddAmount    = 0.1f;
    private const float fakeProgressAddAmountMax = 0.2f;
    private const float lerpSpeed                = 1.2f;

    [SerializeField]
    private Image progressBar;

    private float previousTotalProgress;
    private float progressUpdateTimestamp;
    private float addedFakeProgress;

    void Awake()
    {
        progressBar.fillAmount = 0;
    }

    void Update()
    {
        if(progressBar.fillAmount >= 1)
        {
            return;
        }

        float totalProg = BPLoadProgressor.GetTotalProgress();
        if(totalProg >= 1)
        {
            progressBar.fillAmount = totalProg;
            return;
        }

        // After half a second of real time without a new high, 0.1 of fake progress is added per
        // frame, up to 0.2 in total. Example: with real progress stuck at 0.3, the target becomes
        // 0.4, then 0.5. The fake amount then tops out, and the target rests at real plus 0.2.
        if(progressUpdateTimestamp + 0.5f < Time.realtimeSinceStartup && addedFakeProgress < fakeProgressAddAmountMax)
        {
            addedFakeProgress += fakeProgressAddAmount;
            totalProg += addedFakeProgress;
        }

        if(totalProg > previousTotalProgress)
        {
            progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, totalProg, lerpSpeed * Time.deltaTime);
            previousTotalProgress = totalProg;

            addedFakeProgress = 0;
            progressUpdateTimestamp = Time.realtimeSinceStartup;
        } else
        {
            progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, previousTotalProgress, lerpSpeed * Time.deltaTime);
        }
    }
}
