/*
 * Relays Unity's mouse messages, which Unity sends to objects with a collider, to C# events, so
 * other code can react without its own MonoBehaviour. Each handler raises its event only when it
 * has subscribers.
 */
using UnityEngine;

public class UIInteractionRelayer : MonoBehaviour
{
    public delegate void UIInteraction ();
    
    public event UIInteraction onMouseDown = null;
    
    void OnMouseDown ()
    {
        if (onMouseDown != null)
        {
            onMouseDown ();
        }
    }
    
    public event UIInteraction onMouseUp = null;
    
    void OnMouseUp ()
    {
        if (onMouseUp != null)
        {
            onMouseUp ();
        }
    }
    
    public event UIInteraction onMouseDrag = null;
    
    void OnMouseDrag ()
    {
        if (onMouseDrag != null)
        {
            onMouseDrag ();
        }
    }
    
    public event UIInteraction onMouseEnter = null;
    
    void OnMouseEnter ()
    {
        if (onMouseEnter != null)
        {
            onMouseEnter ();
        }
    }
    
    public event UIInteraction onMouseExit = null;
    
    void OnMouseExit ()
    {
        if (onMouseExit != null)
        {
            onMouseExit ();
        }
    }
    
    public event UIInteraction onMouseOver = null;
    
    void OnMouseOver ()
    {
        if (onMouseOver != null)
        {
            onMouseOver ();
        }
    }
}
