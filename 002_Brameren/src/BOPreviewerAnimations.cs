/*
 * Builds one play button per animation the loader reports for the current object when enabled, and
 * destroys them all when disabled. An Idle button always comes first. The rest are added only for
 * entries that carry an AnimatedEventType attribute, and every click calls
 * loader.OnPress_PlayAnimation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using IdentifierExtensions;

public class BOPreviewerAnimations : MonoBehaviour
{
    public Button buttonPrefab;
    public BOPreviewerBoardObjectLoader loader;

    /// <summary>
    /// Holds the GameObject of each spawned button so that OnDisable removes exactly what OnEnable
    /// created.
    /// </summary>
    private List<GameObject> buttons = new List<GameObject>();

    public void OnEnable()
    {
        var idleButton = Instantiate<Button>(buttonPrefab, transform);
        idleButton.name = "Idle Button";
        idleButton.onClick.AddListener(() => {loader.OnPress_PlayAnimation(AnimationEventType.Idle);});
        idleButton.GetComponentInChildren<Text>().text = "Idle";
        
        buttons.Add(idleButton.gameObject);

        var animations = loader.GetAnimationsThatExistForCurrentObject();

        for (int i = 0; i < animations.Count; i++)
        {
            // Declared inside the loop, so each click handler captures its own entry instead of
            // one shared variable.
            var current = animations[i];
            var animationIdentifier = current.GetAttribute<AnimatedEventType>();

            if (animationIdentifier == null)
                continue;
            
            var button = Instantiate<Button>(buttonPrefab, transform);
            button.name = current + " Button";
            button.onClick.AddListener(() => {loader.OnPress_PlayAnimation(current);});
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
        
        // Emptied after the destroy loop, so the next OnEnable starts with a fresh list.
        buttons.Clear();
    }
}
