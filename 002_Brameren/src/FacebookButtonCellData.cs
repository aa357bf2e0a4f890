/// <summary>
/// Row data with an empty title key, created unlocked.
/// </summary>
public class FacebookButtonCellData : BaseSettingCellData {
    public FacebookButtonCellData() : base(string.Empty) {
    }
}
