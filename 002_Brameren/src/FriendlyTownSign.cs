/*
 * Friendly-match sign: shows the town name in full colour, the translated play-mode name and one
 * skull per kill needed to win.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class FriendlyTownSign : BaseTownSign
{
    [SerializeField] private Text modeText = null;

    public void SetValues(string townName, int killstoWin, PlayModeType mode)
    {
        SetTitle(townName);
        SetGrayscale(false);

        // The key is mode_, then the lowercased mode name, then _name.
        string locKey = string.Format("mode_{0}_name", mode.ToString().ToLower());
        string modeString = TSLocalization.GetTranslation(locKey);
        GUIUtil.SetText(modeText, modeString);

        SetSkullsToCount(killstoWin);
    }
}
