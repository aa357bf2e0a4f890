/*
 * Drives the previewer's panel layout. One flag swaps a shown and a hidden container, and at most
 * one sub-panel is open at a time. Every public toggle funnels into OnPress_ToggleSubState, which
 * uses SetStateForViewType to hide the open panel before showing a new one. Two more handlers
 * leave the scene or reload it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BOPreviewerUI : MonoBehaviour
{
    #region ViewCustomization

    [Header("All View Containers")] 
    public GameObject allShownView;
    public GameObject allHiddenView;
    
    [Header("Sub View Containers")] 
    public GameObject lightSettingsView;
    public GameObject cameraSettingsView;
    public GameObject animationsView;
    public GameObject classesView;
    public GameObject hazardsView;
    public GameObject helpersView;
    public GameObject obstaclesView;
    public GameObject suddenDeathsView;

    /// <summary>
    /// Starts as None, the enum's default, so no sub-panel is treated as open at first.
    /// </summary>
    private SubViewType subViewType;

    /// <summary>
    /// True means allShownView is active and allHiddenView is inactive; OnPress_ToggleAllView flips
    /// both together.
    /// </summary>
    private bool allShownState = true;

    public enum SubViewType
    {
        None,
        LightSettings,
        CameraSettings,
        Animations,
        Classes,
        Hazards,
        Helpers,
        Obstacles,
        SuddenDeath
    }
    #endregion
    
    /// <summary>
    /// Loads build index 0, replacing this scene.
    /// </summary>
    public void OnPress_ExitPreviewer() => SceneManager.LoadScene(0);

    /// <summary>
    /// Reloading this scene by name rebuilds its objects and discards the state their components
    /// held.
    /// </summary>
    public void OnPress_ResetAll() => SceneManager.LoadScene("BOPreviewer");

    #region View Button Calls

    public void OnPress_ToggleAllView()
    {
        allShownState = !allShownState;
        allShownView.SetActive(allShownState);
        allHiddenView.SetActive(!allShownState);
    }

    public void OnPress_ToggleLightSettings() => OnPress_ToggleSubState(SubViewType.LightSettings);

    public void OnPress_ToggleCameraSettings() => OnPress_ToggleSubState(SubViewType.CameraSettings);

    public void OnPress_ToggleAnimations() => OnPress_ToggleSubState(SubViewType.Animations);

    public void OnPress_ToggleNone() => OnPress_ToggleSubState(SubViewType.None);

    public void OnPress_ToggleClasses() => OnPress_ToggleSubState(SubViewType.Classes);
    
    public void OnPress_ToggleHazards() => OnPress_ToggleSubState(SubViewType.Hazards);
    
    public void OnPress_ToggleHelpers() => OnPress_ToggleSubState(SubViewType.Helpers);
    
    public void OnPress_ToggleObstacles() => OnPress_ToggleSubState(SubViewType.Obstacles);
    
    public void OnPress_ToggleSuddenDeath() => OnPress_ToggleSubState(SubViewType.SuddenDeath);

    #endregion

    /// <summary>
    /// Example: with Classes open, pressing Hazards hides Classes and shows Hazards. Pressing
    /// Hazards again hides it and leaves None. Pressing None closes whatever is open, because
    /// SetStateForViewType ignores None.
    /// </summary>
    private void OnPress_ToggleSubState(SubViewType pressedType)
    {
        // The old panel is hidden first, so it closes both when switching and when the same button
        // is pressed twice.
        SetStateForViewType(subViewType, false);

        if (subViewType == pressedType)
        {
            subViewType = SubViewType.None;
            return;
        }

        subViewType = pressedType;
        SetStateForViewType(subViewType, true);
    }

    private void SetStateForViewType(SubViewType type, bool state)
    {
        switch (type)
        {
            // None, and any value outside the enum, fall through here with no panel to change.
            case SubViewType.None:
            default:
                break;
            case SubViewType.LightSettings:
                lightSettingsView.SetActive(state);
                break;
            case SubViewType.CameraSettings:
                cameraSettingsView.SetActive(state);
                break;
            case SubViewType.Animations:
                animationsView.SetActive(state);
                break;
            case SubViewType.Classes:
                classesView.SetActive(state);
                break;
            case SubViewType.Hazards:
                hazardsView.SetActive(state);
                break;
            case SubViewType.Helpers:
                helpersView.SetActive(state);
                break;
            case SubViewType.Obstacles:
                obstaclesView.SetActive(state);
                break;
            case SubViewType.SuddenDeath:
                suddenDeathsView.SetActive(state);
                break;
        }
    }
}
