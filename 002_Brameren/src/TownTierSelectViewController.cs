/*
 * Controls the town-tier selection view. Opening the view, or a NavigateToTownTier menu event,
 * scrolls the table to the player's selected tier. An event also carries a new tier and an unlock
 * flag: the view scrolls to that tier, selects it after fixed delays and completes the event
 * handle. IsPlayingAnim guards both selection and the back button, and each change to it goes to
 * the table handler's SetRaycasting. A finished selection closes the view through
 * OnPressBackButton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class TownTierSelectViewController : FENRIREX.TSViewController, IMenuViewEventHandler
{
    [SerializeField] private TownTierSelectTableViewHandler handler = null;
    [SerializeField] private TownTierUnlockInfoView tierUnlockInfo = null;

    private MenuViewEventHandle cachedHandle = null;
    private bool isShowing = false;

    private bool isPlayingAnim = false;
    /// <summary>
    /// The setter forwards every change to handler.SetRaycasting, including the reset in OnDisable.
    /// </summary>
    private bool IsPlayingAnim
    {
        get
        {
            return this.isPlayingAnim;
        }

        set
        {
            this.isPlayingAnim = value;
            handler.SetRaycasting(this.isPlayingAnim);
        }
    }

    private void OnEnable()
    {
        this.MenuViewEvents.RegisterHandle(MenuViewEventType.NavigateToTownTier, this);

        // Don't jump if we're playing an animation in, that will start after a table reload.
        if (!IsPlayingAnim)
        {
            StartCoroutine(DelayedJumpToCell(null, null));
        }
    }

    private void OnDisable()
    {
        if (cachedHandle != null)
        {
            this.MenuViewEvents.CompleteHandle(cachedHandle, this);
        }

        if (this.MenuViewEvents != null)
        {
            this.MenuViewEvents.UnregisterHandle(MenuViewEventType.NavigateToTownTier, this);
        }

        IsPlayingAnim = false;
    }

    public void OnMenuViewEvent(MenuViewEventHandle handle, object[] args)
    {
        StartCoroutine(DelayedJumpToCell(handle, args));
    }

    private IEnumerator DelayedJumpToCell(MenuViewEventHandle handle, object[] args)
    {
        // Waits one frame, then scrolls to the profile's saved tier. A null handle, as passed from
        // OnEnable, ends there.
        cachedHandle = handle;
        IsPlayingAnim = true;
        yield return null;
        var profile = SingleSceneSingleton<PlayerProfile>.Instance;
        TownTiersIdentifier selectedTownTier = profile.TownTierSelected.value;
        handler.JumpToTownTierCell(selectedTownTier, true);

        if (handle != null)
        {
            // Event args are read as a new tier followed by a play-unlock flag.
            TownTiersIdentifier newTier = (TownTiersIdentifier)args[0];
            bool playUnlocked = (bool)args[1];

            yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);
            
            // Bring back the new tier into view
            handler.JumpToTownTierCell(newTier, false);

            // Wait for the animation of the background coming down before starting the ranked sign animation.
            yield return CoroutineUtil.WaitForSecondsRealtime(1f);
            // After the jump, the waits add up to 2 s of unscaled time: 0.5 s before scrolling to
            // the new tier, then 1 s and 0.5 s more.
            yield return CoroutineUtil.WaitForSecondsRealtime(0.5f);

            // The flag must be cleared first, since TrySelectTownTierRoutine exits at once while
            // IsPlayingAnim is true. Yielding the returned Coroutine waits for the whole
            // selection.
            IsPlayingAnim = false;
            yield return TrySelectTownTier(newTier, playUnlocked);

            this.MenuViewEvents.CompleteHandle(handle, this);
        }
        else
        {
            IsPlayingAnim = false;
        }
    }

    public override void ViewWillAppear(bool animated)
    {
        this.isShowing = true;
        this.handler.UpdateTableData();
        this.tierUnlockInfo.Hide();

        MetaGame.Tutorial.TriggerOnDemandTutorial(TutorialChaptersIdentifier.ODTownTiers);
    }

    public override void ViewWillDisappear(bool animated)
    {
        this.tierUnlockInfo.Hide();
        this.isShowing = false;
    }

    public void ShowTownTierInfo(TownTiersIdentifier townTierIdentifier)
    {
        this.tierUnlockInfo.Show(townTierIdentifier);
    }

    /// <summary>
    /// Returns the started Coroutine so callers can yield on it until selection finishes.
    /// </summary>
    public Coroutine TrySelectTownTier(TownTiersIdentifier townTierIdentifier, bool playUnlocked = false)
    {
        return StartCoroutine(TrySelectTownTierRoutine(townTierIdentifier, playUnlocked));
    }

    private IEnumerator TrySelectTownTierRoutine(TownTiersIdentifier townTierIdentifier, bool playUnlocked)
    {
        // A selection or jump already running makes this call do nothing.
        if (IsPlayingAnim)
        {
            yield break;
        }

        IsPlayingAnim = true;

        // MetaGame is told first, then the profile's selected tier is written, and then the table
        // plays the select effect.
        SingleSceneSingleton<MetaGame>.Instance.SelectTownTier(townTierIdentifier, null);
        SingleSceneSingleton<PlayerProfile>.Instance.TownTierSelected.value = townTierIdentifier;

        handler.TriggerTownTierSelect(townTierIdentifier, playUnlocked);

        yield return CoroutineUtil.WaitForSecondsRealtime(0.2f);

        // Clearing the flag before OnPressBackButton is needed, because that method returns early
        // while animating.
        IsPlayingAnim = false;
        OnPressBackButton();
    }

    public void OnPressBackButton()
    {
        if (IsPlayingAnim)
        {
            return;
        }

        if (!this.isShowing)
        {
            // Back got called, but we aren't being shown. So don't do anything
            return;
        }

        SingleSceneSingleton<MenuGUIManager>.Instance.PopOverlayingViewOnRoot(false);
    }

    public override void Back()
    {
        OnPressBackButton();
    }

    public MenuViewEvents MenuViewEvents
    {
        get
        {
            return Singleton<MenuViewEvents>.Instance;
        }
    }
}
