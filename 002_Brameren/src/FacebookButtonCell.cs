/// <summary>
/// Row with no extra behaviour over the generic settings cell.
/// </summary>
public class FacebookButtonCell : SettingCell<FacebookButtonCellData> {

}
