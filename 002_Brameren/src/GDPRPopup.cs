/*
 * Hooks for a consent popup's buttons: one opens the privacy policy, one records acceptance; Show
 * and Hide toggle the popup object.
 */
using UnityEngine;

public class GDPRPopup : MonoBehaviour
{
    public void OnPressPrivacyPolicy()
    {
        GDPRUtil.OpenPrivacyPolicy();
    }

    public void OnPressAccept()
    {
        Brameren.GDPRHelper.SetTermsAccepted();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
