/// <summary>
/// Ten popup priorities numbered 0 to 9 in declared order; Normal is the default.
/// </summary>
public enum BPPopupPriority
{
    Normal,
    NotEnoughCurrencyGold,
    NotEnoughCurrencySpurs,
    NotEnoughCurrencyStars,
    FacebookGDPRPrompt,
    LoadingMessage,
    DeviceOther,
    DeviceLimit,
    Maintenance,
    MandatoryUpgrade,
}
