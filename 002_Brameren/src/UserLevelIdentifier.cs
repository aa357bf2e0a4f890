using IdentifierExtensions;

/// <summary>
/// A player rank; the value is the rank number, and the sheet names each row by that number.
/// </summary>
public enum UserLevelIdentifier
{
	[Identifier("1")]
	Rank1 = 1,
	[Identifier("2")]
	Rank2 = 2,
	[Identifier("3")]
	Rank3 = 3,
	[Identifier("4")]
	Rank4 = 4,
	[Identifier("5")]
	Rank5 = 5,
	[Identifier("6")]
	Rank6 = 6,
	[Identifier("7")]
	Rank7 = 7,
	[Identifier("8")]
	Rank8 = 8,
	[Identifier("9")]
	Rank9 = 9,
	[Identifier("10")]
	Rank10 = 10,
	[Identifier("11")]
	Rank11 = 11,
	[Identifier("12")]
	Rank12 = 12,
	[Identifier("13")]
	Rank13 = 13,
	[Identifier("14")]
	Rank14 = 14,
	[Identifier("15")]
	Rank15 = 15,
	[Identifier("16")]
	Rank16 = 16,
	[Identifier("17")]
	Rank17 = 17,
	[Identifier("18")]
	Rank18 = 18,
	[Identifier("19")]
	Rank19 = 19,
	[Identifier("20")]
	Rank20 = 20
}
