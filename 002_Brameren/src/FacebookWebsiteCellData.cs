/// <summary>
/// Row data with an empty title key, created unlocked.
/// </summary>
public class FacebookWebsiteCellData : BaseSettingCellData {
    
    public FacebookWebsiteCellData() : base(string.Empty) {
    }
    
}
