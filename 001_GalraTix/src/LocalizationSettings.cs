/*
 * A ScriptableObject asset, created from the editor's asset menu, that keeps a list of
 * per-language settings and hands out their file names as an array.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "TSLocalization/New LocalizationSettings", fileName = "LocalizationSettings")]
public class LocalizationSettings : ScriptableObject
{
    public List<LanguageSetting> languageSettings = new List<LanguageSetting>();


    public string[] GetFileNames()
    {
        // The result keeps list order, one entry per setting, and an empty list yields an empty
        // array.
        string[] results = new string[languageSettings.Count];
        for(int i = 0; i < languageSettings.Count; i++)
        {
            results[i] = languageSettings[i].fileName;
        }

        return results;
    }
}
