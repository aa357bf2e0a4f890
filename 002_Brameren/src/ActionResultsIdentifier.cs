/// <summary>
/// Enumerates action result kinds as short values, each paired through the Identifier attribute
/// with a readable string. Every value is set explicitly, so member order carries no meaning, and
/// the default value 0 matches no member.
/// </summary>
public enum ActionResultsIdentifier : short {
    /// <summary>
    /// Numbering starts at 1, so an unset or zeroed field of this type never reads as BulletWeapon.
    /// </summary>
    [IdentifierExtensions.Identifier("Bullet Weapon")]
    BulletWeapon = 1,
    [IdentifierExtensions.Identifier("Obstacle")]
    Obstacle = 2,
    [IdentifierExtensions.Identifier("Bandit")]
    Bandit = 3,
    [IdentifierExtensions.Identifier("Sniper")]
    Sniper = 4,
    [IdentifierExtensions.Identifier("Marauder")]
    Marauder = 5,
    [IdentifierExtensions.Identifier("Trapper")]
    Trapper = 6,
    /// <summary>
    /// The identifier string may differ from the member name, as here with a space, so code
    /// matching by string must use the attribute text, not the member name.
    /// </summary>
    [IdentifierExtensions.Identifier("Bear Trap")]
    BearTrap = 7,
    [IdentifierExtensions.Identifier("Dust Storm")]
    DustStorm = 8,
    [IdentifierExtensions.Identifier("Rattlesnake")]
    Rattlesnake = 9,
    [IdentifierExtensions.Identifier("Rattlesnake Bite")]
    RattlesnakeBite = 10,
    [IdentifierExtensions.Identifier("Horse")]
    Horse = 11,
    [IdentifierExtensions.Identifier("Tornado")]
    Tornado = 12,
    [IdentifierExtensions.Identifier("Quicksand")]
    Quicksand = 13,
    [IdentifierExtensions.Identifier("Horse Mounted")]
    HorseMounted = 14,
    [IdentifierExtensions.Identifier("Pugilist")]
    Pugilist = 15,
    [IdentifierExtensions.Identifier("Demolitionist")]
    Demolitionist = 16,
    [IdentifierExtensions.Identifier("Hermit")]
    Hermit = 17,
    [IdentifierExtensions.Identifier("Melee Weapon")]
    MeleeWeapon = 18,
    [IdentifierExtensions.Identifier("Explosive")]
    Explosive = 19,
    [IdentifierExtensions.Identifier("Outlaw")]
    Outlaw = 20,
    [IdentifierExtensions.Identifier("Survivalist")]
    Survivalist = 21,
    [IdentifierExtensions.Identifier("TNT")]
    TNT = 22,
    [IdentifierExtensions.Identifier("Ghost")]
    Ghost = 23,
    /// <summary>
    /// Unlike Bear Trap or Dust Storm, this identifier has no space, so the strings follow no
    /// single spelling pattern.
    /// </summary>
    [IdentifierExtensions.Identifier("PowderKeg")]
    PowderKeg = 24,
    [IdentifierExtensions.Identifier("Cougar")]
    Cougar = 25,
    [IdentifierExtensions.Identifier("Corpse")]
    Corpse = 26,
    [IdentifierExtensions.Identifier("Noise")]
    Noise = 27,
    [IdentifierExtensions.Identifier("Buffalo")]
    Buffalo = 28,
    [IdentifierExtensions.Identifier("Arrow")]
    Arrow = 29,
    [IdentifierExtensions.Identifier("Beehive")]
    Beehive = 30,
    [IdentifierExtensions.Identifier("Bees")]
    Bees = 31,
    [IdentifierExtensions.Identifier("Shotgun Weapon")]
    ShotgunWeapon = 32,
    [IdentifierExtensions.Identifier("Bear")]
    Bear = 33,
    /// <summary>
    /// From here several identifiers, such as SleepingSpores, run words together without spaces.
    /// </summary>
    [IdentifierExtensions.Identifier("SleepingSpores")]
    SleepingSpores = 34,
    [IdentifierExtensions.Identifier("SlumbraPlant")]
    SlumbraPlant = 35,
    [IdentifierExtensions.Identifier("Desperado")]
    Desperado = 36,
    [IdentifierExtensions.Identifier("GhostSpawner")]
    GhostSpawner = 37,
    [IdentifierExtensions.Identifier("Spear")]
    Spear = 38,
    [IdentifierExtensions.Identifier("Intimidate")]
    Intimidate = 39,
    [IdentifierExtensions.Identifier("Fire")]
    Fire = 40,
    [IdentifierExtensions.Identifier("Cigar")]
    Cigar = 41,
    [IdentifierExtensions.Identifier("Bomber")]
    Bomber = 42,
    [IdentifierExtensions.Identifier("Mine")]
    Mine = 43,
    [IdentifierExtensions.Identifier("Drunkard")]
    Drunkard = 44,
    [IdentifierExtensions.Identifier("Railroader")]
    Railroader = 45,
    [IdentifierExtensions.Identifier("Pyro")] 
    Pyro = 46,
    [IdentifierExtensions.Identifier("Wrangler")] 
    Wrangler = 47,
    [IdentifierExtensions.Identifier("Spy")] 
    Spy = 48,
    [IdentifierExtensions.Identifier("Thief")] 
    Thief = 49,
    [IdentifierExtensions.Identifier("Shaman")]
    Shaman = 50,
    [IdentifierExtensions.Identifier("Dancer")]
    Dancer = 51,
    /// <summary>
    /// NAturalist keeps this capitalization in both the member and its identifier, so string
    /// matches must use it exactly as written.
    /// </summary>
    [IdentifierExtensions.Identifier("NAturalist")]
    NAturalist = 52,
    [IdentifierExtensions.Identifier("Gravedigger")]
    Gravedigger = 53,
    [IdentifierExtensions.Identifier("Prospector")]
    Prospector = 54,
    [IdentifierExtensions.Identifier("Salesman")]
    Salesman = 55,
    [IdentifierExtensions.Identifier("Gambler")]
    Gambler = 56,
    [IdentifierExtensions.Identifier("Knife")]
    Knife = 57,
    [IdentifierExtensions.Identifier("Swindle")]
    Swindle = 58,

