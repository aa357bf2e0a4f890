/*
 * Shows the bound player's gear in a slot strip and lets the player pick one active gear item.
 * InstantiateUI creates two copies of the slot prefab: the main strip, and a minimal copy that
 * sits over the chosen cell while a gear item is selected. Selection runs through each
 * ActiveGear's own selected flag: a cell click sets the flag, OnValueChanged_ActiveGear_Selected
 * copies it into selectedGear, and OnValueChanged_SelectedGear shows or hides the overlay. Gear
 * use and disable events update the remaining-use counts and the strip.
 */
using System.Collections.Generic;
using LinqExtensions;
using FENRIREX;
using UnityEngine;

public class IngameGearView : EventDrivenUI<PlayerObject>
{
    [SerializeField]
    private Transform gearSlotsViewParent;

    [SerializeField]
    private GearSlotsView gearSlotsViewPrefab;

    [SerializeField]
    private GameObject gearHighlightOverlay;

    private GearSlotsView gearSlotsViewInstance;
    private GearSlotsView gearSlotsViewSelectionInstance;

    private List<DynamicGearData> gearInfos;
    private EventVariable<IngameGearView, ActiveGear> selectedGear;
        
    private bool allowSelect = false;

    /// <summary>
    /// Turning selection off clears the current gear's flag first and then selectedGear, so both
    /// the gear and the overlay end up deselected. Turning it on selects nothing.
    /// </summary>
    public bool AllowSelect
    {
        get
        {
            return allowSelect;
        }
        set
        {
            if (value == false)
            {
                if (selectedGear.value != null)
                {
                    selectedGear.value.selected.value = false;
                }

                selectedGear.value = null;
            }

            allowSelect = value;
        }
    }

    protected override void InstantiateUI(PlayerObject value)
    {
        gearInfos = new List<DynamicGearData>();
        // selectedGear exists only after this runs, and the AllowSelect setter and the selection
        // handlers read it.
        selectedGear = new EventVariable<IngameGearView, ActiveGear>(this, null, false);
        selectedGear.onValueChange += OnValueChanged_SelectedGear;

        gearSlotsViewInstance = Instantiate(gearSlotsViewPrefab, gearSlotsViewParent);
        gearSlotsViewInstance.OnGearSlotCellSelect += OnGearSlotCellSelect;

        gearSlotsViewSelectionInstance = Instantiate(gearSlotsViewPrefab, gearSlotsViewParent);
        gearSlotsViewSelectionInstance.OnGearSlotCellSelect += OnSelectionGearSlotCellSelect;
    }

    /// <summary>
    /// An old value hides the selection copy and the overlays. A new value shows them again, fills
    /// the minimal copy with only that gear, and moves it onto that gear's cell in the main strip.
    /// </summary>
    private void OnValueChanged_SelectedGear(IngameGearView source, ActiveGear oldValue, ActiveGear newValue)
    {
        if(oldValue != null)
        {
            GUIUtil.SetActive(gearSlotsViewSelectionInstance.gameObject, false);
            GUIUtil.SetActive(gearHighlightOverlay, false);
            gearSlotsViewInstance.SetOverlay(false);
        }

        if(newValue != null)
        {
            GUIUtil.SetActive(gearSlotsViewSelectionInstance.gameObject, true);

            GUIUtil.SetActive(gearHighlightOverlay, true);
            gearSlotsViewInstance.SetOverlay(true);

            gearSlotsViewSelectionInstance.GenerateSlotView(GearSlotViewMode.Minimal, new DynamicGearData(newValue));


            Vector3 cellLocation = gearSlotsViewInstance.GetCellTransformLocations(newValue.gearIdentifier);

            (gearSlotsViewSelectionInstance.transform as RectTransform).position = cellLocation;
        }
    }

    /// <summary>
    /// Clears selectedGear only when the flag being turned off belongs to the gear currently
    /// selected; a flag turned on replaces the selection.
    /// </summary>
    private void OnValueChanged_ActiveGear_Selected(ActiveGear source, bool oldValue, bool newValue)
    {
        if(oldValue == true && selectedGear.value == source)
        {
            selectedGear.value = null;
        }

        if(newValue == true)
        {
            selectedGear.value = source;
        }
    }

