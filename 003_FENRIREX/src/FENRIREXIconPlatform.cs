/*
 * Resolves icon sprites for the active input platform through one lazily created shared instance.
 * Init loads a platform data asset from Resources, picks the requested platform or falls back to
 * Default, and stores it as CurrentPlatform. The static UpdatePlatformType and GetIconSprite do
 * nothing until Init has succeeded. They act on that state and forward lookups to the data asset.
 * Each platform change raises OnPlatformTypeUpdated.
 */
using UnityEngine;

namespace FENRIREX {
    public class FENRIREXIconPlatform {
        /// <summary>
        /// Created only by reading Instance; the static helpers read this field directly, so they
        /// never create it.
        /// </summary>
        private static FENRIREXIconPlatform instance;
        public static FENRIREXIconPlatform Instance => instance ?? (instance = new FENRIREXIconPlatform());
        
        /// <summary>
        /// Set only by Init, once the data asset loads, whether or not the requested platform is
        /// supported.
        /// </summary>
        public bool IsReady { get; private set; }
        public FENRIREXIconPlatformTypes CurrentPlatform { get; private set; }

        public event System.Action<FENRIREXIconPlatformTypes> OnPlatformTypeUpdated;

        private FENRIREXIconPlatformData data;

        #region Constructor
        private FENRIREXIconPlatform() {
        }
        #endregion

        #region Main Methods
        /// <summary>
        /// If the asset is missing, this logs an error and returns with IsReady still false, so
        /// later lookups return null.
        /// </summary>
        public void Init(string dataResourcesPath, FENRIREXIconPlatformTypes targetPlatform) {
            data = Resources.Load<FENRIREXIconPlatformData>(dataResourcesPath);
            if (data == null) {
                Debug.LogError("Failed to load FENRIREXIconPlatformData");
                return;
            }
            
            for (int i = 0; i < data.supportedPlatforms.Count; i++) {
                if (data.supportedPlatforms[i] == targetPlatform) {
                    IsReady = true;
                    break;
                }
            }

            // For example, a target absent from supportedPlatforms becomes Default.
            if (!IsReady) {
                targetPlatform = FENRIREXIconPlatformTypes.Default;
                IsReady = true;
            }
            
            SetCurrentPlatform(targetPlatform);
        }

        public static void UpdatePlatformType(FENRIREXIconPlatformTypes targetPlatform) {
            if (instance == null) {
                return;
            }
            
            if (!instance.IsReady) {
                return;
            }

            // Accepts any value without checking supportedPlatforms.
            instance.SetCurrentPlatform(targetPlatform);
        }

        public static Sprite GetIconSprite(string iconKey) {
            if (instance == null) {
                return null;
            }
            
            if (!instance.IsReady) {
                return null;
            }

            return instance.data.GetIconSprite(iconKey, instance.CurrentPlatform);
        }

        /// <summary>
        /// Raises the event on every call, even when the platform is unchanged.
        /// </summary>
        private void SetCurrentPlatform(FENRIREXIconPlatformTypes targetPlatform) {
            instance.CurrentPlatform = targetPlatform;
            
            OnPlatformTypeUpdated?.Invoke(instance.CurrentPlatform);
        }
        #endregion
        
        #region Utility
        /// <summary>
        /// Desktop players, editors and WebGL map to KeyboardMouse; other unlisted platforms, such
        /// as Android, map to Default.
        /// </summary>
        public static FENRIREXIconPlatformTypes GetCurrentRuntimePlatform(RuntimePlatform platform) {
            switch (platform) {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxEditor:
                case RuntimePlatform.WebGLPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                    return FENRIREXIconPlatformTypes.KeyboardMouse;
                
                case RuntimePlatform.PS4:
                    return FENRIREXIconPlatformTypes.PS4;
                
                case RuntimePlatform.XboxOne:
                    return FENRIREXIconPlatformTypes.XboxOne;
                
                case RuntimePlatform.tvOS:
                    return FENRIREXIconPlatformTypes.TVOS;
                    
                default:
                    return FENRIREXIconPlatformTypes.Default;
            }
        }
        #endregion
    }
}
