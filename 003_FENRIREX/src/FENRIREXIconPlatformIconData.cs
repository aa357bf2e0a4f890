/*
 * Serializable per-key icon record: a default sprite plus per-platform overrides, which the lookup
 * scans in order and falls back from to the default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
    [Serializable]
    public class FENRIREXIconPlatformIconData
    {
        public Sprite defaultIcon;
        public string iconKey = "";
        public List<FENRIREXIconPlatformSubData> platformsData = new List<FENRIREXIconPlatformSubData>();
    }

    [Serializable]
    public class FENRIREXIconPlatformSubData
    {
        public FENRIREXIconPlatformTypes platform;
        public Sprite icon;
    }
}
