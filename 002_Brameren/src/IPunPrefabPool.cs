/*
 * Contract for creating a GameObject from a prefab id, position and rotation, and for destroying
 * it.
 */
using UnityEngine;

public interface IPunPrefabPool
{
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
    void Destroy(GameObject gameObject);
}
