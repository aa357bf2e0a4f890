/// <summary>
/// Town tier groups; Expedition, the only member, is also the default zero.
/// </summary>
public enum TownTierCategory { Expedition = 0 }
