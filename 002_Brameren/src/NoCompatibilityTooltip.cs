/*
 * Tooltip variant that fills a grid of classes unable to use the given gear.
 */
using UnityEngine;

public class NoCompatibilityTooltip : NormalTooltip
{
    [SerializeField]
    private UIToolipCompatibility compatibilityUI;

    public void UpdateCompatibilityForGear(GearIdentifier gearIdentifier)
    {
        this.compatibilityUI.SetNonCompatibleClassesForGear(gearIdentifier);
    }
}
