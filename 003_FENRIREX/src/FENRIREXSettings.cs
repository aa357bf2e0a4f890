/*
 * Abstract MonoBehaviour that a project subclasses to supply audio playback by name and icon
 * platform settings. Its Awake copies the debug level into FENRIREXDebug and stores the three
 * audio overrides in static delegates. It then initializes the FENRIREXIconPlatform singleton from
 * GetIconPlatformSettings. The internal Raise methods let other code reach those overrides without
 * a reference to the instance. Until an Awake has run, they return null or false, or do nothing.
 */
using UnityEngine;
using System;

namespace FENRIREX
{
    /// <summary>
    /// An order of -100 runs this Awake before components on the default order of 0, so the hooks
    /// and the debug level are in place before their Awake methods run.
    /// </summary>
    [DefaultExecutionOrder(-100)]
    public abstract class FENRIREXSettings : MonoBehaviour
    {
        /// <summary>
        /// This value is read only once, in Awake, so changing it afterwards does not change
        /// FENRIREXDebug.
        /// </summary>
        protected DebugLogLevels DebugLevel = DebugLogLevels.All;

        /// <summary>
        /// These delegates are static, so when several subclass instances wake, the last Awake
        /// replaces the hooks set by the earlier ones.
        /// </summary>
        private static Func<string, Transform, object> onPlayAudioStringEffect;
        private static Action<object> onStopAudioStringEffect;
        private static Func<string, bool> onIsPlayingAudioStringEffect;

        protected abstract object OnPlayAudioByStringEffect(string audioName, Transform parent);

        protected abstract void OnStopAudioByStringEffect(object audioInstanceToStop);

        protected abstract bool OnIsPlayingAudioStringEffect(string audioName);

        protected abstract IconPlatformSettings GetIconPlatformSettings();

        protected virtual void Awake()
        {
            FENRIREXDebug.DebugLevel = DebugLevel;
            onPlayAudioStringEffect = OnPlayAudioByStringEffect;
            onStopAudioStringEffect = OnStopAudioByStringEffect;
            onIsPlayingAudioStringEffect = OnIsPlayingAudioStringEffect;

            // A null result is reported through UnityEngine.Debug directly, so the error appears
            // whatever the DebugLevel is.
            var settings = GetIconPlatformSettings();
            if(settings != null)
            {
                FENRIREXIconPlatform.Instance.Init(settings.dataResourcesPath, settings.targetPlatform);
            }
            else
            {
                Debug.LogError("Failed to GetIconPlatformSettings(), not initializing FENRIREXIconPlatform");
            }
        }

        protected class IconPlatformSettings
        {
            public string dataResourcesPath = "IconPlatformSettings";
            public FENRIREXIconPlatformTypes targetPlatform;
        }

        internal static object RaiseOnPlayAudioStringEffect(string audioName, Transform parent)
        {
            if (onPlayAudioStringEffect != null)
                return onPlayAudioStringEffect(audioName, parent);
            return null;
        }

        internal static void RaiseStopAudioStringEffect(object audioInstanceToStop)
        {
            if (onStopAudioStringEffect != null)
                onStopAudioStringEffect(audioInstanceToStop);
        }

        internal static bool RaiseIsPlayingAudioStringEffect(string audioName)
        {
            if (onIsPlayingAudioStringEffect != null)
                return onIsPlayingAudioStringEffect(audioName);
            return false;
        }
    }
}
