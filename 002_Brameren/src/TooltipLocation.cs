/// <summary>
/// Where a tooltip is shown; members have no explicit values, so Automatic is 0 and the default.
/// </summary>
public enum TooltipLocation { Automatic, top, bottom }
