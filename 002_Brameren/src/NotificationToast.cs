/*
 * UI contract that the notification manager drives: SetData, then Show, later Hide.
 */
using UnityEngine;

public abstract class NotificationToast : MonoBehaviour
{
    public abstract void SetData(NotificationData data);
    public abstract void Show();
    public abstract void Hide();

}
