/*
 * Serializable record of one chosen class with its rarity, gears and death state.
 */
using UnityEngine;

[System.Serializable]
public class ClassData
{
    public bool dead;
    public int deadOrder;
    public PlayerClassIdentifier playerClass = PlayerClassIdentifier.Bandit;
    public CardRarityIdentifier rarity = CardRarityIdentifier.Common;
    public GearIdentifier[] gears = new GearIdentifier[0];

    public ClassData() { }

    public ClassData(ClassData copy)
    {
        this.playerClass = copy.playerClass;
        this.rarity = copy.rarity;
        // Cloning gives the copy its own gear array, so changing one copy's gears leaves the other
        // alone.
        this.gears = (GearIdentifier[])copy.gears.Clone();

        this.dead = copy.dead;
        this.deadOrder = copy.deadOrder;
    }
}
