/*
 * Builds one StrongboxCell per strongbox slot in Awake and keeps the cells in step with the slot
 * data. It refreshes on the slots-updated event and every 0.2 seconds while enabled. It also
 * handles the AnimateChest menu event: it plays the reveal on the requested slots and reports the
 * event complete once every started reveal has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StrongboxView : MonoBehaviour, IMenuViewEventHandler
{
    public MenuViewEvents MenuViewEvents
    {
        get
        {
            return Singleton<MenuViewEvents>.Instance;
        }
    }

    [SerializeField] private StrongboxCell strongboxPrefab;
    [SerializeField] private RectTransform strongboxCellParent;

    [SerializeField] private Color idleStrongboxColor = Color.white;
    [SerializeField] private Color countdownStrongboxColor = Color.white;
    [SerializeField] private Color readyStrongboxColor = Color.white;

    /// <summary>
    /// Stays empty until CreateChestSlots runs, so UpdateChests does nothing before then.
    /// </summary>
    private StrongboxCell[] strongboxInstances = new StrongboxCell[0];

    private void Awake()
    {
        // Cells are created once from the slot count at this moment. UpdateChests ignores data
        // entries beyond that count.
        CreateChestSlots();
        UpdateChests();
    }

    private void Start()
    {
        MenuViewEvents.RegisterHandle(MenuViewEventType.AnimateChest, this);
    }

    private void OnEnable()
    {
        MetaGame.StrongBox.OnStrongboxSlotsUpdated += OnStrongboxSlotsUpdated;
        // Each enable subscribes to slot updates and starts a new refresh loop.
        StartCoroutine(UpdateChestsRoutine());
    }

    private void OnDisable()
    {
        // When MetaGame no longer exists the unsubscribe is skipped, because the event is reached
        // through MetaGame.StrongBox.
        if(!SingleSceneSingleton<MetaGame>.Exists)
        {
            return;
        }

        MetaGame.StrongBox.OnStrongboxSlotsUpdated -= OnStrongboxSlotsUpdated;
    }

    private void OnDestroy()
    {
        if (MenuViewEvents != null)
        {
            MenuViewEvents.UnregisterHandle(MenuViewEventType.AnimateChest, this);
        }
    }

    private void OnStrongboxSlotsUpdated()
    {
        UpdateChests();
    }

    public void OnMenuViewEvent(MenuViewEventHandle handle, object[] args)
    {
        if (handle.type == MenuViewEventType.AnimateChest)
        {            
            StartCoroutine(PlayChestReveal(handle, args));
        }
    }

    private IEnumerator PlayChestReveal(MenuViewEventHandle handle, object[] args)
    {
        // hack - we need to wait for some time to make sure the animations in 
        // CrossRecordSceneView finish before the pages change
        yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);
        // args[0] must be a List<int> of slot indices; indices without a cell are not animated.
        List<int> slotsToAnimate = (List<int>)args[0];
        List<Coroutine> routines = new List<Coroutine>();
        for (int i = 0; i < strongboxInstances.Length; i++)
        {
            if (slotsToAnimate.Contains(i))
            {
                // All reveals start together, and the loop below waits on each in turn, so
                // completion follows the slowest one.
                routines.Add(strongboxInstances[i].PlayChestReveal());
            }
        }
        foreach (Coroutine routine in routines)
        {
            yield return routine;
        }
        MenuViewEvents.CompleteHandle(handle, this);
    }

    private IEnumerator UpdateChestsRoutine()
    {
        //Keep refreshing while this view is shown to work around a race condition during initialization
        while (true)
        {
            UpdateChests();
            yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);
        }
    }

    private void CreateChestSlots()
    {
        List<StrongboxSlotData> chestData = MetaGame.StrongBox.SlotData;

        strongboxInstances = new StrongboxCell[chestData.Count];
        for (int i = 0; i < chestData.Count; i++)
        {
            //Setup instance
            strongboxInstances[i] = Instantiate(strongboxPrefab, strongboxCellParent);
            strongboxInstances[i].SetColors(idleStrongboxColor, countdownStrongboxColor, readyStrongboxColor);
        }
    }

    private void UpdateChests()
    {
        List<StrongboxSlotData> chestData = MetaGame.StrongBox.SlotData;

        for (int i = 0; i < strongboxInstances.Length; i++)
        {
            // Cells beyond the current data count keep their last data.
            if (i < chestData.Count)
            {
                strongboxInstances[i].UpdateData(chestData[i]);
            }
        }
    }
}
