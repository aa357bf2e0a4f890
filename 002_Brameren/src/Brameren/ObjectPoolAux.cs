/*
 * Packs a non-negative int into a 16-bit value as a 12-bit mantissa plus a decimal exponent, and
 * keeps a prefab-keyed object pool in which instances move between a live map and per-prefab
 * sleeper stacks. Spawning pops a sleeper for the prefab or instantiates a new object, then
 * records the instance against its prefab; destroying moves a recorded instance back onto that
 * prefab's stack. Timed destroys queue reaper entries that UpdatePool counts down each frame.
 * StartPool must run before any other pool call, since it creates the shared collections.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brameren
{
    public static class Health16
    {
        public const int min = 0;
        /// <summary>
        /// 4095 times 10^4: the largest 12-bit mantissa with a four-step exponent.
        /// </summary>
        public const int max = 40_950_000;

        public static short Encode(int v)
        {
            long v64 = v;
            int e = 0;

            // Each pass drops one decimal digit and adds one to the exponent until the value fits
            // in 12 bits; for example 50000 becomes 5000 and then 500, giving 500 with exponent 2,
            // and it decodes back to 50000.
            while (v64 > 0xFFF) 
            {
                // Multiplying by 0x1999999A and shifting right by 32 divides by about ten without
                // a division instruction, and within min..max the result is the truncated
                // quotient.
                v64 = (v64 * 0x1999999A) >> 32;
                e++;
            }
            return (short)((int)v64 | (e << 12));
        }

        public static int Decode(short v)
        {
            int exp = (v & 0xFFF);
            int e = (int)((uint)v >> 12);
            while (e-- > 0)
                exp *= 10;
            return exp;
        }
    }

    public static class ObjectPoolAux
    {
        public static void StartPool(this ObjectPool pool)
        {
            pool.lively = new Dictionary<UnityEngine.Object, UnityEngine.Object>();
            pool.sleepers = new Dictionary<UnityEngine.Object, Stack<UnityEngine.Object>>();
            pool.reapers = new List<ObjectReaper>();
        }

        public static void UpdatePool(this ObjectPool pool)
        {
            // Walks backwards so that RemoveAt does not shift entries that have not been visited
            // yet.
            for (int i = pool.reapers.Count - 1; i >= 0; --i)
            {
                var o = pool.reapers[i];

                // Entries that still have time left are written back so the list keeps the reduced
                // timer.
                if ((o.timer -= Time.deltaTime) > 0f)
                    pool.reapers[i] = o;
                else
                {
                    pool.reapers.RemoveAt(i);
                    Reap(pool, o.instance);
                }
            }
        }

        public static void ClearPool(this ObjectPool pool)
        {
            // Pending timed destroys run at once rather than being dropped.
            foreach (var r in pool.reapers)
            {
                Reap(pool, r.instance);
            }
            pool.reapers.Clear();
        }

        private static void Reap(ObjectPool pool, UnityEngine.Object o)
        {
            // Only the GameObject overload deactivates the instance.
            if (o is GameObject)
                DestroyPooled(pool, (GameObject)o);
            else
                DestroyPooled(pool, o);
        }

        public static GameObject InstantiatePooled(this ObjectPool pool, UnityEngine.Object prefab, Vector3 position, Quaternion rotation)
        {
            Debug.BeginSample(prefab != null ? prefab.name : "??");
            var o = pool.GetPoolObject<GameObject>(prefab);

            if (o == null)
            {
                // With worldPositionStays false, the instance keeps its local transform values
                // under sleepersRoot.
                o = (GameObject)UnityEngine.Object.Instantiate(prefab,
                    position,
                    rotation);
                o.transform.SetParent(pool.sleepersRoot, false);
            }
            else
            {
                o.transform.position = position;
                o.transform.rotation = rotation;
                // The scale is reset because a reused instance may have been scaled in its earlier
                // use.
                o.transform.localScale = Vector3.one;
                o.SetActive(true);
            }

            if (o != null)
            {
                // Dictionary.Add throws if this instance is already recorded as live.
                pool.lively.Add(o, prefab);
            }
            Debug.EndSample();
            return o;
        }

        public static GameObject InstantiatePooled(this ObjectPool pool, UnityEngine.Object prefab, Vector3 position, Quaternion rotation, float lifeTime)
        {
            var result = pool.InstantiatePooled(prefab, position, rotation);
            // Queues a reaper entry that returns the instance to the pool after lifeTime seconds
            // of UpdatePool ticks.
            pool.DestroyPooled(result, lifeTime);
            return result;
        }

        public static T GetPoolObject<T>(this ObjectPool pool, UnityEngine.Object prefab) where T : UnityEngine.Object
        {
            T o = null;
            Stack<UnityEngine.Object> stack;

            if (pool != null && prefab != null &&  pool.sleepers.TryGetValue(prefab, out stack)
                && stack != null && stack.Count > 0)
            {
                // A sleeper destroyed meanwhile counts as a miss.
                var r = stack.Pop();
                if (r != null)
                    o = r as T;
            }

            if (o == null)
                Debug.LogWarningf(LogMode.Pooling, "InstantiatedPooled: regenerating object for {0}", prefab.name);

            return o;
        }

        public static T InstantiatePooled<T>(this ObjectPool pool, UnityEngine.Object prefab) where T : UnityEngine.Object
        {
            Debug.BeginSample(prefab != null ? prefab.name : "??");
            var o = pool.GetPoolObject<T>(prefab);

            if (o == null)
            {
                o = (T)UnityEngine.Object.Instantiate(prefab);
                if (o is GameObject)
                    (o as GameObject).transform.SetParent(pool.sleepersRoot, false);
            }
            else if (o is GameObject)
            {
                (o as GameObject).SetActive(true);
            }
            if (o != null)
            {
                pool.lively.Add(o, prefab);
            }
            Debug.EndSample(); 
            return o;
        }

        public static T InstantiatePooled<T>(this ObjectPool pool, UnityEngine.Object prefab, float lifeTime) where T : UnityEngine.Object
        {
            var result = pool.InstantiatePooled<T>(prefab);
            pool.DestroyPooled(result, lifeTime);
            return result;
        }

        public static void DestroyPooled(this ObjectPool pool, GameObject o)
        {
            if (o != null)
            {
                // Untracked objects only get a warning and are never destroyed here.
                if (pool.lively.ContainsKey(o))
                {
                    o.SetActive(false);
                    o.transform.SetParent(pool.sleepersRoot, false);
                    PutToSleep(pool, pool.lively[o], o);
                }
                else
                {
                    Debug.LogWarningf(o, "DestroyPooled: trying to destroy a gameobject that isn't pooled: {0}", o);
                }
            }
        }

        public static void DestroyPooled(this ObjectPool pool, UnityEngine.Object o)
        {
            if (o != null)
            {
                UnityEngine.Object prefab;
                if (pool.lively.TryGetValue(o, out prefab))
                {
                    var m = o as MonoBehaviour;
                    // Non-GameObject instances are only reparented, not deactivated.
                    if (m != null)
                        m.transform.SetParent(pool.sleepersRoot, false);
                    PutToSleep(pool, pool.lively[o], o);
                }
                else
                {
                    Debug.LogWarningf(o, "DestroyPooled: trying to destroy an object that isn't pooled: {0}", o);
                }
            }
        }

        static void PutToSleep(ObjectPool pool, UnityEngine.Object prefab, UnityEngine.Object o)
        {
            // The instance leaves the live map before it is stacked, so a later destroy of the
            // same object only warns.
            pool.lively.Remove(o);
            Stack<UnityEngine.Object> stack;
            // A prefab's stack is created lazily the first time one of its instances goes to
            // sleep.
            if (!pool.sleepers.TryGetValue(prefab, out stack))
                pool.sleepers.Add(prefab, stack = new Stack<UnityEngine.Object>());
            stack.Push(o);
        }

        public static void DestroyPooled(this ObjectPool pool, UnityEngine.Object o, float time)
        {
            if (o != null)
            {
                // The instance is not checked against the live map until the timer runs out.
                pool.reapers.Add(new ObjectReaper { timer = time, instance = o });
            }
        }

        public static void WarmPool<T>(this ObjectPool pool, UnityEngine.Object prefab, Int32 count) where T : UnityEngine.Object
        {
            // Each instance is spawned and then put to sleep straight away; a count of zero or
            // less does nothing.
            for (int i = 0; i < count; ++i)
            {
                var o = pool.InstantiatePooled<T>(prefab);
                Reap(pool, o);
            }
        }
    }
}
