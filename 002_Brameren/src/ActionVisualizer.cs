/*
 * Marks which board tiles an action can target and which are selected by spawning per-tile prefab
 * instances as children of the map's visual tiles. The visual state (Focussed, Unfocussed or
 * NothingFocussed) picks the prefab for each selectable tile, and SetVisualState and
 * SetSelectableTiles clear the old state's instances before filling the new state's. While
 * Focussed, SelectTile and UnSelectTile move tiles between the selectable and selected lists and
 * add or remove the selected marker. A list of extra visuals receives the same tile sets through
 * VisualTrigger values unless updating is locked; UnlockExtraEffectUpdating or Enable then resyncs
 * them. FinalizeAction, Disable, Enable and Destroy toggle or remove whatever has been spawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActionVisualizer : MonoBehaviour
{
    /// <summary>
    /// Supplies the VisualTile that each instance is parented to and whose base visual the hide
    /// flags toggle.
    /// </summary>
    [SerializeField] protected MapVisualizer mapVisualizer;
    [SerializeField] private string TileSelectSoundKey = "SfxSharedTileSelect00";

    [SerializeField] protected string sharedResourcePoolKey;
    /// <summary>
    /// When a hideBaseVisualTile flag is set, the tile's base visual is hidden while that state's
    /// instance is shown and shown again when the instance is removed or finalized away.
    /// </summary>
    [SerializeField] protected bool hideBaseVisualTileFocused;
    [SerializeField] protected bool hideBaseVisualTileUnfocused;
    [SerializeField] protected bool hideBaseVisualTileSelected;
    [SerializeField] protected bool hideBaseVisualTileNothingSelected;
    /// <summary>
    /// Prefabs for the four per-tile states; any of them may be left empty, and then the matching
    /// Add and Remove helpers do nothing.
    /// </summary>
    [SerializeField] private ActionSelectedTile selectableFocusedState;
    [SerializeField] private GameObject selectableUnFocusedState;
    [SerializeField] private GameObject selectedState;
    [SerializeField] private ActionSelectedTile selectableNothingFocusedState;
    /// <summary>
    /// Extra visual sets driven by VisualTrigger values, kept in step with the tile states unless
    /// extraEffectsLocked is true.
    /// </summary>
    [SerializeField] private List<ExtraVisualEffects> extraVisuals;

    /// <summary>
    /// When set, selecting a tile removes its focused marker so only the selected marker shows;
    /// when clear, the tile carries both markers.
    /// </summary>
    [SerializeField] protected bool hideSelectableFocusedOnSelected;
    [SerializeField] protected float highlightDelay;

    /// <summary>
    /// Read only by FinalizeAction, where each flag decides whether that state's instances are
    /// deactivated or stay visible.
    /// </summary>
    [SerializeField] protected bool hideFocusedOnFinalized;
    [SerializeField] protected bool hideUnfocusedOnFinalized;
    [SerializeField] protected bool hideSelectedOnFinalized;
    [SerializeField] protected bool hideNothingSelectedOnFinalized;

    /// <summary>
    /// The selectable and selected lists never share a tile, because SelectTile and UnSelectTile
    /// move a tile from one to the other. specialSelectedTiles holds tiles that were selected
    /// without being in the selectable list.
    /// </summary>
    private List<Tile> selectableTiles;
    private List<Tile> selectedTiles;
    private List<Tile> specialSelectedTiles;
    private MapData mapData;

    /// <summary>
    /// Spawned instances keyed by logical tile. Each Add helper skips tiles that are already
    /// present, so a tile has at most one instance per state.
    /// </summary>
    private Dictionary<Tile, ActionSelectedTile> selectableFocusedInstances;
    private Dictionary<Tile, GameObject> selectableUnFocusedInstances;
    private Dictionary<Tile, GameObject> selectedInstances;
    private Dictionary<Tile, ActionSelectedTile> selectableNothingFocusedInstances;

    protected float lastHighlight;
    private VisualState visualState;
    protected PlayerObject playerObject;
    /// <summary>
    /// While true, state changes and selections update only the tile instances and leave the extra
    /// visuals untouched until UnlockExtraEffectUpdating rebuilds them.
    /// </summary>
    bool extraEffectsLocked;

    public void SetPlayerObject(PlayerObject playerObject)
    {
        this.playerObject = playerObject;
        foreach (var extraVisual in extraVisuals)
        {
            extraVisual.SetPlayerObject(playerObject);
        }
    }

    /// <summary>
    /// Setting the state it already has returns early, so a second Focussed call keeps the current
    /// selections instead of resetting them.
    /// </summary>
    public void SetVisualState(VisualState newVisualState)
    {
        if (visualState == newVisualState) return;
        ClearVisualState();
        visualState = newVisualState;
        FillVisualState();
    }

    public void LockExtraEffectUpdating()
    {
        extraEffectsLocked = true;
    }

    /// <summary>
    /// Toggles the existing instances without destroying them, so the dictionaries keep their
    /// entries and a later ClearVisualState or Destroy still removes them. For each group, a clear
    /// hide flag keeps the instances active and re-hides the base tile if configured. A set flag
    /// deactivates them and shows the base tile again.
    /// </summary>
    public void FinalizeAction()
    {
        if (!hideFocusedOnFinalized)
        {
            foreach (var instance in selectableFocusedInstances)
            {
                instance.Value.gameObject.SetActive(true);
                if (hideBaseVisualTileFocused)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Hide();
                }
            }
        }
        else
        {
            foreach (var instance in selectableFocusedInstances)
            {
                instance.Value.gameObject.SetActive(false);
                if (hideBaseVisualTileFocused)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Show();
                }
            }
        }

        if (!hideUnfocusedOnFinalized)
        {
            foreach (var instance in selectableUnFocusedInstances)
            {
                instance.Value.gameObject.SetActive(true);
                if (hideBaseVisualTileUnfocused)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Hide();
                }
            }
        }
        else
        {
            foreach (var instance in selectableUnFocusedInstances)
            {
                instance.Value.gameObject.SetActive(false);
                if (hideBaseVisualTileUnfocused)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Show();
                }
            }
        }

        if (!hideSelectedOnFinalized)
        {
            foreach (var instance in selectedInstances)
            {
                instance.Value.gameObject.SetActive(true);
                if (hideBaseVisualTileSelected)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Hide();
                }
            }
        }
        else
        {
            foreach (var instance in selectedInstances)
            {
                instance.Value.gameObject.SetActive(false);
                if (hideBaseVisualTileSelected)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Show();
                }
            }
        }

        if (!hideNothingSelectedOnFinalized)
        {
            foreach (var instance in selectableNothingFocusedInstances)
            {
                instance.Value.gameObject.SetActive(true);
                if (hideBaseVisualTileNothingSelected)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Hide();
                }
            }
        }
        else
        {
            foreach (var instance in selectableNothingFocusedInstances)
            {
                instance.Value.gameObject.SetActive(false);
                if (hideBaseVisualTileNothingSelected)
                {
                    mapVisualizer.GetVisualTile(instance.Key).Show();
                }
            }
        }

        // Only extra visuals flagged hideOnFinalized are touched, and all five of their triggers
        // are hidden.
        foreach (var extraVisual in extraVisuals)
        {
            if (extraVisual.hideOnFinalized)
            {
                extraVisual.HideVisuals(mapData, VisualTrigger.Focused);
                extraVisual.HideVisuals(mapData, VisualTrigger.FocusedNotSelected);
                extraVisual.HideVisuals(mapData, VisualTrigger.NothingFocussed);
                extraVisual.HideVisuals(mapData, VisualTrigger.Selected);
                extraVisual.HideVisuals(mapData, VisualTrigger.Unfocused);
            }
        }
    }

    /// <summary>
    /// Updates were skipped while locked, so this rebuilds the extra visuals from the current
    /// lists: it sets and shows the triggers of the current state and hides every other trigger.
    /// </summary>
    public void UnlockExtraEffectUpdating()
    {
        extraEffectsLocked = false;
        switch (visualState)
        {
            case VisualState.Focussed:
                foreach (var extraVisual in extraVisuals)
                {
                    // Focused covers every tile in play. For example, selectable [B, C] and
                    // selected [A] give Focused [B, C, A]. Special selected tiles are not
                    // included, and the list is rebuilt for each extra visual.
                    var allTiles = new List<Tile>(selectableTiles);
                    allTiles.AddRange(selectedTiles);

                    extraVisual.SetVisuals(mapData, selectedTiles, VisualTrigger.Selected);
                    extraVisual.SetVisuals(mapData, allTiles, VisualTrigger.Focused);
                    extraVisual.SetVisuals(mapData, selectableTiles, VisualTrigger.FocusedNotSelected);

                    extraVisual.ShowVisuals(mapData, VisualTrigger.Selected);
                    extraVisual.ShowVisuals(mapData, VisualTrigger.Focused);
                    extraVisual.ShowVisuals(mapData, VisualTrigger.FocusedNotSelected);
                    extraVisual.HideVisuals(mapData, VisualTrigger.Unfocused);
                    extraVisual.HideVisuals(mapData, VisualTrigger.NothingFocussed);
                }

                break;
            case VisualState.NothingFocussed:
                foreach (var extraVisual in extraVisuals)
                {
                    extraVisual.SetVisuals(mapData, selectableTiles, VisualTrigger.NothingFocussed);

                    extraVisual.ShowVisuals(mapData, VisualTrigger.NothingFocussed);
                    extraVisual.HideVisuals(mapData, VisualTrigger.Selected);
                    extraVisual.HideVisuals(mapData, VisualTrigger.Focused);
                    extraVisual.HideVisuals(mapData, VisualTrigger.FocusedNotSelected);
                    extraVisual.HideVisuals(mapData, VisualTrigger.Unfocused);
                }
                break;
            case VisualState.Unfocussed:
                foreach(var extraVisual in extraVisuals)
                {
                    extraVisual.SetVisuals(mapData, selectableTiles, VisualTrigger.Unfocused);
                    extraVisual.ShowVisuals(mapData, VisualTrigger.Unfocused);

                    extraVisual.HideVisuals(mapData, VisualTrigger.Selected);
                    extraVisual.HideVisuals(mapData, VisualTrigger.Focused);
                    extraVisual.HideVisuals(mapData, VisualTrigger.NothingFocussed);
                    extraVisual.HideVisuals(mapData, VisualTrigger.FocusedNotSelected);
                }
                break;
        }
    }

    /// <summary>
    /// Spawns the current state's instances on every tile in selectableTiles. selectedTiles is
    /// always empty here, because leaving Focussed and SetSelectableTiles both clear it, so the
    /// Focused and FocusedNotSelected triggers receive the same set.
    /// </summary>
    private void FillVisualState()
    {
        switch (visualState)
        {
            case VisualState.Focussed:
                foreach (var tile in selectableTiles)
                {
                    AddEffectSelectableFocusedState(tile);
                }
                if (!extraEffectsLocked)
                {
                    foreach (var extraVisual in extraVisuals)
                    {
                        extraVisual.SetVisuals(mapData, selectableTiles, VisualTrigger.Focused);
                        extraVisual.SetVisuals(mapData, selectableTiles, VisualTrigger.FocusedNotSelected);
                        extraVisual.ShowVisuals(mapData, VisualTrigger.Focused);
                        extraVisual.ShowVisuals(mapData, VisualTrigger.FocusedNotSelected);
                    }
                }
                break;
            case VisualState.Unfocussed:
                foreach (var tile in selectableTiles)
                {
                    AddEffectSelectableUnFocusedState(tile);
                }

                if (!extraEffectsLocked)
                {
                    foreach (var extraVisual in extraVisuals)
                    {
                        extraVisual.SetVisuals(mapData, selectableTiles, VisualTrigger.Unfocused);
                        extraVisual.ShowVisuals(mapData, VisualTrigger.Unfocused);
                    }
                }
                break;
            case VisualState.NothingFocussed:
                foreach (var tile in selectableTiles)
                {
                    AddEffectSelectableNothingFocusedState(tile);
                }

                // Unlike the other branches, this one sets and shows extra visuals without
                // checking extraEffectsLocked.
                foreach (var extraVisual in extraVisuals)
                {
                    extraVisual.SetVisuals(mapData, selectableTiles, VisualTrigger.NothingFocussed);

                    extraVisual.ShowVisuals(mapData, VisualTrigger.NothingFocussed);
                }
                break;
        }
    }

    /// <summary>
    /// Plays the optional effect only on focused and nothing-focused instances, because the
    /// unfocused and selected instances are plain GameObjects with no ActionSelectedTile component.
    /// </summary>
    public virtual void ShowSpecialHighlight()
    {
        foreach (var instance in selectableFocusedInstances.Values)
        {
            if (instance.specialSelectEffect != null)
            {
                instance.specialSelectEffect.Play(true);
            }
        }

        foreach (var instance in selectableNothingFocusedInstances.Values)
        {
            if (instance.specialSelectEffect != null)
            {
                instance.specialSelectEffect.Play(true);
            }
        }
    }

    /// <summary>
    /// Removes the instances of the state being left. It walks the current lists to find them, so
    /// it must run before visualState or selectableTiles is replaced.
    /// </summary>
    private void ClearVisualState()
    {
        switch (visualState)
        {
            case VisualState.Focussed:
                foreach (var tile in selectableTiles)
                {
                    RemoveEffectSelectableFocusedState(tile);
                }

                // A selected tile still carries a focused marker only when
                // hideSelectableFocusedOnSelected is clear, so that marker is removed here in that
                // case; the selected marker is removed either way.
                foreach (var tile in selectedTiles)
                {
                    if (!hideSelectableFocusedOnSelected)
                    {
                        RemoveEffectSelectableFocusedState(tile);
                    }
                    RemoveEffectSelectedState(tile);
                }

                foreach (var tile in specialSelectedTiles)
                {
                    RemoveEffectSelectedState(tile);
                }

                selectableTiles.AddRange(selectedTiles); //Everything is marked as selectable 
                // Emptying both selection lists here ensures that selectedTiles is empty whenever
                // FillVisualState runs next. For example, selectable [B] and selected [A] leave
                // selectable [B, A].
                selectedTiles.Clear();
                specialSelectedTiles.Clear();
                if (!extraEffectsLocked)
                {
                    foreach (var extraVisual in extraVisuals)
                    {
                        extraVisual.HideVisuals(mapData, VisualTrigger.Selected);
                        extraVisual.HideVisuals(mapData, VisualTrigger.Focused);
                        extraVisual.HideVisuals(mapData, VisualTrigger.FocusedNotSelected);
                    }
                }

                break;
            case VisualState.Unfocussed:
                foreach (var tile in selectableTiles)
                {
                    RemoveEffectSelectableUnFocusedState(tile);
                }

                if (!extraEffectsLocked)
                {
                    foreach (var extraVisual in extraVisuals)
                    {
                        extraVisual.HideVisuals(mapData, VisualTrigger.Unfocused);
                    }
                }
                break;
            case VisualState.NothingFocussed:
                foreach (var tile in selectableTiles)
                {
                    RemoveEffectSelectableNothingFocusedState(tile);
                }

                if (!extraEffectsLocked)
                {
                    foreach (var extraVisual in extraVisuals)
                    {
                        extraVisual.HideVisuals(mapData, VisualTrigger.NothingFocussed);
                    }
                }
                break;
        }
    }

    protected virtual void Awake()
    {
        extraEffectsLocked = false;

        selectableTiles = new List<Tile>();
        selectedTiles = new List<Tile>();
        specialSelectedTiles = new List<Tile>();
        visualState = VisualState.NothingFocussed;

        selectableFocusedInstances = new Dictionary<Tile, ActionSelectedTile>();
        selectableUnFocusedInstances = new Dictionary<Tile, GameObject>();
        selectedInstances = new Dictionary<Tile, GameObject>();
        selectableNothingFocusedInstances = new Dictionary<Tile, ActionSelectedTile>();

        // When a BoardManager instance exists, its map visualizer replaces the serialized
        // reference; otherwise the serialized one is kept.
        if (SingleSceneSingleton<BoardManager>.Exists)
        {
            mapVisualizer = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer;
        }
    }

    /// <summary>
    /// Clears first so that the instances on the old list are destroyed. It then stores a copy of
    /// the caller's list, so later changes to that list do not affect this visualizer, and respawns
    /// for the current state.
    /// </summary>
    public void SetSelectableTiles(MapData mapData, List<Tile> selectableTiles)
    {
        ClearVisualState();

        this.mapData = mapData;
        this.selectableTiles = new List<Tile>(selectableTiles);
        this.selectedTiles.Clear();

        FillVisualState();
    }

    public void SelectTile(Tile tile, bool playSound = false)
    {
        // The sound plays even when the state is not Focussed, although the selection itself is
        // applied only in Focussed.
        if(playSound)
        {
            AudioController.Play(TileSelectSoundKey);
        }

        if (visualState != VisualState.Focussed)
        {
            return;
        }

        // Remove succeeds only for a currently selectable tile; with selectable [A, B], selecting
        // A leaves [B] and selected [A]. Any other tile, including one that is already selected,
        // is recorded in specialSelectedTiles instead.
        if (selectableTiles.Remove(tile))
        {
            //Its a generic tile.
            if (hideSelectableFocusedOnSelected)
            {
                RemoveEffectSelectableFocusedState(tile);
            }
            selectedTiles.Add(tile);

            if (!extraEffectsLocked)
            {
                foreach (var extraVisual in extraVisuals)
                {
                    extraVisual.RemoveVisual(mapData, tile, VisualTrigger.FocusedNotSelected);
                }
            }
        }
        else
        {
            //Its something special.
            specialSelectedTiles.Add(tile);
        }
        // Has no effect if the tile already has a selected instance, for example when an already
        // selected tile is selected again.
        AddEffectSelectedState(tile);

        if (!extraEffectsLocked)
        {
            foreach (var extraVisual in extraVisuals)
            {
                extraVisual.AddVisual(mapData, tile, VisualTrigger.Selected);
            }
        }
    }

    /// <summary>
    /// Walks each list backwards because UnSelectTile removes the tile from that list. Outside
    /// Focussed, UnSelectTile returns without removing anything, and the loops still end because
    /// the index keeps decreasing.
    /// </summary>
    public void UnSelectAllTiles()
    {
        for (int i = selectedTiles.Count - 1; i >= 0; i--)
        {
            UnSelectTile(selectedTiles[i]);
        }

        for (int i = specialSelectedTiles.Count - 1; i >= 0; i--)
        {
            UnSelectTile(specialSelectedTiles[i]);
        }
    } 

    /// <summary>
    /// Mirrors SelectTile. A generic tile returns to selectableTiles and gets its focused marker
    /// back if selecting had removed it; any other tile is dropped from specialSelectedTiles.
    /// </summary>
    public void UnSelectTile(Tile tile)
    {
        if (visualState != VisualState.Focussed)
        {
            return;
        }

        if (selectedTiles.Remove(tile))
        {
            //its a generic tile
            selectableTiles.Add(tile);
            if (hideSelectableFocusedOnSelected)
            {
                AddEffectSelectableFocusedState(tile);
            }

            if (!extraEffectsLocked)
            {
                foreach (var extraVisual in extraVisuals)
                {
                    extraVisual.AddVisual(mapData, tile, VisualTrigger.FocusedNotSelected);
                }
            }
        }
        else
        {
            specialSelectedTiles.Remove(tile);
            //its something special
        }
        RemoveEffectSelectedState(tile);

        if (!extraEffectsLocked)
        {
            foreach (var extraVisual in extraVisuals)
            {
                extraVisual.RemoveVisual(mapData, tile, VisualTrigger.Selected);
            }
        }
    }
    
    /// <summary>
    /// Does nothing when no prefab is set or the tile already has an instance, so repeated calls
    /// for the same tile have no effect.
    /// </summary>
    protected virtual void AddEffectSelectableFocusedState(Tile tile)
    {
        if (selectableFocusedState == null) return;
        if (selectableFocusedInstances.ContainsKey(tile)) return;

        selectableFocusedInstances.Add(tile, InstantiateOnTile(selectableFocusedState, tile, hideBaseVisualTileFocused));
    }

    protected virtual void RemoveEffectSelectableFocusedState(Tile tile)
    {
        if (selectableFocusedState == null) return;
        if (!selectableFocusedInstances.ContainsKey(tile)) return;
        // Destroys the component's gameObject because Unity's Destroy given only the component
        // would remove that component and leave the spawned object in the scene.
        Destroy(selectableFocusedInstances[tile].gameObject);
        selectableFocusedInstances.Remove(tile);

        // Shows again the base tile that was hidden when this instance was spawned.
        if (hideBaseVisualTileFocused)
        {
            var vTile = mapVisualizer.GetVisualTile(tile);
            vTile.Show();
        }
    }

    protected virtual void AddEffectSelectableUnFocusedState(Tile tile)
    {
        if (selectableUnFocusedState == null) return;
        if (selectableUnFocusedInstances.ContainsKey(tile)) return;

        selectableUnFocusedInstances.Add(tile, InstantiateOnTile(selectableUnFocusedState, tile, hideBaseVisualTileUnfocused));
    }

    protected virtual void RemoveEffectSelectableUnFocusedState(Tile tile)
    {
        if (selectableUnFocusedState == null) return;
        if (!selectableUnFocusedInstances.ContainsKey(tile)) return;
        // The values in this dictionary are GameObjects, so they are passed to Destroy directly.
        Destroy(selectableUnFocusedInstances[tile]);
        selectableUnFocusedInstances.Remove(tile);

        if (hideBaseVisualTileUnfocused)
        {
            var vTile = mapVisualizer.GetVisualTile(tile);
            vTile.Show();
        }
    }

    protected virtual void AddEffectSelectedState(Tile tile)
    {
        if (selectedState == null) return;
        if (selectedInstances.ContainsKey(tile)) return;

        selectedInstances.Add(tile, InstantiateOnTile(selectedState, tile, hideBaseVisualTileSelected));
    }

    protected virtual void RemoveEffectSelectedState(Tile tile)
    {
        if (selectedState == null) return;
        if (!selectedInstances.ContainsKey(tile)) return;
        Destroy(selectedInstances[tile]);
        selectedInstances.Remove(tile);

        if (hideBaseVisualTileSelected)
        {
            var vTile = mapVisualizer.GetVisualTile(tile);
            vTile.Show();
        }
    }

    protected virtual void AddEffectSelectableNothingFocusedState(Tile tile)
    {
        if (selectableNothingFocusedState == null) return;
        if (selectableNothingFocusedInstances.ContainsKey(tile)) return;

        selectableNothingFocusedInstances.Add(tile, InstantiateOnTile(selectableNothingFocusedState, tile, hideBaseVisualTileNothingSelected));
    }

    protected virtual void RemoveEffectSelectableNothingFocusedState(Tile tile)
    {
        if (selectableNothingFocusedState == null) return;
        if (!selectableNothingFocusedInstances.ContainsKey(tile)) return;
        Destroy(selectableNothingFocusedInstances[tile].gameObject);
        selectableNothingFocusedInstances.Remove(tile);

        if (hideBaseVisualTileNothingSelected)
        {
            var vTile = mapVisualizer.GetVisualTile(tile);
            vTile.Show();
        }
    }

    /// <summary>
    /// Parents a copy of the prefab to the tile's VisualTile and sets it at the tile's origin with
    /// no local rotation and the prefab's own scale. It hides the base tile when asked.
    /// </summary>
    protected virtual GameObject InstantiateOnTile(GameObject prefab, Tile tile, bool hideBaseVisualTile)
    {
        VisualTile visualTile = mapVisualizer.GetVisualTile(tile);
        var newInstance = Instantiate(prefab, visualTile.transform);
        newInstance.transform.localPosition = Vector3.zero;
        newInstance.transform.localRotation = Quaternion.identity;
        newInstance.transform.localScale = prefab.transform.localScale;

        if (hideBaseVisualTile)
        {
            visualTile.Hide();
        }

        return newInstance;
    }

    /// <summary>
    /// Places the copy the same way as the GameObject overload, but returns the ActionSelectedTile
    /// component so that its specialSelectEffect stays reachable.
    /// </summary>
    protected virtual ActionSelectedTile InstantiateOnTile(ActionSelectedTile prefab, Tile tile, bool hideBaseVisualTile)
    {
        VisualTile visualTile = mapVisualizer.GetVisualTile(tile);
        var newInstance = Instantiate(prefab, visualTile.transform);
        newInstance.transform.localPosition = Vector3.zero;
        newInstance.transform.localRotation = Quaternion.identity;
        newInstance.transform.localScale = prefab.transform.localScale;

        if (hideBaseVisualTile)
        {
            visualTile.Hide();
        }

        return newInstance;
    }

    /// <summary>
    /// The calls with an argument inside resolve to Unity's Object.Destroy. This method destroys
    /// every spawned instance, hides every extra visual trigger and finally destroys this
    /// visualizer's own GameObject.
    /// </summary>
    public virtual void Destroy()
    {
        foreach (var action in selectableFocusedInstances.Values)
        {
            Destroy(action.gameObject);
        }

        foreach (var action in selectableUnFocusedInstances.Values)
        {
            Destroy(action);
        }

        foreach (var action in selectedInstances.Values)
        {
            Destroy(action);
        }

        foreach (var action in selectableNothingFocusedInstances.Values)
        {
            Destroy(action.gameObject);
        }

        foreach (var extraVisual in extraVisuals)
        {
            extraVisual.HideVisuals(mapData, VisualTrigger.Selected);
            extraVisual.HideVisuals(mapData, VisualTrigger.Focused);
            extraVisual.HideVisuals(mapData, VisualTrigger.FocusedNotSelected);
            extraVisual.HideVisuals(mapData, VisualTrigger.NothingFocussed);
            extraVisual.HideVisuals(mapData, VisualTrigger.Unfocused);
        }
        

        Destroy(gameObject);
    }

    /// <summary>
    /// Deactivates instances without destroying them, so Enable can bring the same objects back.
    /// Extra visuals are hidden for every trigger.
    /// </summary>
    public virtual void Disable()
    {
        foreach (var action in selectableFocusedInstances.Values)
        {
            action.gameObject.SetActive(false);
        }

        foreach (var action in selectableUnFocusedInstances.Values)
        {
            action.SetActive(false);
        }

        foreach (var action in selectedInstances.Values)
        {
            action.SetActive(false);
        }

        foreach (var action in selectableNothingFocusedInstances.Values)
        {
            action.gameObject.SetActive(false);
        }

        foreach (var extraVisual in extraVisuals)
        {
            extraVisual.HideVisuals(mapData, VisualTrigger.Selected);
            extraVisual.HideVisuals(mapData, VisualTrigger.Focused);
            extraVisual.HideVisuals(mapData, VisualTrigger.FocusedNotSelected);
            extraVisual.HideVisuals(mapData, VisualTrigger.NothingFocussed);
            extraVisual.HideVisuals(mapData, VisualTrigger.Unfocused);
        }
    }

    /// <summary>
    /// Reactivates every instance and re-hides base tiles according to the flags. It ends by
    /// unlocking extra effects, which also rebuilds the extra visuals for the current state.
    /// </summary>
    public virtual void Enable()
    {
        foreach (var action in selectableFocusedInstances)
        {
            action.Value.gameObject.SetActive(true);
            if (hideBaseVisualTileFocused)
            {
                mapVisualizer.GetVisualTile(action.Key).Hide();
            }
        }

        foreach (var action in selectableUnFocusedInstances)
        {
            action.Value.gameObject.SetActive(true);
            if (hideBaseVisualTileUnfocused)
            {
                mapVisualizer.GetVisualTile(action.Key).Hide();
            }
        }

        foreach (var action in selectedInstances)
        {
            action.Value.gameObject.SetActive(true);
            if (hideBaseVisualTileSelected)
            {
                mapVisualizer.GetVisualTile(action.Key).Hide();
            }
        }

        foreach (var action in selectableNothingFocusedInstances)
        {
            action.Value.gameObject.SetActive(true);
            if (hideBaseVisualTileNothingSelected)
            {
                mapVisualizer.GetVisualTile(action.Key).Hide();
            }
        }

        UnlockExtraEffectUpdating();
    }
}
