/*
 * Button hook that shows the shared text tooltip on press, using a target rect, localization keys
 * and a placement set in the inspector.
 */
using UnityEngine;

public class TooltipShower : MonoBehaviour
{
    public void OnPress_Tooltip()
    {
        UITooltip.Show(this.tooltipLocation, this.tooltipTitleKey, this.tooltipDescriptionKey, this.location);
    }

    [SerializeField]
    private RectTransform tooltipLocation;

    [SerializeField]
    private string tooltipTitleKey;

    [SerializeField]
    private string tooltipDescriptionKey;

    [SerializeField]
    private TooltipLocation location;
}
