/*
 * Creates one button per MapIdentifier value when enabled, and each button applies that map's
 * lighting through lightSettings. The buttons are destroyed when disabled. No bundle check is made
 * here, so every enum value gets a button, in enum order.
 */
using System;
using System.Collections.Generic;
using StringExt;
using TSAssetBundle;
using UnityEngine;
using UnityEngine.UI;
using IdentifierExtensions;

public class BOPreviewerMaps : MonoBehaviour
{
    public Button buttonPrefab;
    public BOPreviewerLightingSettings lightSettings;

    private List<GameObject> buttons = new List<GameObject>();

    public void OnEnable()
    {
        var values = Enum.GetValues(typeof(MapIdentifier));

        for (int i = 0; i < values.Length; i++)
        {
            var current = (MapIdentifier) values.GetValue(i);

            var button = Instantiate<Button>(buttonPrefab, transform);
            button.name = current + " Button";
            button.onClick.AddListener(() => {lightSettings.OnPress_ApplyLightingFor(current);});
            button.GetComponentInChildren<Text>().text = current.ToString();
            
            buttons.Add(button.gameObject);
        }
    }

    public void OnDisable()
    {
        for (var i = 0; i < buttons.Count; i++)
        {
            Destroy(buttons[i].gameObject);
        }
        
        // Clearing after the destroy loop keeps the list from growing across repeated enable and
        // disable cycles.
        buttons.Clear();
    }
}
