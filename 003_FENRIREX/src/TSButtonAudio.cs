/*
 * Maps button interaction callbacks to named sound clips and forwards each name through one static
 * delegate, so a single global playback hook serves every instance. Hover and selection share the
 * wasSelected state. As a result, overlapping hover and select events play the enter or exit sound
 * only once per change.
 */
using UnityEngine;

namespace FENRIREX
{
    [AddComponentMenu("FENRIREX/TS Button Audio")]
    public class TSButtonAudio : MonoBehaviour
    {
        /// <summary>
        /// Static, so assigning it once routes the audio of all buttons.
        /// </summary>
        public static OnPlayAudio onPlayAudio;
        public delegate void OnPlayAudio(string audioClipName);

        [SerializeField] private string clickSound;
        [SerializeField] private string pressSound;
        [SerializeField] private string releaseSound;
        [SerializeField] private string hoverInSound;
        [SerializeField] private string hoverOutSound;

        private bool wasSelected;

        private void PlayAudio(string audio)
        {
            if (onPlayAudio != null)
            {
                onPlayAudio.Invoke(audio);
                return;
            }
            
            // With no hook assigned, every interaction logs an error instead of playing; the clip
            // name is forwarded even if empty.
            FENRIREXDebug.LogError("TSButtonAudio.onPlayAudio is not set up, no audio will be played!");
        }

        private void OnClick()
        {
            PlayAudio(clickSound);
        }

        private void OnPress(bool isPressed)
        {
            if (isPressed)
            {
                PlayAudio(pressSound);
            }
            else
            {
                PlayAudio(releaseSound);
            }
        }

        private void OnHover(bool isOver)
        {
            // Example: hover-in sets wasSelected true and plays the enter sound; a following
            // select(true) finds it already true and returns silently.
            if (wasSelected == isOver)
            {
                return;
            }

            wasSelected = isOver;

            if (isOver)
            {
                PlayAudio(hoverInSound);
            }
            else
            {
                PlayAudio(hoverOutSound);
            }
        }

        private void OnSelect(bool isOver)
        {
            if (wasSelected == isOver)
            {
                return;
            }

            wasSelected = isOver;

            if (isOver)
            {
                PlayAudio(hoverInSound);
            }
            else
            {
                PlayAudio(hoverOutSound);
            }
        }
    }
}
