/*
 * Builds a row of gear slot cells and fills them from a list of gear, where each gear takes as
 * many adjacent slots as its size. GenerateSlotView creates or reuses the cells and resets slot
 * data, then UpdateGearSelection lays out the gear and initializes each cell. The cap on slots to
 * fill comes from the owner class's upgrade data when a class is set, otherwise the cell count,
 * and in gameplay modes it is also capped by the total size of the given gear. Cell presses are
 * forwarded through two events carrying the slot index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GearSlotsView : MonoBehaviour
{
  [SerializeField]
  private GearSlotViewSubCell subCellPrefab;
  [SerializeField]
  private HorizontalLayoutGroup layoutGroup;
  [SerializeField]
  private RectTransform parent;
  private bool currentOverlayState;
  private GearSlotViewMode currentViewMode;
  private PlayerClassIdentifier ownerClassId;
  private CardRarityIdentifier ownerRarityId;
  private List<GearSlotViewSubCell> cellInstances = new List<GearSlotViewSubCell>();
  private List<GearSelectEquipmentData> equipmentData = new List<GearSelectEquipmentData>();
  /// <summary>
  /// Same list reference last passed in, reused when only the view mode changes.
  /// </summary>
  private List<DynamicGearData> latestDynamicGearData = new List<DynamicGearData>();

  public event Action<int> OnGearSlotCellSelect;

  public event Action<int> OnGearSlotCellRemove;

  public void GenerateSlotView(GearSlotViewMode initialViewMode, DynamicGearData dynamicGearData)
  {
    int gearSize = DataManager.GearModel.GetGearSize(dynamicGearData.gearIdentifier);
    // Single-gear preview: slots equal the gear's size and, with class None, every cell may be
    // filled.
    this.GenerateSlotView(initialViewMode, gearSize, PlayerClassIdentifier.None, CardRarityIdentifier.None, new List<DynamicGearData>() { dynamicGearData });
  }

  public void GenerateSlotView(GearSlotViewMode viewMode, int totalSlots, PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarityIdentifier, List<DynamicGearData> dynamicGearData)
  {
    this.ownerClassId = classIdentifier;
    this.ownerRarityId = rarityIdentifier;
    // Cells are recreated only when the count changes; otherwise existing cells and their handlers
    // are kept.
    if (this.cellInstances.Count != totalSlots)
    {
      foreach (GearSlotViewSubCell cellInstance in this.cellInstances)
        UnityEngine.Object.Destroy(cellInstance.gameObject);
      this.cellInstances.Clear();
      for (int index = 0; index < totalSlots; ++index)
      {
        GearSlotViewSubCell gearSlotViewSubCell = UnityEngine.Object.Instantiate<GearSlotViewSubCell>(this.subCellPrefab, this.parent);
        gearSlotViewSubCell.OnSelectPressed += new Action<int>(this.OnPressGearSlotSelect);
        gearSlotViewSubCell.OnRemovePressed += new Action<int>(this.OnPressGearSlotRemove);
        this.cellInstances.Add(gearSlotViewSubCell);
      }
      // Walking backwards and moving each to last reverses sibling order, e.g. A,B,C becomes
      // C,B,A, so lower-index cells draw on top in Unity UI.
      for (int index = this.cellInstances.Count - 1; index >= 0; --index)
        this.cellInstances[index].transform.SetAsLastSibling();
    }
    this.equipmentData = new List<GearSelectEquipmentData>(totalSlots);
    while (this.equipmentData.Count < totalSlots)
      this.equipmentData.Add(new GearSelectEquipmentData(this.ownerClassId, this.ownerRarityId, new DynamicGearData(GearIdentifier.None), 0, -1));
    this.currentViewMode = viewMode;
    this.UpdateGearSelection(dynamicGearData);
  }

  public void UpdateSlotViewMode(GearSlotViewMode mode)
  {
    if (this.currentViewMode == mode)
      return;
    this.currentViewMode = mode;
    this.UpdateGearSelection(this.latestDynamicGearData);
  }

  public void SetOverlay(bool state)
  {
    this.currentOverlayState = state;
    for (int index = 0; index < this.cellInstances.Count; ++index)
      this.cellInstances[index].SetOverlay(state);
  }

  public void HandleGearUsed(GearIdentifier usedGear)
  {
    foreach (GearSlotViewSubCell cellInstance in this.cellInstances)
    {
      if (cellInstance.GetGearIdentifier() == usedGear)
        cellInstance.HandleGearUsed();
    }
  }

  private void UpdateGearSelection(List<DynamicGearData> dynamicGearData)
  {
    this.latestDynamicGearData = dynamicGearData;
    if (this.cellInstances.Count == 0)
      return;
    // Gear is placed in list order; a gear that would pass slotsToEquip is skipped but smaller
    // later gear can still fit, e.g. cap 3 with sizes 2,2,1 fills slots 0-1 with the first and
    // slot 2 with the third.
    int slotsToEquip = this.GetMaximumGearSlotsToEquip(dynamicGearData);
    int nextSlot = 0;
    foreach (DynamicGearData gearData in dynamicGearData)
    {
      int gearSize = DataManager.GearModel.GetGearSize(gearData.gearIdentifier);
      if (nextSlot + gearSize <= slotsToEquip)
      {
        for (int index = 0; index < gearSize; ++index)
        {
          this.equipmentData[nextSlot].Set(this.ownerClassId, this.ownerRarityId, gearData, gearSize, index);
          ++nextSlot;
        }
      }
    }
    // Clears the rest of the capped range; only indices below slotsToEquip are written, and these
    // must stay within equipmentData's length.
    for (int index = nextSlot; index < slotsToEquip; ++index)
      this.equipmentData[index].Set(this.ownerClassId, this.ownerRarityId, new DynamicGearData(GearIdentifier.None), 0, -1);
    bool hasNullCell = false;
    for (int index = 0; index < this.cellInstances.Count; ++index)
    {
      // Unity's overloaded == also reports destroyed objects as null.
      if (this.cellInstances[index] == null || this.cellInstances[index].gameObject == null)
      {
        hasNullCell = true;
        break;
      }
    }
    if (hasNullCell)
    {
      Debug.LogWarning("UpdateGearSelection: Detected at least one null entry in cellInstances, this likely means function was called after/during scene switch.");
    }
    else
    {
      // Undoes the reversal so the layout group positions cells in index order.
      for (int index = this.cellInstances.Count - 1; index >= 0; --index)
        this.cellInstances[index].transform.SetAsFirstSibling();
      this.layoutGroup.enabled = true;
      for (int index = 0; index < this.cellInstances.Count; ++index)
      {
        GearSlotViewSubCell gearSlotViewSubCell = this.cellInstances[index];
        // True only for an inner cell whose index equals slotsToEquip, e.g. with 5 cells a cap of
        // 3 marks cell 3, while a cap of 4 marks none because cell 4 is last.
        bool canFit = index != 0 && index < this.cellInstances.Count - 1 && index == slotsToEquip;
        gearSlotViewSubCell.Init(this.currentViewMode, this.equipmentData[index], slotsToEquip, this.cellInstances.Count, index, canFit);
        gearSlotViewSubCell.SetOverlay(this.currentOverlayState);
      }
      // Positions are computed once with the layout group on, then it is turned off so restoring
      // the reversed draw order does not move cells.
      LayoutRebuilder.ForceRebuildLayoutImmediate(this.parent);
      this.layoutGroup.enabled = false;
      for (int index = this.cellInstances.Count - 1; index >= 0; --index)
        this.cellInstances[index].transform.SetAsLastSibling();
    }
  }

  private int GetMaximumGearSlotsToEquip(List<DynamicGearData> dynamicGearData)
  {
    int maxSlots = this.cellInstances.Count;
    if (this.ownerClassId != PlayerClassIdentifier.None)
      maxSlots = DataManager.ClassUpgradeModel.GetGearSlots(this.ownerClassId, this.ownerRarityId);
    // In gameplay modes the cap cannot exceed the gear's total size, e.g. 4 class slots with gear
    // sizes 1 and 2 give 3.
    if (this.currentViewMode == GearSlotViewMode.GameplayState || this.currentViewMode == GearSlotViewMode.GameplayPreparation)
    {
      int gearSlotsUsed = 0;
      foreach (DynamicGearData gearData in dynamicGearData)
        gearSlotsUsed += DataManager.GearModel.GetGearSize(gearData.gearIdentifier);
      if (maxSlots > gearSlotsUsed)
        maxSlots = gearSlotsUsed;
    }
    return maxSlots;
  }

  public void OnPressGearSlotSelect(int slot)
  {
    // Forwards a cell press only if something is subscribed.
    if (this.OnGearSlotCellSelect == null)
      return;
    this.OnGearSlotCellSelect(slot);
  }

  public void OnPressGearSlotRemove(int slot)
  {
    if (this.OnGearSlotCellRemove == null)
      return;
    this.OnGearSlotCellRemove(slot);
  }

  public GearIdentifier GetGearAtSlotIndex(int slotIndex)
  {
    // Out-of-range indices return None rather than throwing.
    if (slotIndex < 0 || slotIndex >= this.cellInstances.Count)
      return GearIdentifier.None;
    return this.cellInstances[slotIndex].GetGearIdentifier();
  }

  public RectTransform GetSlotTooltipTransform(int slotIndex)
  {
    if (slotIndex < 0 || slotIndex >= this.cellInstances.Count)
      return null;
    return this.cellInstances[slotIndex].GetSlotTooltipTransform();
  }

  /// <summary>
  /// Averages world positions of all cells holding the gear, e.g. cells at x 10 and 30 give x 20;
  /// with no match it returns Vector3.zero.
  /// </summary>
  public Vector3 GetCellTransformLocations(GearIdentifier gearIdentifier)
  {
    Vector3 positionSum = Vector3.zero;
    int matchCount = 0;
    foreach (GearSlotViewSubCell cellInstance in this.cellInstances)
    {
      if (cellInstance.GetGearIdentifier() == gearIdentifier)
      {
        ++matchCount;
        positionSum += cellInstance.transform.position;
      }
    }
    if (matchCount > 0)
      positionSum /= matchCount;
    return positionSum;
  }
}
