/// <summary>
/// Base for gear-driven acts; stores which of the player's gears was used.
/// </summary>
public abstract class SaveableGearAct : NewSaveableBoardAct {
    public int gearIndex;

    public SaveableGearAct(BoardObject boardObject, int gearIndex) : base(boardObject) {
        this.gearIndex = gearIndex;
    }
}
