/*
 * Unity component that publishes its most recently enabled instance as Instance, the host for
 * download coroutines.
 */
using UnityEngine;

namespace Brameren
{
    public class AssetBundleDownloaderService : MonoBehaviour
    {
        public static AssetBundleDownloaderService Instance { get; private set; }

        public void OnEnable()
        {
            Instance = this;
        }
    }
}
