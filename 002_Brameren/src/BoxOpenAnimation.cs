/*
 * Two public handlers each pass one serialized container to GUIUtil.SetActive with true. Nothing
 * in this class turns the containers off again.
 */
using UnityEngine;

public class BoxOpenAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject onOpenEffectContainer;
    [SerializeField]
    private GameObject onOpenFinishContainer;

    #region AnimEvents
    
    public void OnOpenEffect()
    {
        GUIUtil.SetActive(onOpenEffectContainer, true);
    }

    public void OnOpenFinish()
    {
        GUIUtil.SetActive(onOpenFinishContainer, true);
    }

    #endregion

}
