/*
 * Downloads asset bundles with UnityWebRequest, or from a local AssetBundles folder, and hands the
 * first asset of the requested type to a callback. The constructor starts one shared manifest
 * download when none is loaded yet. Each bundle request runs as a coroutine on
 * AssetBundleDownloaderService.Instance and waits for Caching and for that manifest. It then picks
 * a cache version from the manifest hash and from values kept in PlayerPrefs. A request makes up
 * to three attempts and ends in exactly one callback: the asset on success, null after the last
 * failure or when the manifest failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Brameren
{
    public class AssetBundleDownloader
    {
        private const string localFilesystemPath = "file://{0}/";
        private const string assetBundleExtension = ".assetbundle";
        /// <summary>
        /// Total attempts per request, not extra retries: three passes through the loop, then the
        /// null callback.
        /// </summary>
        private const int maxRetries = 3;

        /// <summary>
        /// Shared by every instance and null until a manifest download succeeds; non-manifest
        /// requests wait on it.
        /// </summary>
        private static AssetBundleManifest platformBundleManifest;

        /// <summary>
        /// Set when the last manifest download ended without a manifest, so waiting downloads stop
        /// waiting.
        /// </summary>
        private static bool manifestFailed;

        /// <summary>
        /// Needs a trailing slash, because both URL formats append AssetBundles directly to it.
        /// </summary>
        private string hostURL;

        /// <summary>
        /// Remote layout is host, AssetBundles, live, platform, id, extension; for host H and id
        /// hero this gives H + AssetBundles/live/Android/hero.assetbundle.
        /// </summary>
        private const string urlFormat = "{0}AssetBundles/{1}/{2}/{3}{4}";
        private const string urlFormatLocal = "{0}AssetBundles/{1}/{2}{3}";

        private AssetBundleDownloaderService assetBundleService;

        private bool isLocal;
        /// <summary>
        /// Ids this instance is downloading; a second request for the same id waits until the first
        /// removes it, then makes its own request.
        /// </summary>
        private HashSet<string> currentDownloads;

        /// <summary>
        /// The callback receives the loaded asset, or null on failure, plus the id.
        /// </summary>
        public delegate void AssetBundleCallback<T1, T2>(T1 arg1, T2 arg2);

        public AssetBundleDownloader(string hostURL, bool isLocal = false)
        {
            currentDownloads = new HashSet<string>();

            this.hostURL = hostURL;
            this.isLocal = isLocal;
            // A null or empty host also switches to the local file path, but isLocal keeps its
            // passed value, so URLs still use the remote layout with the live segment.
            if (isLocal || string.IsNullOrEmpty(hostURL))
            {
                Debug.LogWarning("AssetBundleDownloader running in LOCAL mode");
                this.hostURL = string.Format(localFilesystemPath, Application.dataPath);
            }

            // Captured once, so an enabled service must exist before construction; its Instance is
            // only set in OnEnable.
            assetBundleService = AssetBundleDownloaderService.Instance;

            //Initialize the manifest if it doesn't exist already.
            if (platformBundleManifest == null)
            {
                Debug.Log("AssetBundleDownloader: Start downloading manifest");
                manifestFailed = false;
                // The manifest request passes an empty id, which StartBundleDownload replaces with
                // the platform name.
                DownloadOrGetSingleAssetFromCache<AssetBundleManifest>(string.Empty, OnManifestReady, true);
            }
        }

        /// <summary>
        /// A null manifest sets manifestFailed, which releases waiting bundle requests so they end
        /// with a null callback.
        /// </summary>
        private void OnManifestReady(AssetBundleManifest manifest, string id)
        {
            Debug.Log("AssetBundleDownloader: Manifest ready!");
            platformBundleManifest = manifest;
            manifestFailed = manifest == null;
        }

        public void DownloadOrGetSingleAssetFromCache<T>(string id, AssetBundleCallback<T, string> callback, bool isManifest = false) where T : UnityEngine.Object
        {
            assetBundleService.StartCoroutine(StartBundleDownload(id, callback, isManifest));
        }

        private IEnumerator StartBundleDownload<T>(string id, AssetBundleCallback<T, string> callback, bool isManifest) where T : UnityEngine.Object
        {
            var platform = string.Empty;

            // The platform folder, and with it the manifest name, is fixed to Android.
            platform = "Android";

            for(var tryCounter = 0; tryCounter < maxRetries; ++tryCounter)
            {
                string url = string.Empty;
                var extension = assetBundleExtension;
                if (isManifest)
                {
                    // The manifest bundle is named after its platform folder and has no extension,
                    // so its callback gets the platform as id.
                    id = platform;
                    extension = string.Empty;
                }
                if(!isLocal) {
                    url = string.Format(urlFormat, hostURL, "live", platform, id, extension);
                }
                else {
                    url = string.Format(urlFormatLocal, hostURL, platform, id, extension);
                }

                var analyticsEventSent = false;
                // Starts as the version stored at the last request of this id; it is kept below
                // while the manifest hash is unchanged.
                var hash = GetLastVersion(id);
                if(!isManifest && !Caching.IsVersionCached(url, hash)) {
                    analyticsEventSent = true;
                    MetaAnalytics.assetBundleAnalyticsHandler.OnBundleRequested(id);
                }

                while (!Caching.ready || (platformBundleManifest == null && !isManifest && !manifestFailed)) yield return null;
                // Reached once Caching is ready and the manifest has loaded or failed; without a
                // manifest there is no bundle hash, so the request gives up.
                if (!isManifest && platformBundleManifest == null) break;

                Debug.Logf("AssetBundleDownloader: Downloading AssetBundle of type {0} from {1}", typeof(T), url);

                // Intercept requests and check the central Downloader, maybe the Asset is already being downloaded
                // Asset can be accessed in next frame when Download of bundle is finished
                while (!isManifest && currentDownloads.Contains(id)) yield return null;

                // Only cache the Download of non manifest files
                if (!isManifest)
                {
                    currentDownloads.Add(id);
                }

                var downloadStartTime = TimeHelper.now;

                UnityWebRequest www;
                if (isManifest)
                {
                    if(!Caching.IsVersionCached(url, new Hash128(0, 0, 0, 0))) {
                        analyticsEventSent = true;
                        MetaAnalytics.assetBundleAnalyticsHandler.OnBundleStartDownload(id);
                    }

                    // Raised on every manifest attempt, so each request carries a version number
                    // not used before and the manifest is downloaded again instead of loaded from
                    // cache.
                    LastManifestVersion++;
                    www = UnityWebRequest.GetAssetBundle(url, LastManifestVersion, 0);
                }
                else
                {
                    // Manifest hashes are keyed by file name, so the extension is appended to the
                    // id.
                    var newHash = platformBundleManifest.GetAssetBundleHash(id + extension);
                    // Example: stored last hash A and manifest hash B, so B becomes the requested
                    // version; while the manifest keeps B, the stored version is reused.
                    if(!GetLastHash(id).Equals(newHash)) {
                        hash = newHash;
                    }

                    if(analyticsEventSent) {
                        MetaAnalytics.assetBundleAnalyticsHandler.OnBundleStartDownload(id);
                    }
                    www = UnityWebRequest.GetAssetBundle(url, hash, 0);
                    // Both values are stored before the request finishes; a network error below
                    // resets only the last hash.
                    SetLastVersion(id, hash);
                    SetLastHash(id, newHash);
                }
                yield return www.SendWebRequest();

                if (www.isNetworkError)
                {
                    Debug.LogWarningf("Error downloading bundle {0}: {1}", id, www.error);
                    MetaAnalytics.assetBundleAnalyticsHandler.OnBundleEndDownload(id, www.error, www.downloadedBytes, TimeHelper.now - downloadStartTime);

                    // Important! Not calling this method will cause memory leaks.
                    www.Dispose();
                    currentDownloads.Remove(id);

                    // With the last hash reset, the next request of this id takes the manifest
                    // hash as its version.
                    SetLastHash(id, new Hash128());

                    // Tries again
                    continue;
                }

                var bundle = ((DownloadHandlerAssetBundle)www.downloadHandler).assetBundle;
                if (bundle != null)
                {
                    // Only the first asset of type T goes to the callback; any others in the
                    // bundle are ignored.
                    var result = bundle.LoadAllAssets<T>();
                    if (result.Length > 0) {
                        callback(result[0], id);
                    } else {
                        Debug.LogWarningf("AssetBundle had no assets! ID:{0}  DownloadedBytes:{1}", id, www.downloadedBytes);
                        MetaAnalytics.assetBundleAnalyticsHandler.OnBundleEndDownload(id, "No assets in bundle", www.downloadedBytes, TimeHelper.now - downloadStartTime);
                        bundle.Unload(false);
                        www.Dispose();
                        currentDownloads.Remove(id);
                        continue;
                    }

                    if(analyticsEventSent) {
                        MetaAnalytics.assetBundleAnalyticsHandler.OnBundleEndDownload(id, null, www.downloadedBytes, TimeHelper.now - downloadStartTime);
                    }
                    
                    // Unload(false) frees the bundle but keeps the asset already handed to the
                    // callback.
                    bundle.Unload(false);

                    // Important! Not calling this method will cause memory leaks.
                    www.Dispose();
                    currentDownloads.Remove(id);

                    yield break;
                }

                // A finished request that yields no AssetBundle counts as a failed attempt.
                Debug.LogWarningf("AssetBundle was empty! ID:{0}  DownloadedBytes:{1}", id, www.downloadedBytes);
                MetaAnalytics.assetBundleAnalyticsHandler.OnBundleEndDownload(id, "Empty bundle", www.downloadedBytes, TimeHelper.now - downloadStartTime);
                www.Dispose();
                currentDownloads.Remove(id);
            }

            Debug.LogErrorf("AssetBundle download failed after retries! ID:{0}", id);

            // At this point the bundle is supposed to be dead.
            callback(null, id);
        }

        private uint LastManifestVersion
        {
            // PlayerPrefs stores ints, so the uint round-trips through a cast.
            get { return (uint)PlayerPrefs.GetInt(lastManifestKey); }
            set { PlayerPrefs.SetInt(lastManifestKey, (int)value); }
        }

        private Hash128 GetLastHash(string id)
        {
            return Hash128.Parse(PlayerPrefs.GetString(lastHashPrefix + id));
        }

        private void SetLastHash(string id, Hash128 hash)
        {
            PlayerPrefs.SetString(lastHashPrefix + id, hash.ToString());
        }

        private Hash128 GetLastVersion(string id)
        {
            var str = PlayerPrefs.GetString(lastVersionPrefix + id);
            return Hash128.Parse(str);
        }

        private void SetLastVersion(string id, Hash128 version)
        {
            PlayerPrefs.SetString(lastVersionPrefix + id, version.ToString());
        }

        private const string lastManifestKey = "FG.AssetBundleDownloader.LastManifestVersion";
        private const string lastHashPrefix = "FG.AssetBundleDownloader.lastHash.";
        private const string lastVersionPrefix = "FG.AssetBundleDownloader.lastVersion.";
        #region Debug
        /// <summary>
        /// Logs every bundle name with its hash; needs the manifest to be loaded.
        /// </summary>
        private void DumpManifest()
        {
            string[] assets = platformBundleManifest.GetAllAssetBundles();
            foreach( string asset in assets) {
                Debug.Logf("AssetBundleDownloader.cs name: {0}, hash: {1}", asset, platformBundleManifest.GetAssetBundleHash(asset));
            }
        }
        #endregion
    }
}
