/*
 * Keeps a static registry that maps a name set in the inspector, together with the owning scene's
 * name, to a GameObject, so code can look objects up by name. Each component adds its entry on
 * Awake and removes it on OnDestroy, and SetReferenceName re-registers it under a new name.
 * Lookups scan the list in insertion order and return the first match, or null if nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalraTix
{
    public class SceneObjectReference : MonoBehaviour
    {
        /// <summary>
        /// Shared across all scenes and allows repeated scene-and-name pairs; the earliest entry
        /// shadows later ones.
        /// </summary>
        private static List<ObjectReference> ObjectReferences = new List<ObjectReference> ();

        [SerializeField]
        private string referenceName = string.Empty;

        private class ObjectReference
        {
            public ObjectReference (string sceneName, string referenceName, GameObject gameObject)
            {
                this.sceneName = sceneName;
                this.referenceName = referenceName;
                this.gameObject = gameObject;
            }

            public string sceneName;
            public string referenceName;
            public GameObject gameObject;
        }

        private void Awake ()
        {
            AddSelfToList ();
        }

        private void OnDestroy ()
        {
            RemoveSelfFromList ();
        }

        private void AddSelfToList ()
        {
            string name = gameObject.scene.name;
            ObjectReference reference = new ObjectReference (name, referenceName, gameObject);
            if (GetReferenceInScene (name, referenceName) != null) {
                Debug.LogWarning ("A reference with the same scene & name already exist, the newly added object will only be returned if the existing ones are removed.");
            }
            ObjectReferences.Add (reference);
        }

        private void RemoveSelfFromList ()
        {
            for (int i = 0; i < ObjectReferences.Count; i++) {
                // Matching by GameObject removes this object's entry whatever name it was stored
                // under; only the first match is removed.
                if (ObjectReferences [i].gameObject == gameObject) {
                    ObjectReferences.RemoveAt (i);
                    break;
                }
            }
        }

        public void SetReferenceName (string newReferenceName)
        {
            // Removing then adding moves the entry to the end of the list, so among duplicates it
            // now loses to any older entry.
            RemoveSelfFromList ();
            referenceName = newReferenceName;
            AddSelfToList ();
        }

        public static GameObject GetReference (string referenceName)
        {
            // Ignores scene, so with the same name in two scenes the entry registered first is
            // returned.
            for (int i = 0; i < ObjectReferences.Count; i++) {
                if (ObjectReferences [i].referenceName == referenceName) {
                    return ObjectReferences [i].gameObject;
                }
            }
            return null;
        }

        public static GameObject GetReferenceInScene (string sceneName, string referenceName)
        {
            for (int i = 0; i < ObjectReferences.Count; i++) {
                if (ObjectReferences [i].referenceName == referenceName && ObjectReferences [i].sceneName == sceneName) {
                    return ObjectReferences [i].gameObject;
                }
            }
            return null;
        }
    }
}
