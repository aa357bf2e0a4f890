/*
 * Scene singleton that loads the key-to-text table for one language from a LocalizationDataSO
 * resource and answers translation and font queries for it. Awake registers with the scene
 * initializer, and Start loads the default language before completing it, so scene setup waits for
 * the first load. Each successful load rebuilds activeLocalizationRows and raises
 * OnLocalizationUpdated, which text and alignment components listen to. Static accessors fall back
 * to the raw key or null while no instance exists.
 */
using System;
using UnityEngine;
using GalraTix;
using System.Collections.Generic;
using System.Globalization;
using Opencoding.CommandHandlerSystem;

public class TSLocalization : SingleSceneSingleton<TSLocalization>
{
    /// <summary>
    /// Static, and set at the end of every load, so duplicate key warnings appear only during the
    /// first load in the process.
    /// </summary>
    private static bool  CheckedForDuplicates;
    /// <summary>
    /// When true, every found translation is replaced by one asterisk per character of its key.
    /// </summary>
    private static bool  useTestLocalization          = false;
    public delegate      void TSLocalizationUpdateHandler();
    /// <summary>
    /// Static, so subscribers stay attached across instances and must remove themselves, as the
    /// text components do in OnDestroy.
    /// </summary>
    public static        event TSLocalizationUpdateHandler   OnLocalizationUpdated;
    public static        bool IsLocalizationEnabled   = true;
    /// <summary>
    /// Resources folder prefix; a setting's fileName is appended to it.
    /// </summary>
    private static       string localizationFileName  = "Localization/";
    [SerializeField]
    private              LocalizationSettings settings;
    private              GalraTix.SceneInitializer sceneInitializer;
	private              LanguageSetting activeLanguageSetting;
    /// <summary>
    /// Rows of the active language by key; cleared and refilled on each successful load.
    /// </summary>
    private              Dictionary<string, ParsedLocalizationRow> activeLocalizationRows = new Dictionary<string, ParsedLocalizationRow>();
    /// <summary>
    /// While true, LoadSystemDefaultLocalization ignores the system language and always picks the
    /// first configured language.
    /// </summary>
    private static       bool forceDefault = true;

    protected override void Awake()
    {
        SetInstance(this);
        sceneInitializer = SceneInitializer.GetInitializerForObject(gameObject);
        // Paired with Complete in Start, which runs after the default language is loaded, so the
        // scene initializer waits for this component's first load.
        sceneInitializer.WaitForCompletion(name);
        CommandHandlers.RegisterCommandHandlers(typeof(TSLocalization));
    }

    private void Start()
    {
        LoadSystemDefaultLocalization(); // Language setting is not initialized until a language gets loaded. Don't want to access the data without initializing it first.
        sceneInitializer.Complete(name);
    }
    protected override void OnDestroy()
    {
        CommandHandlers.UnregisterCommandHandlers(typeof(TSLocalization));
    }

    /// <summary>
    /// Loads the localization for ths system.
    /// </summary>
    public void LoadSystemDefaultLocalization()
    {
        if(settings == null)
        {
            Debug.LogError("The localization settings script object is not set");
            return;
        }
        if(settings.languageSettings == null || settings.languageSettings.Count == 0)
        {
            Debug.LogError("The localization settings script object has no language data in it.");
            return;
        }
        LanguageSetting defaultSetting = settings.languageSettings[0];
        SystemLanguage systemLanguage = Application.systemLanguage;
        // A generic Chinese system language is treated as Simplified, and an unknown one as
        // English, before searching for a matching unityRepresentative.
        if (systemLanguage == SystemLanguage.Chinese) systemLanguage = SystemLanguage.ChineseSimplified;
        if (systemLanguage == SystemLanguage.Unknown) systemLanguage = SystemLanguage.English; // If we don't recognize the system language, just set it to English
        // Find yields null when no setting matches; the first entry then remains the choice.
        LanguageSetting systemSetting = settings.languageSettings.Find(delegate (LanguageSetting l) { return l.unityRepresentative == systemLanguage; });
        if (!forceDefault)
        {
            if (systemSetting != null)
            {
                defaultSetting = systemSetting;
            }
        }
        if(defaultSetting != null)
        {
            LoadLocalization(defaultSetting.languageString);
        }
    }

