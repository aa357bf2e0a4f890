/*
 * Lists a button for each PlayerClassIdentifier value whose board-object bundle exists, and each
 * button loads that class through the loader. Existence is checked asynchronously for every value,
 * so a button appears only when its callback reports success. The buttons are ordered by the order
 * in which those callbacks run. Disabling destroys them.
 */
using System;
using System.Collections.Generic;
using StringExt;
using TSAssetBundle;
using UnityEngine;
using UnityEngine.UI;
using IdentifierExtensions;

public class BOPreviewerClasses : MonoBehaviour
{
    public Button buttonPrefab;
    public BOPreviewerBoardObjectLoader loader;

    private List<GameObject> buttons = new List<GameObject>();

    public void OnEnable()
    {
        var values = Enum.GetValues(typeof(PlayerClassIdentifier));

        for (int i = 0; i < values.Length; i++)
        {
            var current = (PlayerClassIdentifier) values.GetValue(i);

            // The identifier is passed through ClearWhitespaces and ToLowerInvariant to form the
            // bundle name used in the existence check.
            var idClean = current.GetIdentifier().ClearWhitespaces().ToLowerInvariant();
            
            TSAB<BPAssetBundleType, BPAssetBundleSettings>.CheckBundleExistsAsync(
                BPAssetBundleType.BoardObjects, idClean, (success) =>
                {
                    if (!success)
                        return;
                    
                    //If bundle exists only
                    var button = Instantiate<Button>(buttonPrefab, transform);
                    button.name = current + " Button";
                    button.onClick.AddListener(() => {loader.LoadClass(current);});
                    button.GetComponentInChildren<Text>().text = current.ToString();
                    
                    buttons.Add(button.gameObject);
                });
        }
    }

    public void OnDisable()
    {
        for (var i = 0; i < buttons.Count; i++)
        {
            Destroy(buttons[i].gameObject);
        }
        
        // Cleared so that repeated enable and disable cycles don't keep references to destroyed
        // buttons.
        buttons.Clear();
    }
}
