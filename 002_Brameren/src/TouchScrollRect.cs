/*
 * Passes each drag's pointer delta since the last event to streetCam.Orbit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchScrollRect : MonoBehaviour, IDragHandler
{
    public StreetViewCamerav2 streetCam;

    public void OnDrag (PointerEventData eventData)
    {
        var deltaPosition = eventData.delta;
        streetCam.Orbit(deltaPosition);
    }
}