    /// <summary>
    /// Values 59 to 61 are skipped, so casting those numbers gives an unnamed value. SawWeapon's
    /// identifier is just Saw, and two members share this one line.
    /// </summary>
    [IdentifierExtensions.Identifier("Saw")] SawWeapon = 62, [IdentifierExtensions.Identifier("WoodenObstacle")] WoodenObstacle = 63,
    [IdentifierExtensions.Identifier("Snare Trap")] SnareTrap = 64,
    [IdentifierExtensions.Identifier("MeatSlab")] MeatSlab = 65,
    [IdentifierExtensions.Identifier("Criminal")]
    Criminal = 66,
    [IdentifierExtensions.Identifier("HotPotato")]
    HotPotato = 67,
    [IdentifierExtensions.Identifier("Assassin")]
    Assassin = 68,
    /// <summary>
    /// The member and its identifier are spelled alike, so any lookup by either must use this exact
    /// text.
    /// </summary>
    [IdentifierExtensions.Identifier("QucikDraw")]
    QucikDraw = 69,
    [IdentifierExtensions.Identifier("SkodaAssist")]
    SkodaAssist = 70,
    [IdentifierExtensions.Identifier("ComebackStarter")]
    ComebackStarter = 71,
    [IdentifierExtensions.Identifier("Viking")]
    Viking = 72,
    /// <summary>
    /// WantedStarted at 73 is the highest value, so a new member needs an unused number, such as
    /// one of 59 to 61 or anything above 73.
    /// </summary>
    [IdentifierExtensions.Identifier("WantedStarted")]
    WantedStarted = 73
}
