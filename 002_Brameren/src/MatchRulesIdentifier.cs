using UnityEngine;

// To make this file "identifier compatible", you need to put the following line above the enum:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// And change those one entry you are going to put a unique id on to look like:
// [IdentifierExtensions.Identifier("CopperCreekAnte")]
// CopperCreekAnte = 1,

public enum MatchRulesIdentifier : short
{
	/// <summary>
	/// No rule set.
	/// </summary>
	[IdentifierExtensions.Identifier("None")]
	None = 0,
	/// <summary>
	/// The value 0 is None, so an unassigned field matches no rule set. The numbers are
	/// explicit and must stay unique within the short range.
	/// </summary>
	[IdentifierExtensions.Identifier("STANDOFF_01")]
	STANDOFF_01 = 1,
	[IdentifierExtensions.Identifier("STANDOFF_02")]
	STANDOFF_02 = 2,
	[IdentifierExtensions.Identifier("STANDOFF_03")]
	STANDOFF_03 = 3,
	/// <summary>
	/// Event strings start with EVENT- and tutorial strings with TUTORIAL-. The member names drop
	/// the hyphen, so the string and the member name differ.
	/// </summary>
	[IdentifierExtensions.Identifier("EVENT-BARFIGHT")]
	EVENTBARFIGHT = 4,
	[IdentifierExtensions.Identifier("EVENT-SNAKESONAPLAIN")]
	EVENTSNAKESONAPLAIN = 5,
	[IdentifierExtensions.Identifier("EVENT-BUCKINGBRONCO")]
	EVENTBUCKINGBRONCO = 6,
	[IdentifierExtensions.Identifier("EVENT-BOOMTOWN")]
	EVENTBOOMTOWN = 7,
	[IdentifierExtensions.Identifier("EVENT-PACES10")]
	EVENTPACES10 = 8,
	[IdentifierExtensions.Identifier("EVENT-MAGNIFICENT")]
	EVENTMAGNIFICENT = 9,
	[IdentifierExtensions.Identifier("EVENT-TOMBSTONE")]
	EVENTTOMBSTONE = 10,
	[IdentifierExtensions.Identifier("EVENT-SIBLINGRIVALRY")]
	EVENTSIBLINGRIVALRY = 11,
	[IdentifierExtensions.Identifier("EVENT-QUICKDRAW")]
	EVENTQUICKDRAW = 12,
	[IdentifierExtensions.Identifier("EVENT-COWBOYUP")]
	EVENTCOWBOYUP = 13,
	[IdentifierExtensions.Identifier("EVENT-GHOSTTOWN")]
	EVENTGHOSTTOWN = 14,
	[IdentifierExtensions.Identifier("EVENT-HOWDYPARTNER")]
	EVENTHOWDYPARTNER = 15,
	[IdentifierExtensions.Identifier("EVENT-FRONTIER")]
	EVENTFRONTIER = 16,
	[IdentifierExtensions.Identifier("EVENT-ROUGHHOUSING")]
	EVENTROUGHHOUSING = 17,
	[IdentifierExtensions.Identifier("EVENT-GOLDINTHEMHILLS")]
	EVENTGOLDINTHEMHILLS = 18,
	[IdentifierExtensions.Identifier("EVENT-CHIRSTMAS")]
	EVENTCHIRSTMAS = 19,
	[IdentifierExtensions.Identifier("EVENT-HALLOWEEN")]
	EVENTHALLOWEEN = 20,
	/// <summary>
	/// The tutorial battles take 21 and 22, between the events, so numbers do not group rules by
	/// kind.
	/// </summary>
	[IdentifierExtensions.Identifier("TUTORIAL-FIRSTBATTLE")]
	TUTORIALFIRSTBATTLE = 21,
	[IdentifierExtensions.Identifier("TUTORIAL-SECONDBATTLE")]
	TUTORIALSECONDBATTLE = 22,
	/// <summary>
	/// STANDOFF_04 to STANDOFF_06 take 23 to 25 rather than following STANDOFF_03. A numeric range
	/// check such as 1 to 3 would miss them.
	/// </summary>
	[IdentifierExtensions.Identifier("STANDOFF_04")]
	STANDOFF_04 = 23,
	[IdentifierExtensions.Identifier("STANDOFF_05")]
	STANDOFF_05 = 24,
	[IdentifierExtensions.Identifier("STANDOFF_06")]
	STANDOFF_06 = 25,
	/// <summary>
	/// Events resume at 26 after the last standoff. New rules take the next unused number, 37.
	/// </summary>
	[IdentifierExtensions.Identifier("EVENT-DUELTOTHEDEATH")]
	EVENTDUELTOTHEDEATH = 26,
	[IdentifierExtensions.Identifier("EVENT-HUNTINGSEASON")]
	EVENTHUNTINGSEASON = 27,
	[IdentifierExtensions.Identifier("EVENT-THREEAMIGOS")]
	EVENTTHREEAMIGOS = 28,
	[IdentifierExtensions.Identifier("EVENT-DEATHTRAP")]
	EVENTDEATHTRAP = 29,
	[IdentifierExtensions.Identifier("EVENT-SNIPERSVSTHIEVES")]
	EVENTSNIPERSVSTHIEVES = 30,
	[IdentifierExtensions.Identifier("EVENT-EXPLOSIVEPERSONALITIES")]
	EVENTEXPLOSIVEPERSONALITIES = 31,
	[IdentifierExtensions.Identifier("EVENT-THIEFINTHENIGHT")]
	EVENTTHIEFINTHENIGHT = 32,
	[IdentifierExtensions.Identifier("EVENT-SLEEPINGPARDNER")]
	EVENTSLEEPINGPARDNER = 33,
	[IdentifierExtensions.Identifier("EVENT-THEGOODBADANDUGLY")]
	EVENTTHEGOODBADANDUGLY = 34,
	[IdentifierExtensions.Identifier("EVENT-HOMEONTHERANGE")]
	EVENTHOMEONTHERANGE = 35,
	[IdentifierExtensions.Identifier("EVENT-LADIESNIGHT")]
	EVENTLADIESNIGHT = 36,
}
