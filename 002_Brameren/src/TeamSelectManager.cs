/*
 * Holds the team-select scene's 3D camera and its slot views as a per-scene singleton. The
 * camera's on/off state lives in a static field, so SetCameraState works before the manager exists
 * and Awake applies the stored value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using GalraTix;

public class TeamSelectManager : SingleSceneSingleton<TeamSelectManager>
{
    [SerializeField]
    private Camera camera3DView;

    [SerializeField]
    private TeamSelectClassView[] teamViews;

    private static bool cameraState = false;
    protected override void Awake()
    {
        SetInstance(this);

        if(this.camera3DView.targetTexture != null && 
            !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB1555))
        {
            // On devices without ARGB1555 render-texture support, the camera's target texture is
            // switched to ARGB32.
            this.camera3DView.targetTexture.format = RenderTextureFormat.ARGB32;
        }

        this.camera3DView.enabled = cameraState;

        GalraTixManager.OnSwitchCompleted += OnSwitchCompleted;
    }

    private void OnSwitchCompleted(SceneGroupTemplate from, SceneGroupTemplate to)
    {
        // The handler removes itself, so only the first completed switch makes this scene the
        // active one.
        GalraTixManager.OnSwitchCompleted -= OnSwitchCompleted;
        SceneManager.SetActiveScene(this.gameObject.scene);
    }

    public void SetChoosingState(bool isChoosing)
    {
        foreach(var teamView in teamViews)
        {
            teamView.SetChoosingState(isChoosing);
        }
    }

    public void OnPressedTeamSlot(int teamIndex)
    {
        // teamIndex indexes teamViews directly, so it must lie within the array.
        teamViews[teamIndex].OnPressedView();
    }

    public static void SetCameraState(bool state)
    {
        cameraState = state;
        if (SingleSceneSingleton<TeamSelectManager>.Exists)
            SingleSceneSingleton<TeamSelectManager>.Instance.camera3DView.enabled = cameraState;
    }
}
