/*
 * Scene-wide entry point that owns four tooltip instances. Every show path first hides whichever
 * tooltip is showing, then fills and shows one specific instance. The public static methods return
 * silently when no instance exists in the scene, so callers need no null checks. Gear and pokerbox
 * keys are built from the lower-cased enum name, while the strongbox title comes from the
 * strongbox model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITooltip : SingleSceneSingleton<UITooltip>
{
    protected override void Awake()
    {
        // HideActiveTooltips and IsShowingSourceInternal scan only this list, so a new tooltip
        // type must be added here as well.
        this.allTooltips = new List<NormalTooltip>();
        this.allTooltips.Add(this.normalTooltip);
        this.allTooltips.Add(this.noCompatibilityTooltip);
        this.allTooltips.Add(this.strongboxGuaranteedTooltip);
        this.allTooltips.Add(this.questClassTooltip);
        base.SetInstance(this);
    }

    private void ShowInternal(RectTransform anchoredTo, string title, string message, TooltipLocation tooltipLocation)
    {
        // Hides a specialized tooltip too before reusing the plain one.
        this.HideActiveTooltips();
        this.normalTooltip.Show(anchoredTo, title, message, tooltipLocation);
    }

    private void ShowGearInternal(RectTransform anchoredTo, GearIdentifier gearIdentifier)
    {
        this.HideActiveTooltips();
        // A value named Axe would yield the keys gear_axe_name and gear_axe_description.
        string text = gearIdentifier.ToString().ToLowerInvariant();
        string title = string.Format("gear_{0}_name", text);
        string message = string.Format("gear_{0}_description", text);
        // The grid is filled before Show runs its layout rebuild and records the target.
        this.noCompatibilityTooltip.UpdateCompatibilityForGear(gearIdentifier);
        this.noCompatibilityTooltip.Show(anchoredTo, title, message, TooltipLocation.Automatic);
    }

    private void ShowQuestClassInternal(RectTransform anchoredTo, PlayerClassIdentifier classIdentifier)
    {
        this.HideActiveTooltips();
        this.questClassTooltip.SetClassIdentifier(classIdentifier);
        // An empty title and message hide both text elements, leaving only the class image.
        this.questClassTooltip.Show(anchoredTo, string.Empty, string.Empty, TooltipLocation.Automatic);
    }

    private void ShowGuaranteedStrongboxTooltipInternal(RectTransform anchoredTo, StrongboxIdentifier strongboxIdentifier, StrongboxRewardsIdentifier rewardsIdentifier, TooltipLocation tooltipLocation = TooltipLocation.Automatic)
    {
        this.HideActiveTooltips();
        string text = strongboxIdentifier.ToString().ToLowerInvariant();
        string strongboxTitle = DataManager.StrongboxModel.GetStrongboxTitle(strongboxIdentifier);
        string message = string.Format("strongbox_universal_description", text);
        this.strongboxGuaranteedTooltip.UpdateGuarenteedUI(rewardsIdentifier);
        this.strongboxGuaranteedTooltip.Show(anchoredTo, strongboxTitle, message, tooltipLocation);
    }

    /// <summary>
    /// Only showing tooltips are hidden, so idle ones do not replay their out effect.
    /// </summary>
    private void HideActiveTooltips()
    {
        foreach (NormalTooltip normalTooltip in this.allTooltips)
        {
            if (normalTooltip.IsShowing)
            {
                normalTooltip.Hide();
            }
        }
    }

    /// <summary>
    /// Does nothing when the scene has no instance.
    /// </summary>
    public static void Hide()
    {
        if (!SingleSceneSingleton<UITooltip>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UITooltip>.Instance.HideActiveTooltips();
    }

    private bool IsShowingSourceInternal(RectTransform anchoredTo)
    {
        foreach (NormalTooltip normalTooltip in this.allTooltips)
        {
            if (normalTooltip.IsShowingSource(anchoredTo))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsShowingSource(RectTransform anchoredTo)
    {
        // False when the scene has no instance.
        return SingleSceneSingleton<UITooltip>.Exists && SingleSceneSingleton<UITooltip>.Instance.IsShowingSourceInternal(anchoredTo);
    }

    public static void Show(RectTransform anchoredTo, string title, string message, TooltipLocation tooltipLocation = TooltipLocation.Automatic)
    {
        if (!SingleSceneSingleton<UITooltip>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UITooltip>.Instance.ShowInternal(anchoredTo, title, message, tooltipLocation);
    }

    /// <summary>
    /// Pokerbox tooltips reuse the plain text tooltip with keys built from the enum name.
    /// </summary>
    public static void ShowPokerboxTooltip(RectTransform anchoredTo, PokerboxIdentifier pokerboxIdentifier, TooltipLocation tooltipLocation = TooltipLocation.Automatic)
    {
        if (!SingleSceneSingleton<UITooltip>.Exists)
        {
            return;
        }
        string text = pokerboxIdentifier.ToString().ToLowerInvariant();
        string title = string.Format("pokerbox_{0}_name", text);
        string message = string.Format("pokerbox_{0}_description", text);
        SingleSceneSingleton<UITooltip>.Instance.ShowInternal(anchoredTo, title, message, tooltipLocation);
    }

    public static void ShowGearTooltip(RectTransform anchoredTo, GearIdentifier gearIdentifier)
    {
        if (!SingleSceneSingleton<UITooltip>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UITooltip>.Instance.ShowGearInternal(anchoredTo, gearIdentifier);
    }

    public static void ShowQuestClassTooltip(RectTransform anchoredTo, PlayerClassIdentifier classIdentifier)
    {
        if (!SingleSceneSingleton<UITooltip>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UITooltip>.Instance.ShowQuestClassInternal(anchoredTo, classIdentifier);
    }

    public static void ShowGuaranteedStrongboxTooltip(RectTransform anchoredTo, StrongboxIdentifier strongboxIdentifier, StrongboxRewardsIdentifier rewardsIdentifier, TooltipLocation tooltipLocation = TooltipLocation.Automatic)
    {
        if (!SingleSceneSingleton<UITooltip>.Exists)
        {
            return;
        }
        SingleSceneSingleton<UITooltip>.Instance.ShowGuaranteedStrongboxTooltipInternal(anchoredTo, strongboxIdentifier, rewardsIdentifier, tooltipLocation);
    }

    [SerializeField]
    private NormalTooltip normalTooltip;

    [SerializeField]
    private NoCompatibilityTooltip noCompatibilityTooltip;

    [SerializeField]
    private StrongboxGuarenteedTooltip strongboxGuaranteedTooltip;

    [SerializeField]
    private QuestClassTooltip questClassTooltip;

    private List<NormalTooltip> allTooltips;
}
