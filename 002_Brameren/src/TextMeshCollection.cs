/*
 * Writes the same string to a main Text and to each child Text, while GetText reads back only the
 * main one.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextMeshCollection : MonoBehaviour
{
    [HideInInspector]
    public string latestString;
    [HideInInspector]
    public Text mainTextMesh;
    [HideInInspector]
    public Text[] childTextMeshes;

    public void SetText(string text)
    {
        GUIUtil.SetText(mainTextMesh, text);
        foreach (Text childTextMesh in childTextMeshes)
        {
            GUIUtil.SetText(childTextMesh, text);
        }
    }

    public string GetText()
    {
        return mainTextMesh.text;
    }
}