    /// <summary>
    /// Subscribes to each gear's use and disable events, and for active gear to its selected flag.
    /// It then builds the main strip, passing the literal 5, and starts with the selection copy and
    /// highlight hidden.
    /// </summary>
    protected override void CreateUI(PlayerObject newValue)
    {
        gearInfos.Clear();

        foreach(BaseGear g in newValue.gears)
        {
            g.onGearUsed += OnGearUsed;
            g.onGearDisabled += OnGearDisabled;

            if(g is ActiveGear)
            {
                ActiveGear ag = g as ActiveGear;
                ag.selected.onValueChange += OnValueChanged_ActiveGear_Selected;
            }

            DynamicGearData dg = new DynamicGearData(g);
            gearInfos.Add(dg);
        }

        gearSlotsViewInstance.GenerateSlotView(GearSlotViewMode.GameplayState, 5, newValue.classData.playerClass, newValue.classData.rarity, gearInfos);

        GUIUtil.SetActive(gearSlotsViewSelectionInstance.gameObject, false);
        GUIUtil.SetActive(gearHighlightOverlay, false);
        gearSlotsViewInstance.SetOverlay(false);
    }

    private void OnGearDeselected(PlayerObject playerObject, BaseGear baseGear)
    {
        selectedGear.value.selected.value = false;
    }

    /// <summary>
    /// Removes the same handlers CreateUI added, so the old player's gear no longer calls into this
    /// view.
    /// </summary>
    protected override void ClearUI(PlayerObject oldValue)
    {
        foreach(BaseGear g in oldValue.gears)
        {
            g.onGearUsed -= OnGearUsed;
            g.onGearDisabled -= OnGearDisabled;

            if(g is ActiveGear)
            {
                ActiveGear ag = g as ActiveGear;
                ag.selected.onValueChange -= OnValueChanged_ActiveGear_Selected;
            }
        }

        selectedGear.value = null;
        gearInfos.Clear();
    }

    /// <summary>
    /// Ignores clicks while selection is off, on cells with no matching gear, and on gear that is
    /// not ActiveGear; otherwise it only sets the flag and lets the handlers update the selection.
    /// </summary>
    private void OnGearSlotCellSelect(int slotIndex)
    {
        if(AllowSelect == false)
        {
            return;
        }

        GearIdentifier gearIdentifier = gearSlotsViewInstance.GetGearAtSlotIndex(slotIndex);

        DynamicGearData dg = gearInfos.FindSafe(i => i.baseGear.gearIdentifier == gearIdentifier);

        if(dg == null)
        {
            return;
        }

        ActiveGear ag = dg.baseGear as ActiveGear;

        if(ag == null)
        {
            return;
        }

        ag.selected.value = true;
    }

    /// <summary>
    /// Any click on the selection copy deselects the current gear, whichever cell was hit.
    /// </summary>
    private void OnSelectionGearSlotCellSelect(int slotIndex)
    {
        selectedGear.value.selected.value = false;
    }

    private void OnGearDisabled(PlayerObject playerObject, BaseGear gear)
    {
        GearIdentifier gearIdent = gear.gearIdentifier;

        gearSlotsViewInstance.HandleGearUsed(gearIdent);
    }

    /// <summary>
    /// A count of -1 means unlimited and is never decremented. When a count reaches 0 on the
    /// selected gear, for example 1 going to 0, the selection is dropped.
    /// </summary>
    private void OnGearUsed(PlayerObject playerObject, BaseGear gear)
    {
        DynamicGearData dg = gearInfos.FindSafe(i => i.baseGear == gear);

        if(dg.usesRemaining != -1)
        {
            dg.usesRemaining--;
        }

        if(dg.usesRemaining == 0 && selectedGear.value == gear)
        {
            selectedGear.value = null;
        }

        GearIdentifier gearIdent = gear.gearIdentifier;

        gearSlotsViewInstance.HandleGearUsed(gearIdent);
    }
}