    /// <summary>
    /// Loads the localization.
    /// </summary>
    /// <param name="languageString">Language string.</param>
    public bool LoadLocalization(string languageString)
    {
        if(settings == null) { Debug.LogError("The localozation setting scripte object is not set"); return false; }
        if(activeLanguageSetting != null)
        {
            // Requesting the active language again succeeds at once, without reloading or raising
            // the event.
            if (activeLanguageSetting.languageString == languageString) return true;
        }
        LanguageSetting languageSetting = settings.languageSettings.Find(delegate(LanguageSetting l) { return l.languageString == languageString; });
        if(languageSetting == null) { Debug.LogError("Could not load language settings for given language string: " + languageString); return false; }
        // Example: fileName "en" resolves to the resource "Localization/en".
        string resourceName = localizationFileName + languageSetting.fileName;

        LocalizationDataSO localizationNullable = Resources.Load<LocalizationDataSO>(resourceName);

        if (localizationNullable == null)
        {
            Debug.LogError("TSLocalization: Could not load LocalizationDataSO. Name: " + resourceName);
            return false;
        }

        // Now, extract the data from the object. Unload it directly.
        LocalizationData loaded = null;
        // If reading data throws, loaded stays null and the load fails below. If only the unload
        // throws, the data already read is still used.
        try
        {
            loaded = localizationNullable.data;
            Resources.UnloadAsset(localizationNullable);
        }
        catch(Exception e)
        {
            Debug.LogException(e);
        }

        if (loaded == null)
        {
            Debug.LogError("Could not convert the asset text to LocalizationData");
            return false;
        }

        // From here the old rows are discarded. A file with no usable keys leaves IsLanguagesSet
        // false, while CurrentLanguage already reports the new language.
        activeLanguageSetting = languageSetting;
        
        // Remap the data
        activeLocalizationRows.Clear();
        for (int i = 0; i < loaded.LOCALIZATION.Count; i++)
        {
            ParsedLocalizationRow row = loaded.LOCALIZATION[i];
            if (string.IsNullOrEmpty(row.key))
            {
                Debug.LogWarning("TSLocalization: data row has null \"stringName\"! Skipping entry");
                continue;
            }

            // The first row with a key wins; later duplicates are dropped.
            if (activeLocalizationRows.ContainsKey(row.key))
            {
                if (CheckedForDuplicates == false)
                {
                    Debug.LogWarning("[TSLocalization] DUPLICATE KEY: " + row.key);
                }
                continue;
            }
            else
            {
                activeLocalizationRows.Add(row.key, row);
            }
        }
        CheckedForDuplicates = true;

        // Raised only after the rows are complete, so handlers read the new language.
        if (OnLocalizationUpdated != null) OnLocalizationUpdated();
        return true;
    }

    /// <summary>
    /// Gets the translation of a key.
    /// </summary>
    /// <returns>The translation.</returns>
    /// <param name="key">Key.</param>
    public static string GetTranslation(string key, bool emptyStringIfNotExists = false, bool showWarningIfTranslationNotAvailable = true)
    {
        // Without an instance the key itself is returned, even when emptyStringIfNotExists is set.
        if(Instance != null)
		{
			return Instance.GetTranslationInternal(key, emptyStringIfNotExists, showWarningIfTranslationNotAvailable);
		}else
		{
			return key;
		}
    }
    /// <summary>
    /// Gets the translation.
    /// </summary>
    /// <returns>The translation.</returns>
    /// <param name="key">Key.</param>
    private string GetTranslationInternal(string key, bool emptyStringIfNotExists = false, bool showWarningIfTranslationNotAvailable = false)
    {
        // A null or empty key comes back unchanged, regardless of the flags.
        if (string.IsNullOrEmpty(key)) return key;

        // Fallback when no row exists or no language is set: the key, or an empty string on
        // request.
        string translation = emptyStringIfNotExists ? string.Empty : key;

        if (IsLanguagesSet && activeLocalizationRows.ContainsKey(key))
        {
            translation = activeLocalizationRows[key].Get(emptyStringIfNotExists, showWarningIfTranslationNotAvailable);
            if (useTestLocalization)
            {
                // Example: key "MENU_PLAY" becomes nine asterisks; the length follows the key, not
                // the translation.
                char[] asStars = new char[key.Length];
                for (int i = 0; i < asStars.Length; i++)
                {
                    asStars[i] = '*';
                }
                translation = new string(asStars);
            }
        }

        return translation;
    }

