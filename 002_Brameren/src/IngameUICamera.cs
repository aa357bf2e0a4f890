/*
 * Polls every frame for the camera in the common GUI scene, then copies this object's position
 * onto that camera each frame.
 */
using System.Collections;
using GalraTix;
using UnityEngine;

public class IngameUICamera : MonoBehaviour
{
    Camera commonUICamera;

    private IEnumerator Start()
    {
        var commonUICameraObject = (SceneObjectReference.GetReferenceInScene("GUI_Common", "GUI_Common Camera"));

        while (commonUICameraObject == null)
        {
            yield return null;

            commonUICameraObject = (SceneObjectReference.GetReferenceInScene("GUI_Common", "GUI_Common Camera"));
        }

        commonUICamera = commonUICameraObject.GetComponent<Camera>();
    }

    private void Update()
    {
        // Stays null until the coroutine finds the camera, so the position is copied only after
        // that.
        if (commonUICamera != null)
        {
            commonUICamera.transform.position = transform.position;
        }
    }
}
