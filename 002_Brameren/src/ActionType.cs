/// <summary>
/// Four action kinds numbered 0 to 3, with MoveAction as the default.
/// </summary>
public enum ActionType
{
    MoveAction = 0,
    ReloadAction,
    ShootAction,
    ActiveSkillAction
}
