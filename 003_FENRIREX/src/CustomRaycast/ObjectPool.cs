using System;
using System.Collections.Generic;

namespace FENRIREX.CustomRaycast
{
    /// <summary>
    /// Keeps released objects for reuse. Get hands out a kept one or a new one; the optional
    /// actions run on every object handed out and on every one given back.
    /// </summary>
    internal class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> stack = new Stack<T>();
        private readonly Action<T> actionOnGet;
        private readonly Action<T> actionOnRelease;

        public ObjectPool(Action<T> actionOnGet, Action<T> actionOnRelease)
        {
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            T element = stack.Count > 0 ? stack.Pop() : new T();
            if (actionOnGet != null)
                actionOnGet(element);
            return element;
        }

        /// <summary>
        /// Giving back an object that is already kept would hand it out twice later, so it is
        /// refused with an error.
        /// </summary>
        public void Release(T element)
        {
            if (stack.Count > 0 && stack.Contains(element))
            {
                UnityEngine.Debug.LogError("ObjectPool: trying to release an object that is already released to the pool.");
                return;
            }
            if (actionOnRelease != null)
                actionOnRelease(element);
            stack.Push(element);
        }
    }
}
