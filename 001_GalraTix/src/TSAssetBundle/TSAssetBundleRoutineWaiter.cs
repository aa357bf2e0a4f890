/*
 * Polls Unity's asynchronous bundle and asset load requests and hands each result to the callback
 * it was queued with. FinishBundleRequest and FinishAssetRequest queue a request, or answer at
 * once with null when the request is null. CheckRoutines must then be called repeatedly, such as
 * once per frame. Each call fires the callbacks of finished requests and drops them from the
 * queue, leaving unfinished ones for a later call. Callbacks therefore run inside CheckRoutines,
 * on whatever thread calls it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TSAssetBundle
{
    public class TSAssetBundleRoutineWaiter
    {
        private class AssetRequest
        {
            public AssetBundleRequest request;
            public Action<UnityEngine.Object> callback;
            public AssetRequest(AssetBundleRequest request, Action<UnityEngine.Object> callback)
            {
                this.request = request;
                this.callback = callback;
            }
        }

        private class BundleRequest
        {
            public AssetBundleCreateRequest request;
            public Action<AssetBundle> callback;
            public BundleRequest(AssetBundleCreateRequest request, Action<AssetBundle> callback)
            {
                this.request = request;
                this.callback = callback;
            }
        }





        /// <summary>
        /// Asset requests are checked before bundle requests in each CheckRoutines pass.
        /// </summary>
        private List<AssetRequest> activeAssetRequests = new List<AssetRequest>();
        private List<BundleRequest> activeBundleRequests = new List<BundleRequest>();

        public TSAssetBundleRoutineWaiter()
        {

        }
        public void CheckRoutines()
        {
            // Count is read on every iteration, so a request queued by a callback during this loop
            // is checked in the same pass. An asset request queued from a bundle callback in the
            // loop below waits for the next call.
            for(int i = 0; i < activeAssetRequests.Count; i++)
            {
                AssetRequest activeRequest = activeAssetRequests[i];
                if (activeRequest.request == null)
                {
                    if (activeRequest.callback != null)
                        activeRequest.callback(null);

                    // Decrementing i before the loop's increment keeps the index on the next
                    // entry. Removing at 2 leaves i at 2 after the increment, which now points at
                    // the entry that was at 3.
                    activeAssetRequests.RemoveAt(i--);
                    continue;
                }

                //If the active request is done loading
                if (activeRequest.request.isDone)
                {
                    // A done request with no loaded object passes null here, which callers treat
                    // as a failed load.
                    if (activeRequest.callback != null)
                        activeRequest.callback(activeRequest.request.asset);

                    activeAssetRequests.RemoveAt(i--);
                    continue;
                }
            }

            for (int i = 0; i < activeBundleRequests.Count; i++)
            {
                BundleRequest activeRequest = activeBundleRequests[i];
                if (activeRequest.request == null)
                {
                    if (activeRequest.callback != null)
                        activeRequest.callback(null);

                    activeBundleRequests.RemoveAt(i--);
                    continue;
                }

                //If the active request is done loading
                if (activeRequest.request.isDone)
                {
                    if (activeRequest.callback != null)
                        activeRequest.callback(activeRequest.request.assetBundle);

                    activeBundleRequests.RemoveAt(i--);
                    continue;
                }
            }
        }

        public void FinishAssetRequest(AssetBundleRequest request, Action<UnityEngine.Object> callback)
        {
            //The request could not be started at all
            if(request == null)
            {
                if (callback != null)
                    callback(null);

                return;
            }

            //The request successfully began, and might need to be waited once
            activeAssetRequests.Add(new AssetRequest(request, callback));
        }

        public void FinishBundleRequest(AssetBundleCreateRequest request, Action<AssetBundle> callback)
        {
            //The request could not be started at all
            if (request == null)
            {
                if (callback != null)
                    callback(null);

                return;
            }

            //The request successfully began, and might need to be waited once
            activeBundleRequests.Add(new BundleRequest(request, callback));
        }
    }
}
