/// <summary>
/// Base for extras attached to a board object, namely passive skills and gear effects. Constructing
/// any subclass stores the owner and registers the addition on it through AddAddition, so creating
/// one is enough to attach it. The static AddPassive_* helpers are thin factories used by game code
/// and by the save-data loaders. Chance-based skills have a float overload that converts through
/// MathUtils.FloatToByteChanceValue and then calls the Byte overload. Save loaders call the Byte
/// overload directly with the stored byte, so the value is not converted a second time. Gear
/// factories take a gearIndex instead of a chance or an unlock flag.
/// </summary>
public abstract class BoardObjectAddition
{
    #region Members

    /// <summary>
    /// Owner, set once in the constructor. Subclasses read it in Trigger to reach the player.
    /// </summary>
    public BoardObject boardObject;

    #endregion
    #region Methods

    public BoardObjectAddition(BoardObject boardObject)
    {
        this.boardObject = boardObject;

        // The field is assigned before AddAddition, so the owner receives an addition that is
        // already linked back to it. Because this runs inside the base constructor, registration
        // happens before the subclass constructor body sets its own fields.
        boardObject.AddAddition(this);
    }

    /// <summary>
    /// Each subclass returns its matching save-data type, whose LoadSaveData rebuilds the addition
    /// through one of the static factories below.
    /// </summary>
    public abstract AdditionSaveData CreateSaveData();

    /// <summary>
    /// Default for non-gear additions: no gear index ever matches. GearAddition overrides this to
    /// compare its stored index.
    /// </summary>
    public virtual bool DoesGearIndexMatch(int gearIndex)
    {
        return false;
    }
    
    /// <summary>
    /// Called when the addition's effect fires. Many subclasses leave it empty, while some gear
    /// effects spend a use of the matching gear.
    /// </summary>
    public abstract void Trigger();
    #endregion
    #region Static

    /// <summary>
    /// The payout stays a float and is passed on unchanged, unlike the chance-based skills.
    /// </summary>
    public static PassiveHoldUp AddPassive_Holdup(BoardObject boardObject, bool unlocked, float payoutPercentage)
    {
        return new PassiveHoldUp(boardObject, unlocked, payoutPercentage);
    }

    /// <summary>
    /// A float chance goes through FloatToByteChanceValue once and then takes the same path as a
    /// byte loaded from save data.
    /// </summary>
    public static PassiveNotorious AddPassive_Notorious(BoardObject boardObject, bool unlocked, float notoriousChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(notoriousChance);

        return AddPassive_NotoriousByte(boardObject, unlocked, chance);
    }

    /// <summary>
    /// Entry point for PassiveNotoriousSaveData.LoadSaveData, which already holds the converted
    /// byte.
    /// </summary>
    public static PassiveNotorious AddPassive_NotoriousByte(BoardObject boardObject, bool unlocked, byte notoriousChance)
    {
        return new PassiveNotorious(boardObject, unlocked, notoriousChance);
    }

    public static PassiveThickSkin AddPassive_ThickSkin(BoardObject boardObject, bool unlocked, float survivalChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(survivalChance);

        return AddPassive_ThickSkinByte(boardObject, unlocked, chance);
    }

    public static PassiveThickSkin AddPassive_ThickSkinByte(BoardObject boardObject, bool unlocked, byte survivalChance)
    {
        return new PassiveThickSkin(boardObject, unlocked, survivalChance);
    }

    /// <summary>
    /// PassiveReflexes stores the chance passed here as its reflexChance field.
    /// </summary>
    public static PassiveReflexes AddPassive_Reflexes(BoardObject boardObject, bool unlocked, float survivalChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(survivalChance);

        return AddPassive_ReflexesByte(boardObject, unlocked, chance);
    }

    public static PassiveReflexes AddPassive_ReflexesByte(BoardObject boardObject, bool unlocked, byte survivalChance)
    {
        return new PassiveReflexes(boardObject, unlocked, survivalChance);
    }

    /// <summary>
    /// Takes only the unlock flag, because PassiveIntimidate holds no other value.
    /// </summary>
    public static PassiveIntimidate AddPassive_Intimidate(BoardObject boardObject, bool unlocked)
    {
        return new PassiveIntimidate(boardObject, unlocked);
    }

    public static PassiveLightFoot AddPassive_LightFoot(BoardObject boardObject, bool unlocked, float avoidChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(avoidChance);

        return AddPassive_LightFootByte(boardObject, unlocked, chance);
    }

    public static PassiveLightFoot AddPassive_LightFootByte(BoardObject boardObject, bool unlocked, byte avoidChance)
    {
        return new PassiveLightFoot(boardObject, unlocked, avoidChance);
    }

