/*
 * Destroys its GameObject once a per-frame countdown reaches zero; the overload taking an action
 * also attaches a DestroyCallback, so that action runs on that destruction.
 */
using System;
using UnityEngine;

public class DestroyTimer : MonoBehaviour
{
    [SerializeField]
    float timeTillDisappear;

    private void Update()
    {
        timeTillDisappear -= Time.deltaTime;

        // A zero or negative start time destroys the object on the first Update.
        if (timeTillDisappear <= 0)
        {
            Destroy(gameObject);
        }
    }

    public static void InstantiateTimer(GameObject target, Action callback, float timeTillDisappear = 2f)
    {
        var instance = target.AddComponent<DestroyTimer>();
        instance.timeTillDisappear = timeTillDisappear;

        if(callback != null)
        {
            DestroyCallback.InstantiateDestroyCallback(target, callback);
        }
    }

    public static void InstantiateTimer(GameObject target, float timeTillDisappear = 2f)
    {
        var instance = target.AddComponent<DestroyTimer>();
        instance.timeTillDisappear = timeTillDisappear;
    }

}
