/*
 * Describes what one gear slot cell shows: the owning class and rarity, the gear occupying it,
 * that gear's size in slots and this cell's position within it.
 */
using System;

[Serializable]
public class GearSelectEquipmentData
{
  public PlayerClassIdentifier classIdentifier;
  public CardRarityIdentifier rarityIdentifier;
  public DynamicGearData dynamicGearData;
  public int gearSlotSize;
  /// <summary>
  /// Index within the gear, from 0 to gearSlotSize - 1; GearSlotsView uses -1 with size 0 for an
  /// empty slot.
  /// </summary>
  public int equipSlotIndex;

  public GearSelectEquipmentData(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarityIdentifier, DynamicGearData dynamicGearData, int gearSlotSize, int equipSlotIndex)
  {
    this.classIdentifier = classIdentifier;
    this.rarityIdentifier = rarityIdentifier;
    this.dynamicGearData = dynamicGearData;
    this.gearSlotSize = gearSlotSize;
    this.equipSlotIndex = equipSlotIndex;
  }

  /// <summary>
  /// Overwrites in place, so GearSlotsView can reuse the same instances on every refresh.
  /// </summary>
  public void Set(PlayerClassIdentifier classIdentifier, CardRarityIdentifier rarityIdentifier, DynamicGearData dynamicGearData, int gearSlotSize, int equipSlotIndex)
  {
    this.classIdentifier = classIdentifier;
    this.rarityIdentifier = rarityIdentifier;
    this.dynamicGearData = dynamicGearData;
    this.gearSlotSize = gearSlotSize;
    this.equipSlotIndex = equipSlotIndex;
  }
}
