using System.Collections.Generic;
using UnityEngine;

namespace Brameren
{
    /// <summary>
    /// The state of an object pool that ObjectPoolAux works on: the objects handed out, the ones put
    /// to sleep for reuse, the timed returns, and the transform sleeping GameObjects are kept under.
    /// </summary>
    public class ObjectPool
    {
        /// <summary>
        /// Live instance to the prefab it was made from.
        /// </summary>
        public Dictionary<UnityEngine.Object, UnityEngine.Object> lively;
        /// <summary>
        /// Prefab to the instances waiting for reuse.
        /// </summary>
        public Dictionary<UnityEngine.Object, Stack<UnityEngine.Object>> sleepers;
        public List<ObjectReaper> reapers;
        public Transform sleepersRoot;
    }

    /// <summary>
    /// A live instance to be returned to its pool once timer (seconds) runs out.
    /// </summary>
    public struct ObjectReaper
    {
        public UnityEngine.Object instance;
        public float timer;
    }
}
