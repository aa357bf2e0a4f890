/*
 * Animates a Text with a row of dots that grows from minDots to maxDots each dotDuration seconds,
 * then restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextDotsHandler : MonoBehaviour
{
    [SerializeField] Text dotText;
    [SerializeField] float dotDuration;
    [SerializeField] int minDots;
    [SerializeField] int maxDots;

    float currentDuration;

    public void Update()
    {
        float percentage = currentDuration / dotDuration;
        // E.g. min 1, max 3, percentage 0.7 gives 1 + (int)2.1 = 3; the +1 lets maxDots appear
        // although percentage stays below 1.
        int numDots = minDots + (int)((maxDots - minDots + 1) * percentage);

        string text = string.Empty;

        for (int i = 0; i < numDots; ++i)
        {
            text += ".";
        }

        GUIUtil.SetText(dotText, text);

        currentDuration += Time.deltaTime;
        currentDuration %= dotDuration;
    }
}
