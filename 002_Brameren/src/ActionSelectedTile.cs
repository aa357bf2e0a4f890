/*
 * Holds an optional effect group that ActionVisualizer.ShowSpecialHighlight plays on spawned tile
 * markers.
 */
using UnityEngine;

public class ActionSelectedTile : MonoBehaviour
{
    public FENRIREX.TSEffectsGroup specialSelectEffect;
}
