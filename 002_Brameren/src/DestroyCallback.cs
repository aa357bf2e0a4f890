/*
 * Runs a stored action when its GameObject is destroyed; InstantiateDestroyCallback adds the
 * component and stores the action.
 */
using System;
using UnityEngine;

public class DestroyCallback : MonoBehaviour
{
    private Action callback;

    private void OnDestroy()
    {
        if(callback != null)
        {
            callback.Invoke();
        }
    }

    public static DestroyCallback InstantiateDestroyCallback(GameObject target, Action callback)
    {
        var instance = target.AddComponent<DestroyCallback>();
        instance.callback = callback;
        return instance;
    }
}
