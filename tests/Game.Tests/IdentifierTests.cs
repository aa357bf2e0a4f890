using IdentifierExtensions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Data sheet rows name enum members by their [Identifier] text; the records parse them through these.</summary>
	public class IdentifierTests
	{
		[Fact]
		public void IdentifierTextParsesToItsMemberAndBack()
		{
			Assert.Equal(CardValueType.Jack, "JACK".ParseIdentifierEnum<CardValueType>());
			Assert.Equal("10", CardValueType.Ten.GetIdentifier());
			Assert.False("joker".TryParseIdentifierEnum(out CardValueType _));
		}

		[Fact]
		public void CollectionParsesEachPieceAndLeavesBadOnesDefault()
		{
			"Rare, Epic,bogus".TryParseStringToIdentifierCollection(out CardRarityIdentifier[] parsed);
			Assert.Equal(new[] { CardRarityIdentifier.Rare, CardRarityIdentifier.Epic, default(CardRarityIdentifier) }, parsed);
		}
	}
}
