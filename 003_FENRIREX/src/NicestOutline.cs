using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// Outline effect for a UI graphic (e.g. a Text) made of several outlines drawn around it, each
    /// with its own color and distance. Nothing is drawn in this build: the outlines keep what is
    /// set on them.
    /// </summary>
    [AddComponentMenu("FENRIREX/Nicest Outline")]
    public class NicestOutline : MonoBehaviour
    {
        [Serializable]
        public class Outline
        {
            public Color ColorNew = Color.black;
            public Vector2 Distance = new Vector2(1f, -1f);
        }

        public List<Outline> Outlines = new List<Outline>();
    }
}
