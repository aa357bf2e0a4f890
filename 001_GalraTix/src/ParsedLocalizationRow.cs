using UnityEngine;

[System.Serializable]
public class ParsedLocalizationRow
{
    public string key;
    /// <summary>
    /// Maximum length of the translation. Zero or less means no limit.
    /// </summary>
    public int lr;
    public string val;

    public string Get(bool emptyStringIfNotExists = false, bool showWarningIfTranslationNotAvailable = false)
    {
        string result = val;
        if (result == null && showWarningIfTranslationNotAvailable)
            Debug.LogWarning("Translation is not available for translation key '" + key);

        // Null or empty falls back to the key itself unless empty is asked for. With
        // emptyStringIfNotExists true, a null value is returned as an empty string.
        if (string.IsNullOrEmpty(result) && !emptyStringIfNotExists)
            return key;

        //Cut the translation to the maximum length, if one is set
        if (lr > 0 && result != null && result.Length > lr)
            result = result.Substring(0, lr);

        return result ?? string.Empty;
    }
}
