/*
 * One tab in a TabBarMenuHandler bar. Initialize stores its owner and data, sets both labels, runs
 * the subclass hook and subscribes to the owner's selection event. Each selection change then
 * swaps the selected and unselected objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabBarButton : MonoBehaviour
{
    public int ID
    {
        get
        {
            return this.Data.ID;
        }
    }

    protected TabBarButtonData Data { get; private set; }
    protected TabBarMenuHandler Owner { get; private set; }
    protected bool IsSelected { get; private set; }

    [SerializeField]
    private GameObject objectSelected = null;
    [SerializeField]
    private GameObject objectNotSelected = null;
    [SerializeField]
    private Text selectedText = null;
    [SerializeField]
    private Text notSelectedText = null;


    /// <summary>
    /// Must run before presses or events, since ID, the event handler and the press handler all
    /// read Data or Owner.
    /// </summary>
    public void Initialize(TabBarMenuHandler owner, TabBarButtonData data, bool isSelected)
    {
        this.Owner = owner;
        this.Data = data;
        this.IsSelected = isSelected;

        GUIUtil.SetTextLocalization(this.selectedText, data.textKey);
        GUIUtil.SetTextLocalization(this.notSelectedText, data.textKey);

        // The subclass hook runs before the subscription and before the first visual update.
        this.InitializeSub();

        this.Owner.onTabBarSelectionChanged += this.OnTabBarSelectionChanged;

        this.UpdateSelectedState();
    }


    protected virtual void InitializeSub()
    {

    }


    private void OnDestroy()
    {
        // Owner is null if Initialize never ran, so there is nothing to remove.
        if (this.Owner != null)
            this.Owner.onTabBarSelectionChanged -= this.OnTabBarSelectionChanged;
    }



    private void OnTabBarSelectionChanged(int selectedId)
    {
        // The same event reaches every tab, and each tab decides for itself whether it is the
        // selected one.
        this.IsSelected = this.Data.ID == selectedId;

        this.UpdateSelectedState();
    }


    private void UpdateSelectedState()
    {
        // The subclass hook runs before the two objects are toggled.
        this.UpdateSelectedStateSub();

        GUIUtil.SetActive(objectSelected, IsSelected);
        GUIUtil.SetActive(objectNotSelected, !IsSelected);
    }


    protected virtual void UpdateSelectedStateSub()
    {

    }



    // Events
    public void OnPressTabButton()
    {
        // Presses are ignored during the tutorial or while the owner blocks input. Otherwise this
        // goes through the owner's public Select.
        if (TutorialStepMessenger.IsInTutorial || this.Owner.IsTabChangeFromInputBlocked)
            return;

        this.Owner.Select(this.Data.ID);
    }
}
