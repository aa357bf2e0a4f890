/*
 * Pins a set of transforms to a reference transform. LockTransformsInside adds a transform and all
 * its descendants. Setting IsLocked to true records each transform's world matrix relative to the
 * reference. While locked, each Unity_LateUpdate call rebuilds their world position and rotation
 * from that record and the reference's current matrix. With no reference set, both steps do
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TransformLocker
{
    private bool isLocked;
    public bool IsLocked
    {
        get => isLocked;
        set
        {
            isLocked = value;
            if (isLocked) // set cache when locking it.
            {
                SetCache();
            }
        }
    }

    [Serializable]
    private class CachedTransform
    {
        public Transform transform;

        Matrix4x4 cache = Matrix4x4.identity;
        public void SetCache(Matrix4x4 relativeTo)
        {
            // Stores the transform in the reference's space as inverse(reference) times world.
            // ApplyCache multiplies back, so if the reference moves 1 unit in x, the transform
            // moves with it.
            cache = relativeTo.inverse * transform.localToWorldMatrix;
        }

        public void ApplyCache(Matrix4x4 relativeTo)
        {
            Matrix4x4 matrix = relativeTo * cache;
            // Only position and rotation are written back; the scale in the cached matrix is not
            // applied.
            transform.SetPositionAndRotation(matrix.GetColumn(3), matrix.rotation);
        }
    }
    
    [SerializeField]
    List<CachedTransform> transforms = new List<CachedTransform>();

    Transform relativeTo;

    private void SetCache()
    {
        if (relativeTo == null)
        {
            return;
        }

        for (int i = 0; i < transforms.Count; i++)
        {
            transforms[i].SetCache(relativeTo.localToWorldMatrix);
        }
    }

    private void ApplyCache()
    {
        if (relativeTo == null)
        {
            return;
        }

        for (int i = 0; i < transforms.Count; i++)
        {
            transforms[i].ApplyCache(relativeTo.localToWorldMatrix);
        }
    }

    public void Unity_LateUpdate()
    {
        if (IsLocked)
        {
            ApplyCache();
        }
    }

    public void LockTransformsInside(Transform transform)
    {
        transforms.Add(new CachedTransform()
        {
            transform = transform
        });

        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            LockTransformsInside(child);
        }
    }

    /// <summary>
    /// Call this before setting IsLocked to true, because the cache is taken only at that moment.
    /// </summary>
    public void SetRelativeTo(Transform relativeToTransform)
    {
        relativeTo = relativeToTransform;
    }
}