    /// <summary>
    /// The turn count is a short and is passed straight through, with no chance conversion.
    /// </summary>
    public static PassiveOutOfSight AddPassive_OutOfSight(BoardObject boardObject, bool unlocked, short turnOutOfSight)
    {
        return new PassiveOutOfSight(boardObject, unlocked, turnOutOfSight);
    }

    /// <summary>
    /// The extra arrow count is passed through as a short.
    /// </summary>
    public static PassiveFletcher AddPassive_Fletcher(BoardObject boardObject, bool unlocked, short extraArrows)
    {
        return new PassiveFletcher(boardObject, unlocked, extraArrows);
    }

    public static PassiveFastFingers AddPassive_FastFingers(BoardObject boardObject, bool unlocked, float reloadChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(reloadChance);

        return AddPassive_FastFingersByte(boardObject, unlocked, chance);
    }

    public static PassiveFastFingers AddPassive_FastFingersByte(BoardObject boardObject, bool unlocked, byte reloadChance)
    {
        return new PassiveFastFingers(boardObject, unlocked, reloadChance);
    }

    public static PassiveAnimalWhisperer AddPassive_AnimalWhisperer(BoardObject boardObject, bool unlocked, float preventChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(preventChance);

        return AddPassive_AnimalWhispererByte(boardObject, unlocked, chance);
    }

    public static PassiveAnimalWhisperer AddPassive_AnimalWhispererByte(BoardObject boardObject, bool unlocked, byte preventChance)
    {
        return new PassiveAnimalWhisperer(boardObject, unlocked, preventChance);
    }

    public static PassiveStockpile AddPassive_Stockpile(BoardObject boardObject, bool unlocked, float pickupChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(pickupChance);

        return AddPassive_StockpileByte(boardObject, unlocked, chance);
    }

    public static PassiveStockpile AddPassive_StockpileByte(BoardObject boardObject, bool unlocked, byte pickupChance)
    {
        return new PassiveStockpile(boardObject, unlocked, pickupChance);
    }

    public static PassiveSwindle AddPassive_Swindle(BoardObject boardObject, bool unlocked, float swindleChance)
    {
        byte chance = MathUtils.FloatToByteChanceValue(swindleChance);

        return AddPassive_SwindleByte(boardObject, unlocked, chance);
    }

    public static PassiveSwindle AddPassive_SwindleByte(BoardObject boardObject, bool unlocked, byte swindleChance)
    {
        return new PassiveSwindle(boardObject, unlocked, swindleChance);
    }

    /// <summary>
    /// Gear factories take the gear index that DoesGearIndexMatch compares against and that Trigger
    /// uses to find the item in the player's gear list.
    /// </summary>
    public static PassiveEagleFeather AddPassive_EagleFeather(BoardObject boardObject, int gearIndex)
    {
        return new PassiveEagleFeather(boardObject, gearIndex);
    }

    public static PassiveSaddle AddPassive_Saddle(BoardObject boardObject, int gearIndex)
    {
        return new PassiveSaddle(boardObject, gearIndex);
    }

    public static PassiveSmellingSalts AddPassive_SmellingSalts(BoardObject boardObject, int gearIndex)
    {
        return new PassiveSmellingSalts(boardObject, gearIndex);
    }

    public static PassiveSnakeBiteKit AddPassive_SnakeBiteKit(BoardObject boardObject, int gearIndex)
    {
        return new PassiveSnakeBiteKit(boardObject, gearIndex);
    }

    public static PassiveCarrot AddPassive_Carrot(BoardObject boardObject, int gearIndex)
    {
        return new PassiveCarrot(boardObject, gearIndex);
    }

    public static PassiveSplint AddPassive_Splint(BoardObject boardObject, int gearIndex)
    {
        return new PassiveSplint(boardObject, gearIndex);
    }

    public static PassiveBrassKnuckles AddPassive_BrassKnuckles(BoardObject boardObject, int gearIndex)
    {
        return new PassiveBrassKnuckles(boardObject, gearIndex);
    }

    /// <summary>
    /// The only factory with neither an unlock flag nor a gear index, since PassiveMeatSlab derives
    /// directly from BoardObjectAddition.
    /// </summary>
    public static PassiveMeatSlab AddPassive_MeatSlab(BoardObject boardObject)
    {
        return new PassiveMeatSlab(boardObject);
    }

    public static PassiveQuickDrawGloves AddPassive_QuickDrawGloves(BoardObject boardObject, int gearIndex)
    {
        return new PassiveQuickDrawGloves(boardObject, gearIndex);
    }

    #endregion
}
