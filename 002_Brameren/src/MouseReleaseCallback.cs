/*
 * Calls a stored action with its stored arguments on the next left mouse button release, then
 * removes itself. InstantiateCallback adds one such component per call to a single shared
 * GameObject made on first use.
 */
using System;
using UnityEngine;

public class MouseReleaseCallback : MonoBehaviour
{
    private static GameObject mouseReleaseContainer;

    private Action<object[]> callback;
    private object[] callbackInfo;

    private void Update() {
        if(Input.GetMouseButtonUp(0)) {
            callback(callbackInfo);
            // Destroys only this component, so the shared object stays for later calls.
            Destroy(this);
        }
    }

    public static void InstantiateCallback(Action<object[]> callback, params object[] callbackInfo) {
        if(mouseReleaseContainer == null) {
            mouseReleaseContainer = new GameObject();
        }

        MouseReleaseCallback releaseCallback = mouseReleaseContainer.AddComponent<MouseReleaseCallback>();
        releaseCallback.callback = callback;
        releaseCallback.callbackInfo = callbackInfo;
    }
}
