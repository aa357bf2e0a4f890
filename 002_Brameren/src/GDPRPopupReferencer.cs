/*
 * Publishes the scene's serialized popup through a static property, returning null when no
 * instance has registered itself yet.
 */
using UnityEngine;

public class GDPRPopupReferencer : SingleSceneSingleton<GDPRPopupReferencer>
{
    [SerializeField] GDPRPopup gdprPopup;

    public static GDPRPopup GDPRPopup
    {
        get { return Exists ? Instance.gdprPopup : null; }
    }

    protected override void Awake()
    {
        SetInstance(this);
    }
}
