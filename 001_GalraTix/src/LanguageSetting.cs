/*
 * Per-language configuration read by TSLocalization. languageString selects the entry, and
 * fileName names the resource under "Localization/". unityRepresentative matches the system
 * language. The platform font name lists pick OS fonts, with font as the fallback, and
 * isRightToLeft drives TSRTLFormatter.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LanguageSetting
{
    public string                   name                 = string.Empty;
    public string                   languageString       = string.Empty;
    public string                   fileName             = string.Empty;
    public SystemLanguage           unityRepresentative  = SystemLanguage.Unknown;
    public Font                     font;
    public string                   PS4LanguageString    = string.Empty;
    public string                   XboxOneSystemLanguage = string.Empty;
    public bool                     isRightToLeft;
    public List<string>             useBuiltInAndroidFonts = new List<string>();
    public List<string>             useBuiltInIOSFonts     = new List<string>();
    public List<string>             useBuiltInStandard     = new List<string>();

    [HideInInspector]
    public Dictionary<int, Font>    loadedFonts = new Dictionary<int, Font>();
}
