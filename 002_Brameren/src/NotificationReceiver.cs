/*
 * Base for notification scene components; Start is a coroutine so subclasses can wait before
 * subscribing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class NotificationReceiver : MonoBehaviour
{
    protected virtual IEnumerator Start()
    {
        yield break;
    }

    protected virtual void OnDestroy()
    {
    }
}
