using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How a canvas scaler matches width or height for each screen aspect ratio, and how often
/// CanvasScalerHelper checks the aspect again.
/// </summary>
[CreateAssetMenu(fileName = "CanvasScalingData", menuName = "GalraTix/Canvas Scaling Data")]
public class SOCanvasScalingData : ScriptableObject
{
    [Serializable]
    public class AspectScaling
    {
        /// <summary>
        /// Width divided by height, e.g. 1.78 for 16:9.
        /// </summary>
        public float aspect;
        /// <summary>
        /// 0 matches the width, 1 the height.
        /// </summary>
        [Range(0f, 1f)]
        public float matchWidthOrHeight;
    }

    [SerializeField]
    private float cooldownTime = 1f;

    [SerializeField]
    private List<AspectScaling> aspectScalings = new List<AspectScaling>();

    /// <summary>
    /// Seconds between two checks of the screen aspect.
    /// </summary>
    public float GetCooldownTime()
    {
        return cooldownTime;
    }

    /// <summary>
    /// The match of the entry with the closest aspect, e.g. entries 1.33 and 2.0 give 2.0's match
    /// for 1.78; with no entries the width is matched (0).
    /// </summary>
    public float GetCanvasScaleForAspect(float aspect)
    {
        AspectScaling closest = null;
        for (int i = 0; i < aspectScalings.Count; i++)
        {
            if (closest == null || Mathf.Abs(aspectScalings[i].aspect - aspect) < Mathf.Abs(closest.aspect - aspect))
                closest = aspectScalings[i];
        }
        return (closest != null) ? closest.matchWidthOrHeight : 0f;
    }
}
