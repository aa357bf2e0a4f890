/*
 * Asset holding a test height and an editor update toggle for safe-area testing.
 */
using UnityEngine;

public class SOSafeAreaTesting : ScriptableObject
{
    public float TestHeight;
    public bool ApplyOnUpdateForEditor;
}
