/*
 * One-shot currency flyoff. PlayInstance colors the text, shows the formatted amount, plays the
 * effect and destroys the object two seconds later, so each instance plays once.
 */
using System.Diagnostics.CodeAnalysis;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class UIReceivedCurrencyFlyoff : MonoBehaviour
{
    private const float destroyAfterTime = 2f;

    [SerializeField]
    private Text text;

    [SerializeField]
    private TSEffectsGroup effectGroup;

    [SuppressMessage("ReSharper", "FormatStringProblem", Justification = "LocaLint false positive on null check.")]
    public void PlayInstance(Color color, int amount, string format = null)
    {
        GUIUtil.SetTextColor(text, color);
        var amountString = GUIUtil.CalculateNumberString(amount);
        // A given format receives the amount string as {0}, so "+{0}" shows a plus sign before the
        // amount.
        if (format == null)
        {
            GUIUtil.SetText(text, amountString);
        }
        else
        {
            GUIUtil.SetText(text, string.Format(format, amountString));
        }
        
        effectGroup.Play(true);
            
        Destroy(gameObject, destroyAfterTime);
    }
}
