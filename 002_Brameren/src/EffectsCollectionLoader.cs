/*
 * On Awake, instantiates each assigned effects-collection prefab as a child of this object,
 * skipping null list entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectsCollectionLoader : MonoBehaviour {
    [SerializeField] private List<GameObject> animationCollectionPrefabs = new List<GameObject>();

	void Awake () {
	    foreach (var prefab in animationCollectionPrefabs) {
	        if (prefab != null) {
	            Instantiate(prefab, this.transform);
            }
	    }
	}


}
