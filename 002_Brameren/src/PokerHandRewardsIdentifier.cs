/*
 * Reward keys for poker hands, each a short whose thousands part is the hand's value in
 * PokerHandsIdentifier and whose last digits are a tier counted from 1. For example Flush-3 is 5 ×
 * 1000 + 3 = 5003. Each entry's identifier string has the form Hand-Tier, while the member name
 * drops the hyphen. No member is 0, so an unassigned field matches no entry. Straight has 11
 * tiers, Flush and StraightFlush 12, and every other hand 10.
 */
using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum PokerHandRewardsIdentifier : short
{
	/// <summary>
	/// OnePair, rank 1: tiers 1001 to 1010; an eleventh tier would take 1011 and still stay clear
	/// of TwoPair at 2001.
	/// </summary>
	[IdentifierExtensions.Identifier("OnePair-1")]
	OnePair1=1001,
	[IdentifierExtensions.Identifier("OnePair-2")]
	OnePair2=1002,
	[IdentifierExtensions.Identifier("OnePair-3")]
	OnePair3=1003,
	[IdentifierExtensions.Identifier("OnePair-4")]
	OnePair4=1004,
	[IdentifierExtensions.Identifier("OnePair-5")]
	OnePair5=1005,
	[IdentifierExtensions.Identifier("OnePair-6")]
	OnePair6=1006,
	[IdentifierExtensions.Identifier("OnePair-7")]
	OnePair7=1007,
	[IdentifierExtensions.Identifier("OnePair-8")]
	OnePair8=1008,
	[IdentifierExtensions.Identifier("OnePair-9")]
	OnePair9=1009,
	[IdentifierExtensions.Identifier("OnePair-10")]
	OnePair10=1010,
	/// <summary>
	/// TwoPair is rank 2 in PokerHandsIdentifier, so its tiers start at 2001; tier 10 is 2 × 1000 +
	/// 10 = 2010.
	/// </summary>
	[IdentifierExtensions.Identifier("TwoPair-1")]
	TwoPair1=2001,
	[IdentifierExtensions.Identifier("TwoPair-2")]
	TwoPair2=2002,
	[IdentifierExtensions.Identifier("TwoPair-3")]
	TwoPair3=2003,
	[IdentifierExtensions.Identifier("TwoPair-4")]
	TwoPair4=2004,
	[IdentifierExtensions.Identifier("TwoPair-5")]
	TwoPair5=2005,
	[IdentifierExtensions.Identifier("TwoPair-6")]
	TwoPair6=2006,
	[IdentifierExtensions.Identifier("TwoPair-7")]
	TwoPair7=2007,
	[IdentifierExtensions.Identifier("TwoPair-8")]
	TwoPair8=2008,
	[IdentifierExtensions.Identifier("TwoPair-9")]
	TwoPair9=2009,
	[IdentifierExtensions.Identifier("TwoPair-10")]
	TwoPair10=2010,
	/// <summary>
	/// ThreeOfAKind, rank 3: tiers 3001 to 3010, and the string suffix matches the last digits, as
	/// ThreeOfAKind-7 is 3007.
	/// </summary>
	[IdentifierExtensions.Identifier("ThreeOfAKind-1")]
	ThreeOfAKind1=3001,
	[IdentifierExtensions.Identifier("ThreeOfAKind-2")]
	ThreeOfAKind2=3002,
	[IdentifierExtensions.Identifier("ThreeOfAKind-3")]
	ThreeOfAKind3=3003,
	[IdentifierExtensions.Identifier("ThreeOfAKind-4")]
	ThreeOfAKind4=3004,
	[IdentifierExtensions.Identifier("ThreeOfAKind-5")]
	ThreeOfAKind5=3005,
	[IdentifierExtensions.Identifier("ThreeOfAKind-6")]
	ThreeOfAKind6=3006,
	[IdentifierExtensions.Identifier("ThreeOfAKind-7")]
	ThreeOfAKind7=3007,
	[IdentifierExtensions.Identifier("ThreeOfAKind-8")]
	ThreeOfAKind8=3008,
	[IdentifierExtensions.Identifier("ThreeOfAKind-9")]
	ThreeOfAKind9=3009,
	[IdentifierExtensions.Identifier("ThreeOfAKind-10")]
	ThreeOfAKind10=3010,
	/// <summary>
	/// Straight, rank 4, runs to 11 tiers, 4001 through 4011, one more than the groups above it.
	/// </summary>
	[IdentifierExtensions.Identifier("Straight-1")]
	Straight1=4001,
	[IdentifierExtensions.Identifier("Straight-2")]
	Straight2=4002,
	[IdentifierExtensions.Identifier("Straight-3")]
	Straight3=4003,
	[IdentifierExtensions.Identifier("Straight-4")]
	Straight4=4004,
	[IdentifierExtensions.Identifier("Straight-5")]
	Straight5=4005,
	[IdentifierExtensions.Identifier("Straight-6")]
	Straight6=4006,
	[IdentifierExtensions.Identifier("Straight-7")]
	Straight7=4007,
	[IdentifierExtensions.Identifier("Straight-8")]
	Straight8=4008,
	[IdentifierExtensions.Identifier("Straight-9")]
	Straight9=4009,
	[IdentifierExtensions.Identifier("Straight-10")]
	Straight10=4010,
	[IdentifierExtensions.Identifier("Straight-11")]
	Straight11=4011,
	/// <summary>
	/// Flush, rank 5, holds 12 tiers, 5001 to 5012; a tier of 1001 would land on 6001 and collide
	/// with FullHouse-1.
	/// </summary>
	[IdentifierExtensions.Identifier("Flush-1")]
	Flush1=5001,
	[IdentifierExtensions.Identifier("Flush-2")]
	Flush2=5002,
	[IdentifierExtensions.Identifier("Flush-3")]
	Flush3=5003,
	[IdentifierExtensions.Identifier("Flush-4")]
	Flush4=5004,
	[IdentifierExtensions.Identifier("Flush-5")]
	Flush5=5005,
	[IdentifierExtensions.Identifier("Flush-6")]
	Flush6=5006,
	[IdentifierExtensions.Identifier("Flush-7")]
	Flush7=5007,
	[IdentifierExtensions.Identifier("Flush-8")]
	Flush8=5008,
	[IdentifierExtensions.Identifier("Flush-9")]
	Flush9=5009,
	[IdentifierExtensions.Identifier("Flush-10")]
	Flush10=5010,
	[IdentifierExtensions.Identifier("Flush-11")]
	Flush11=5011,
	[IdentifierExtensions.Identifier("Flush-12")]
	Flush12=5012,
	/// <summary>
	/// FullHouse, rank 6: tiers 6001 to 6010, each rank × 1000 + tier.
	/// </summary>
	[IdentifierExtensions.Identifier("FullHouse-1")]
	FullHouse1=6001,
	[IdentifierExtensions.Identifier("FullHouse-2")]
	FullHouse2=6002,
	[IdentifierExtensions.Identifier("FullHouse-3")]
	FullHouse3=6003,
	[IdentifierExtensions.Identifier("FullHouse-4")]
	FullHouse4=6004,
	[IdentifierExtensions.Identifier("FullHouse-5")]
	FullHouse5=6005,
	[IdentifierExtensions.Identifier("FullHouse-6")]
	FullHouse6=6006,
	[IdentifierExtensions.Identifier("FullHouse-7")]
	FullHouse7=6007,
	[IdentifierExtensions.Identifier("FullHouse-8")]
	FullHouse8=6008,
	[IdentifierExtensions.Identifier("FullHouse-9")]
	FullHouse9=6009,
	[IdentifierExtensions.Identifier("FullHouse-10")]
	FullHouse10=6010,
	/// <summary>
	/// FourOfAKind, rank 7: tiers 7001 to 7010, with the same encoding as the groups above.
	/// </summary>
	[IdentifierExtensions.Identifier("FourOfAKind-1")]
	FourOfAKind1=7001,
	[IdentifierExtensions.Identifier("FourOfAKind-2")]
	FourOfAKind2=7002,
	[IdentifierExtensions.Identifier("FourOfAKind-3")]
	FourOfAKind3=7003,
	[IdentifierExtensions.Identifier("FourOfAKind-4")]
	FourOfAKind4=7004,
	[IdentifierExtensions.Identifier("FourOfAKind-5")]
	FourOfAKind5=7005,
	[IdentifierExtensions.Identifier("FourOfAKind-6")]
	FourOfAKind6=7006,
	[IdentifierExtensions.Identifier("FourOfAKind-7")]
	FourOfAKind7=7007,
	[IdentifierExtensions.Identifier("FourOfAKind-8")]
	FourOfAKind8=7008,
	[IdentifierExtensions.Identifier("FourOfAKind-9")]
	FourOfAKind9=7009,
	[IdentifierExtensions.Identifier("FourOfAKind-10")]
	FourOfAKind10=7010,
	/// <summary>
	/// StraightFlush, rank 8, the highest hand: 12 tiers, 8001 to 8012.
	/// </summary>
	[IdentifierExtensions.Identifier("StraightFlush-1")]
	StraightFlush1=8001,
	[IdentifierExtensions.Identifier("StraightFlush-2")]
	StraightFlush2=8002,
	[IdentifierExtensions.Identifier("StraightFlush-3")]
	StraightFlush3=8003,
	[IdentifierExtensions.Identifier("StraightFlush-4")]
	StraightFlush4=8004,
	[IdentifierExtensions.Identifier("StraightFlush-5")]
	StraightFlush5=8005,
	[IdentifierExtensions.Identifier("StraightFlush-6")]
	StraightFlush6=8006,
	[IdentifierExtensions.Identifier("StraightFlush-7")]
	StraightFlush7=8007,
	[IdentifierExtensions.Identifier("StraightFlush-8")]
	StraightFlush8=8008,
	[IdentifierExtensions.Identifier("StraightFlush-9")]
	StraightFlush9=8009,
	[IdentifierExtensions.Identifier("StraightFlush-10")]
	StraightFlush10=8010,
	[IdentifierExtensions.Identifier("StraightFlush-11")]
	StraightFlush11=8011,
	/// <summary>
	/// 8012 is the largest value here, well inside the short maximum of 32767.
	/// </summary>
	[IdentifierExtensions.Identifier("StraightFlush-12")]
	StraightFlush12=8012
}
