/*
 * Button handler that switches from the current scene template to the assigned one.
 */
using GalraTix;
using UnityEngine;

public class TempGoToTemplate : MonoBehaviour
{
    public SceneGroupTemplate toTemplate;

    public void OnClickToTemplate()
    {
        GalraTixManager.SwitchToTemplate(GalraTixSettings.Current, toTemplate);
    }
}
