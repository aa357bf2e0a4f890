/// <summary>Flag values to easily specify preferred regions to connect to.</summary>
[System.Flags]
public enum CloudRegionFlag
{
    /// <summary>Default region code as identifier for Europe.</summary>
    eu = 1 << 0,

    /// <summary>USA, East Coast (Default Region).</summary>
    us = 1 << 1,

    /// <summary>Region code as identifier for Asia.</summary>
    asia = 1 << 2,

    /// <summary>Region code as identifier for Japan.</summary>
    jp = 1 << 3,

    /// <summary>Region code as identifier for Australia.</summary>
    au = 1 << 4,

    /// <summary>Region code as identifier for USA, west coast.</summary>
    usw = 1 << 5,

    /// <summary>Region code as identifier for South America.</summary>
    sa = 1 << 6,

    /// <summary>Region code for Canada, East.</summary>
    cae = 1 << 7,

    /// <summary>Region code for South Korea.</summary>
    kr = 1 << 8,

    /// <summary>Region code for India.</summary>
    @in = 1 << 9,
}