    public static Font GetFont(int fontSize)
    {
        if(Instance != null)
        {
            return Instance.GetFontInternal(fontSize);
        }else
        {
            return null;
        }
    }

    /// <summary>
    /// Gets the font with a specific size.
    /// Creates the font if it doesn't exist.
    /// </summary>
    /// <returns>The font.</returns>
    /// <param name="fontSize">Font size.</param>
    public Font GetFontInternal(int fontSize)
    {
        if(!IsLanguagesSet)
            return null;

        // The cache lives on the LanguageSetting, so each language keeps its own fonts per size,
        // and a language switch uses the new language's cache.
        if (activeLanguageSetting.loadedFonts.ContainsKey(fontSize))
            return activeLanguageSetting.loadedFonts[fontSize];

        List<string> fontsToTry = new List<string>();
        if (Application.platform == RuntimePlatform.Android)
            fontsToTry = activeLanguageSetting.useBuiltInAndroidFonts;
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            fontsToTry = activeLanguageSetting.useBuiltInIOSFonts;
        else
            fontsToTry = activeLanguageSetting.useBuiltInStandard;

        string fontName = string.Empty;
        // Picks the first name in the platform list that the OS reports as installed. Example:
        // list ["A", "B"] with only B installed creates B at the requested size.
        if(fontsToTry != null && fontsToTry.Count != 0)
        {
            List<string> availableFonts = new List<string>(Font.GetOSInstalledFontNames());
            for (int i = 0; i < fontsToTry.Count; i++)
            {
                if(availableFonts.Contains(fontsToTry[i]))
                {
                    fontName = fontsToTry[i];
                    break;
                }
            }
        }


        if (!string.IsNullOrEmpty(fontName))
        {
			Font useFont = Font.CreateDynamicFontFromOSFont(fontName, fontSize);
            activeLanguageSetting.loadedFonts.Add(fontSize, useFont);
        }else
        {
            // With no installed match, the setting's own font is cached for this size too, so the
            // OS is not queried again for it.
            activeLanguageSetting.loadedFonts.Add(fontSize, activeLanguageSetting.font);
        }
        return activeLanguageSetting.loadedFonts[fontSize];
    }

    /// <summary>
    /// All available languages names.
    /// </summary>
    /// <value>The languages names.</value>
    public List<LanguageSetting> AllLanguagesNames
    {
        get
        {
            // Returns the settings themselves, not names, or an empty new list when no settings
            // object is assigned.
            if(settings == null)
                return new List<LanguageSetting>();
            
            return settings.languageSettings;
        }
    }

    /// <summary>
    /// Returns the current language.
    /// </summary>
    /// <value>The current language.</value>
    public LanguageSetting CurrentLanguage
    {
        get
        {
            if (activeLanguageSetting == null) return null;
            return activeLanguageSetting;
        }
    }

	/// <summary>
	/// Gets the culture info for the current language
	/// </summary>
	/// <value>The current culture info.</value>
	public static CultureInfo CurrentCultureInfo
	{
		get
		{
            // Falls back to the system's current culture until an instance has loaded a language.
            // Otherwise it builds a culture from languageString, such as "de-DE".
            if (!SingleSceneSingleton<TSLocalization>.Exists || SingleSceneSingleton<TSLocalization>.Instance.activeLanguageSetting == null)
				return CultureInfo.CurrentCulture;
            return CultureInfo.CreateSpecificCulture(SingleSceneSingleton<TSLocalization>.Instance.activeLanguageSetting.languageString);
		}
	}


