/*
 * Banner choices valued 0 to 2 with upper-case labels; None, at 0, is the default.
 */
using IdentifierExtensions;

public enum InsideBannerType
{
	[Identifier("NONE")]
	None,

	[Identifier("MOSTPOPULAR")]
	MostPopular,

	[Identifier("BESTVALUE")]
	BestValue
}
