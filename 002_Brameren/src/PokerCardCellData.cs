/// <summary>
/// Grid cell state: held card plus availability and empty-cell flags.
/// </summary>
public struct PokerCardCellData
{
	public Card card;
	public bool available;
	public bool emptyCell;
}
