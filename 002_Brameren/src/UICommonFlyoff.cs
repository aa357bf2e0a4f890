/*
 * Scene-wide flyoff that sets a text and plays its effect group; the static Play does nothing when
 * no instance exists in the scene.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class UICommonFlyoff : SingleSceneSingleton<UICommonFlyoff>
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private TSEffectsGroup effectGroup;

    protected override void Awake()
    {
        SetInstance(this);
    }

    private void PlayInternal(string textKey)
    {
        GUIUtil.SetText(text, textKey);
        effectGroup.Play(true);
    }

    public static void Play(string textKey)
    {
        if(!SingleSceneSingleton<UICommonFlyoff>.Exists)
        {
            return;
        }

        SingleSceneSingleton<UICommonFlyoff>.Instance.PlayInternal(textKey);
    }
}
