/// <summary>
/// Holder that pairs the board object responsible for an interaction with its action settings
/// identifier and extra string arguments; the constructor stores them unchanged.
/// </summary>
public class InteractionData {
    public BoardObject responsibleInteractor;
    public ActionSettingsIdentifier actionSettingsIdentifier;
    public string[] extraData;

    public InteractionData(
        BoardObject responsibleInteractor,
        ActionSettingsIdentifier actionSettingsIdentifier,
        string[] extraData
    ) {
        this.responsibleInteractor = responsibleInteractor;
        this.actionSettingsIdentifier = actionSettingsIdentifier;
        this.extraData = extraData;
    }
}
