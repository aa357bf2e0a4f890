using UnityEngine;
using UnityEngine.UI;

// Used to send text to animated banners
public class Banner : MonoBehaviour
{
	[SerializeField] private string localizationKey;
	[SerializeField] private Text textMeshCollection;
	[SerializeField] private bool forceUpperCase = true;


	/// <summary>
	/// Fills the translated text's format placeholders with args. string.Format throws if the text
	/// refers to more arguments than were passed.
	/// </summary>
	public void ReplaceText(params object[] args)
	{
		// If we don't cache this and reuse the base text, the second call gets the already translated version for some unknown reason
		string text = TSLocalization.GetTranslation(localizationKey, false, true);
		string translatedText = string.Format(text, args);
		if (forceUpperCase)
		{
			// Upper-casing uses the invariant culture, so the result does not depend on the device
			// locale.
			translatedText = translatedText.ToUpperInvariant();
		}

		GUIUtil.SetText(textMeshCollection, translatedText);
	}
}
