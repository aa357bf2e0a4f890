/// <summary>
/// Adds nothing to BaseBattleButton; all of its behavior is inherited.
/// </summary>
public class RankedBattleButton : BaseBattleButton
{
}
