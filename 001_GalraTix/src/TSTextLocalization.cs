/*
 * Sets a UI Text from a localization key once localization is enabled and a language is loaded,
 * then refreshes it on every OnLocalizationUpdated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GalraTix;

public class TSTextLocalization : MonoBehaviour {

    [SerializeField]
    private int fontIndex;
	private Text text;

    [SerializeField]
	private string key = string.Empty;
    [SerializeField]
    private bool localizeAutomatically = true;

	IEnumerator Start ()
	{
        while (TSLocalization.IsLocalizationEnabled == false || TSLocalization.IsLanguagesSet == false)
        {
            yield return null;
        }
		
		text = gameObject.GetComponent<Text>();
		if(text == null) { Debug.LogError("Could not find Text component on object named: " + name); yield break; }
		if(!string.IsNullOrEmpty(key))
		{
			SetText(text, key);
		}

        if (fontIndex > -1)
        {
            SetLabelFont(text);
        }

		// Subscribed only after the first SetText, so updates raised during the wait are covered
		// by that initial call.
		TSLocalization.OnLocalizationUpdated += UpdateText;
	}

    void OnDestroy()
    {
        TSLocalization.OnLocalizationUpdated -= UpdateText;
    }

	void UpdateText()
	{
        // Skipped entirely while localization is disabled, so the text keeps its last value.
        if (!TSLocalization.IsLocalizationEnabled) return;
        SetLabelFont(text);

		if(text != null && !string.IsNullOrEmpty(key))
		{
			SetText(text, key);
		}
	}

	void SetText(Text text, string key)
	{
        // With localization disabled the raw key is shown; with localizeAutomatically off the text
        // is left untouched.
        if (!TSLocalization.IsLocalizationEnabled)
        {
            text.text = key;
            return;
        }
        if (localizeAutomatically)
        {
			string translation = TSLocalization.GetTranslation(key);
            text.text = translation;
		}
	}

    void SetLabelFont(Text text)
    {
    }
}
