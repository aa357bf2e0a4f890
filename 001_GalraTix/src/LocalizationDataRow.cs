/*
 * One serializable row of localized text: a translation key, a length limit and five language
 * columns.
 */
using UnityEngine;
using UnityEngine.Networking;


[System.Serializable]
public class LocalizationDataRow
{
    public string TranslationKey;
    public int MaxLength;
    public string English;
    public string French;
    public string Italian;
    public string German;
    public string Spanish;
}
