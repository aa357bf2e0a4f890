/*
 * Builds a tab bar from TabBarButtonData, keeps the selected id and raises
 * onTabBarSelectionChanged when it changes. Buttons subscribe to that event and redraw themselves.
 * Start and end tab icons stay at the ends of the container and are hidden when the icon platform
 * is a gamepad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FENRIREX;

public class TabBarMenuHandler : MonoBehaviour
{
    /// <summary>
    /// Raised only when SelectedID actually changes.
    /// </summary>
    public event OnTabBarSelectionEvent onTabBarSelectionChanged;
    public delegate void OnTabBarSelectionEvent(int id);


    /// <summary>
    /// Starts at 0 until a selection is made.
    /// </summary>
    public int SelectedID { get; private set; }

    [SerializeField]
    private TabBarButton tabPrefab = null;
    [SerializeField]
    private Transform tabContainer = null;

    [SerializeField]
    private GameObject startTabIcon = null;
    [SerializeField]
    private GameObject endTabIcon = null;

    private List<TabBarButton> tabInstances = new List<TabBarButton>();

    private void Awake()
    {
        // Subscribes to platform updates and applies the current platform immediately. OnDestroy
        // removes the subscription.
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated += this.UpdateShowType;
        this.UpdateShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
    }
    private void OnDestroy()
    {
        FENRIREXIconPlatform.Instance.OnPlatformTypeUpdated -= this.UpdateShowType;
    }

    /// <summary>
    /// Not affected by BlockTabChangeFromInput. Only TabBarButton.OnPressTabButton checks the
    /// block.
    /// </summary>
    public void Select(int id) 
    {
        this.SelectInternal(id, true);
    }

    /// <summary>
    /// While blocked, pressing a tab button changes nothing; Select from code still works.
    /// </summary>
    public bool IsTabChangeFromInputBlocked { get; private set; }

    public void BlockTabChangeFromInput(bool block)
    {
        this.IsTabChangeFromInputBlocked = block;
    }

    private void SelectInternal(int id, bool raiseSelectEvent)
    {
        // Selecting the current id does nothing and raises no event.
        if (this.SelectedID == id)
            return;

        this.SelectedID = id;

        if (this.onTabBarSelectionChanged != null)
            this.onTabBarSelectionChanged.Invoke(id);
    }

    /// <summary>
    /// Destroys the previous buttons and creates one for each entry. Each new button gets its
    /// initial state from its Initialize call.
    /// </summary>
    public void SetAndReloadTabs(TabBarButtonData[] tabs, TabBarButtonData selected)
    {
        // Clean up old tabs
        for (int i = 0; i < this.tabInstances.Count; i++)
        {
            if (this.tabInstances[i] != null)
                Destroy(this.tabInstances[i].gameObject);
        }
        this.tabInstances.Clear();

        for (int i = 0; i < tabs.Length; i++)
        {
            // Matched by ID, so selected can be a different object with the same ID.
            bool isSelected = tabs[i].ID == selected.ID;

            // Instantiate new tab and initialize
            TabBarButton instance = Instantiate<TabBarButton>(this.tabPrefab, this.tabContainer);
            instance.Initialize(this, tabs[i], isSelected);

            this.tabInstances.Add(instance);
        }

        // Runs after the new tabs are added, so the icons move back to the first and last
        // positions.
        this.UpdateShowType(FENRIREXIconPlatform.Instance.CurrentPlatform);
        // With a fresh handler and selected.ID 0, SelectedID is already 0 and no event is raised.
        // The buttons still look right from Initialize.
        this.SelectInternal(selected.ID, false);
    }



    private void UpdateShowType(FENRIREXIconPlatformTypes platform)
    {
        // Every platform except gamepad counts as PC and shows the icons.
        bool isPc = platform != FENRIREXIconPlatformTypes.GAMEPAD;
        this.UpdateTabIcons(isPc);
    }


    private void UpdateTabIcons(bool show)
    {
        // Either icon may be unassigned and is then skipped.
        if(this.startTabIcon != null)
        {
            this.startTabIcon.transform.SetAsFirstSibling();
            GUIUtil.SetActive(this.startTabIcon, show);
        }

        if(this.endTabIcon != null)
        {
            this.endTabIcon.transform.SetAsLastSibling();
            GUIUtil.SetActive(this.endTabIcon, show);
        }
    }

    private void SelectPreviousTab()
    {
        // If the selected id is not among the tabs, the index lookup returns 0, so this becomes -1
        // and nothing happens.
        int index = GetCurrentSelectedTabIndex() - 1;

        // Index is out of range
        if (index < 0 || index >= this.tabInstances.Count)
            return;

        if (this.tabInstances.Count == 1)
            return;

        this.Select(this.tabInstances[index].ID);
    }

    private void SelectNextTab()
    {
        // With an unknown selected id the lookup returns 0, so this becomes 1 and selects the
        // second tab if one exists.
        int index = GetCurrentSelectedTabIndex() + 1;

        // Index is out of range
        if (index < 0 || index >= this.tabInstances.Count)
            return;

        if (this.tabInstances.Count == 1)
            return;

        this.Select(this.tabInstances[index].ID);
    }

    private int GetCurrentSelectedTabIndex()
    {
        for (int i = 0; i < this.tabInstances.Count; i++)
        {
            if (this.tabInstances[i].ID == this.SelectedID)
                return i;
        }

        // A selected id not found among the tabs falls back to index 0.
        return 0;
    }
}
