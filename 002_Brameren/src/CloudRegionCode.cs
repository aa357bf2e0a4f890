/// <summary>Lists the available (Photon Cloud) regions as enum.</summary>
public enum CloudRegionCode
{
    /// <summary>Region code for Europe.</summary>
    eu = 0,
    /// <summary>Region code for USA.</summary>
    us = 1,
    /// <summary>Region code for Asia.</summary>
    asia = 2,
    /// <summary>Region code for Japan.</summary>
    jp = 3,
    /// <summary>Region code for Australia.</summary>
    au = 5,
    /// <summary>Region code for USA, West.</summary>
    usw = 6,
    /// <summary>Region code for South America.</summary>
    sa = 7,
    /// <summary>Region code for Canada, East.</summary>
    cae = 8,
    /// <summary>Region code for South Korea.</summary>
    kr = 9,
    /// <summary>Region code for India.</summary>
    @in = 10,
    /// <summary>Code for No Region available.</summary>
    none = 4
}
