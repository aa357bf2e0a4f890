/*
 * Localizes the Text on the same object by key once localization is enabled and languages are set,
 * then reapplies it whenever TSLocalization reports an update. With localization disabled, the key
 * itself is written as the text. With localization enabled and localizeAutomatically off, nothing
 * is written.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TSTextCollectionLocalization : MonoBehaviour
{
    [SerializeField] private int fontIndex = 0;
    [SerializeField] private string key = string.Empty;
    [SerializeField] private bool localizeAutomatically = true;

    private Text collection;

    private IEnumerator Start()
    {
        // Wait until everything is finished initializing so we don't get a crash.
        while (!TSLocalization.IsLocalizationEnabled || !TSLocalization.IsLanguagesSet)
        {
            yield return null;
        }

        // With no Text component, the coroutine stops before subscribing, so later updates never
        // reach this object.
        collection = this.gameObject.GetComponent<Text>();
        if (collection == null)
        {
            Debug.LogError("Could not find TextMeshProUGuiCollection component on object named: " + this.name);
            yield break;
        }

        if (!string.IsNullOrEmpty(key))
        {
            SetText(collection, key);
        }

        if (fontIndex > -1)
        {
            SetLabelFont(collection);
        }

        // Subscribing last means updates arrive only after the first text is set. OnDestroy
        // removes the handler either way, which C# allows even if it was never added.
        TSLocalization.OnLocalizationUpdated += UpdateText;
    }

    private void OnDestroy()
    {
        TSLocalization.OnLocalizationUpdated -= UpdateText;
    }

    private void UpdateText()
    {
        if (!TSLocalization.IsLocalizationEnabled)
        {
            return;
        }

        SetLabelFont(collection);

        if (collection != null && !string.IsNullOrEmpty(key))
        {
            SetText(collection, key);
        }
    }

    private void SetText(Text collection, string key)
    {
        if (!TSLocalization.IsLocalizationEnabled)
        {
            GUIUtil.SetText(collection, key);
            return;
        }

        if (localizeAutomatically)
        {
            GUIUtil.SetTextLocalization(collection, key);
        }
    }

    private void SetLabelFont(Text collection) { }
}