    /// <summary>
    /// Gets the index of the current language.
    /// </summary>
    /// <returns>The current language index.</returns>
    public int GetCurrentLanguageIndex()
    {
        // Needs a loaded language, since CurrentLanguage is dereferenced for each entry. No match
        // returns 0, the first language.
        for (int i = 0; i < settings.languageSettings.Count; i++)
        {
            if (CurrentLanguage.languageString == settings.languageSettings[i].languageString)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// True if the localization has loaded all data.
    /// </summary>
    /// <value><c>true</c> if this instance is languages set; otherwise, <c>false</c>.</value>
    public static bool IsLanguagesSet
    {
        get
        {
            if(Exists)
            {
                return Instance.GetIsLangauagesSet();
            }
            return false;
        }
    }

    public bool GetIsLangauagesSet()
    {
        if(settings == null)
            return false;
        if(activeLanguageSetting == null)
            return false;
        // A loaded language whose table had no valid keys still counts as not set.
        if(activeLocalizationRows == null || activeLocalizationRows.Count == 0)
            return false;

        return true;
    }

    /// <summary>
    /// Get the langauge index by the specified languageName.
    /// </summary>
    /// <returns>The langauge index.</returns>
    /// <param name="languageName">Language name.</param>
    public int GetLanguageIndex(string languageName)
    {
        // Matches the display name and returns -1 when nothing matches, unlike
        // GetCurrentLanguageIndex.
        List<LanguageSetting> all = AllLanguagesNames;

        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].name == languageName)
            {
                return i;
            }
        }

        return -1;
    }

    public string GetLanguageNameFromString(string langaugeString)
    {
        // Maps a languageString to its display name, or to an empty string when none matches.
        List<LanguageSetting> all = AllLanguagesNames;

        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].languageString == langaugeString)
            {
                return all[i].name;
            }
        }

        return string.Empty;
    }

    public string GetLanguageStringFromName(string languageName)
    {
        List<LanguageSetting> all = AllLanguagesNames;

        for (int i = 0; i < all.Count; i++)
        {
            if (all[i].name == languageName)
            {
                return all[i].languageString;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Get the next language.
    /// </summary>
    /// <returns>The next language.</returns>
    public string GetNextLanguage(int currentLanguage)
    {
        List<LanguageSetting> all = AllLanguagesNames;

        // Wraps from the last index to 0 and returns the display name. Example with three
        // languages: 2 becomes -1 and then 0; 0 becomes 1.
        if (currentLanguage >= all.Count - 1)
        {
            currentLanguage = -1;
        }

        return all[++currentLanguage].name;
    }

    /// <summary>
    /// Get the previous language.
    /// </summary>
    /// <returns>The previous language.</returns>
    public string GetPreviousLanguage(int currentLanguage)
    {
        List<LanguageSetting> all = AllLanguagesNames;

        // Wraps from 0 or below to the last entry. Example with three languages: 0 becomes 3 and
        // then 2.
        if (currentLanguage <= 0)
        {
            currentLanguage = all.Count;
        }

        return all[--currentLanguage].name;
    }

    [CommandHandler(Name = "LocalizationTo")]
    private static void LocalizationToCheat([AutocompleteAttribute(typeof(TSLocalization), "LocalizationToAutoComplete")] string languageString)
    {
        Instance.LoadLocalization(languageString);
    }
    public static IEnumerable<string> LocalizationToAutoComplete()
    {
        return new string[]
        {
            "en-US",
            "fr-FR",
            "it-IT",
            "de-DE",
            "es-ES",
            "pt-BR",
            "ru-RU",
            "CHINESE-CN",
            "pl-PL",
            "ar-AE",
            "ro",
            "nl-NL",
            "tr-TR",
            "ja-JP",
            "zh-tw",
            "ko-KR"
        };
    }

}
