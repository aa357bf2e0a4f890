/// <summary>
/// A row of a town table (store, bank): a TownBannerCellData or a table's own row data.
/// </summary>
public interface ITownCellData
{
}
