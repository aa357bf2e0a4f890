
/// <summary>
/// Names tutorial chapters, stored as a short and tagged with a text label on each member; some
/// labels contain spaces. None at 0 is the default. Values 1 to 10 form one range, and the OD
/// entries form a second range starting at 100, so the two kinds can be told apart by value.
/// </summary>
public enum TutorialChaptersIdentifier : short {
	[IdentifierExtensions.Identifier("None")]            None               = 0, 
	[IdentifierExtensions.Identifier("First Battle")]    FirstBattle        = 1, 
	[IdentifierExtensions.Identifier("Name Input")]      NameInput          = 2, 
	[IdentifierExtensions.Identifier("Classes")]         Classes            = 3, 
	[IdentifierExtensions.Identifier("MatchMaking")]     MatchMaking        = 4, 
	[IdentifierExtensions.Identifier("Second Battle")]   SecondBattle       = 5, 
	[IdentifierExtensions.Identifier("StrongboxPreOpen")]  StrongboxPreOpen = 6,
	[IdentifierExtensions.Identifier("StrongboxPostOpen")] StrongboxPostOpen = 7,
	[IdentifierExtensions.Identifier("Promotion")]       Promotion          = 8, 
	[IdentifierExtensions.Identifier("TutorialEnd")]     TutorialEnd        = 9, 
	/// <summary>
	/// PostSecondBattle takes 10, which is past TutorialEnd at 9, so numeric order differs from the
	/// order of the listing.
	/// </summary>
	[IdentifierExtensions.Identifier("Post Second Battle")]     PostSecondBattle        = 10, 
	/// <summary>
	/// The OD values skip 102, 109 and 110, so the range from 100 has gaps.
	/// </summary>
	[IdentifierExtensions.Identifier("OD Ghosts")]       ODGhosts           = 100, 
	[IdentifierExtensions.Identifier("OD Town Tiers")]   ODTownTiers        = 101, 
	[IdentifierExtensions.Identifier("OD Gear")]         ODGear             = 103, 
	[IdentifierExtensions.Identifier("OD Casino")]       ODCasino           = 104, 
	[IdentifierExtensions.Identifier("OD Promo Info")]   ODPromoInfo        = 105, 
	[IdentifierExtensions.Identifier("OD Weekly Outpost")] ODWeeklyOutpost  = 106, 
	[IdentifierExtensions.Identifier("OD Direct Match")] ODDirectMatch      = 107, 
	[IdentifierExtensions.Identifier("OD Official Website")]ODOfficialWebsite= 108, 
	[IdentifierExtensions.Identifier("OD War Chest")]    ODWarChest         = 111, 
}
