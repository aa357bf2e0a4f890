using UnityEngine;

/// <summary>
/// Sits on the collider that the board's mouse raycast hits and names the visual tile it belongs
/// to.
/// </summary>
public class VisualTileCollider : MonoBehaviour
{
    [SerializeField]
    private VisualTile owner;

    public VisualTile Owner
    {
        get { return owner; }
    }
}
