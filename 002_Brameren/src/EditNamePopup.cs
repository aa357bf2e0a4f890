/// <summary>
/// The menu's nickname editor; a confirmed new name closes it through the menu, which then runs
/// the caller's callback.
/// </summary>
public class EditNamePopup : BaseNameInputPopup
{
    public override void OnNicknameConfirmed()
    {
        SingleSceneSingleton<MenuGUIManager>.Instance.HideEditNickname();
    }
}
