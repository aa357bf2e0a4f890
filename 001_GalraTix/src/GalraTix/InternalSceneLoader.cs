/*
 * Loads and unloads scenes through SceneManager and invokes a callback with the scene name when
 * done. Async work runs as coroutines on the caller-supplied MonoBehaviour, so that behaviour must
 * stay active until the callback fires.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GalraTix
{
    internal static class InternalSceneLoader
    {
        internal static void LoadScene(MonoBehaviour context, string levelName, bool loadAsync, LoadSceneMode loadSceneMode, Action<string> callback)
        {
            if (loadAsync)
            {
                var asyncOp = SceneManager.LoadSceneAsync(levelName, loadSceneMode);
                context.StartCoroutine(WaitForSceneLoadRoutine(levelName, asyncOp, callback));
            }
            else
            {
                SceneManager.LoadScene(levelName, loadSceneMode);

                // In the synchronous case the callback runs right after the SceneManager.LoadScene
                // call returns.
                if (callback != null) callback(levelName);
            }
        }

        private static IEnumerator WaitForSceneLoadRoutine(string levelName, AsyncOperation asyncOp, Action<string> callback)
        {
            while (!asyncOp.isDone)
            {
                yield return null;
            }

            if (callback != null) callback(levelName);
        }

        internal static void UnloadScene(MonoBehaviour context, string levelName, Action<string> callback)
        {
            var asyncOp = SceneManager.UnloadSceneAsync(levelName);

            context.StartCoroutine(WaitForSceneUnloadRoutine(levelName, asyncOp, callback));
        }

        private static IEnumerator WaitForSceneUnloadRoutine(string levelName, AsyncOperation asyncOp, Action<string> callback)
        {
            // Completion of an unload is judged by polling GalraTixManager.GetIsSceneLoaded about
            // every 0.1 seconds of real time, rather than by checking the operation itself.
            while (GalraTixManager.GetIsSceneLoaded(levelName))
            {
                yield return CoroutineUtil.WaitForSecondsRealtime(.1f);
            }

            if (callback != null) callback(levelName);
        }
    }
}
