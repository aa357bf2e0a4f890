using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on a root of an additively loaded scene and names that scene's container object, which a
/// caller may keep inactive until it is shown. Looked up by scene name while the scene is loaded.
/// </summary>
public class SceneContainerObject : MonoBehaviour
{
    private static readonly Dictionary<string, SceneContainerObject> containers = new Dictionary<string, SceneContainerObject>();

    [SerializeField]
    private GameObject reference;

    private string sceneName;

    private void Awake()
    {
        sceneName = gameObject.scene.name;
        containers[sceneName] = this;
    }

    private void OnDestroy()
    {
        if (containers.TryGetValue(sceneName, out SceneContainerObject registered) && registered == this)
        {
            containers.Remove(sceneName);
        }
    }

    /// <summary>
    /// Null when no loaded scene of that name holds a container.
    /// </summary>
    public static GameObject GetReference(string sceneName)
    {
        return containers.TryGetValue(sceneName, out SceneContainerObject container) ? container.reference : null;
    }
}
