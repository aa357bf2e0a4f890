/// <summary>
/// Row data with an empty title key, created unlocked.
/// </summary>
public class TwitterWebsiteCellData : BaseSettingCellData {
    
    public TwitterWebsiteCellData() : base(string.Empty) {
    }
    
}
