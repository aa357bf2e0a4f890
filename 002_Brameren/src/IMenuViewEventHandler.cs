/*
 * Receives menu view events as a handle plus an object array whose items implementers must cast.
 */
using UnityEngine;

public interface IMenuViewEventHandler
{
    void OnMenuViewEvent(MenuViewEventHandle handle, object[] args);
}
