/*
 * Wraps Facebook Graph API calls. Each request method builds a Graph query and sends it with
 * FB.API as a GET. It then hands the caller's callback IsValidResult's verdict along with the raw
 * result, so the callback runs even for a failed response. The friend and user queries ask for id,
 * first name and a 140 by 140 picture. DeserializePictureURL reads that picture URL from a parsed
 * user dictionary, and LoadImgEnumerator downloads an image from such a URL as a Unity coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public static class FBAPIUtil {

    public static void GetFriends(Action<bool, IGraphResult> callback) {
        string query = "/me/friends?fields=id,first_name,picture.width(140).height(140)";
        // request user info
        FB.API(query, HttpMethod.GET, (result) => {
            // The result is passed on whether or not it is valid, so callers must check the flag
            // before parsing it.
            bool isValid = IsValidResult(result);
            callback(isValid, result);
        });
    }

    public static void GetInvitableFriends(Action<bool, IGraphResult> callback) {
        string query = "/me/invitable_friends?fields=id,first_name,picture.width(140).height(140)";
        FB.API(query, HttpMethod.GET, delegate (IGraphResult result) {
            bool isValid = IsValidResult(result);
            callback(isValid, result);
        });
    }

    public static void GetInfoForFacebookId(string facebookId, Action<bool, IGraphResult> callback) {
        string query = $"/{facebookId}?fields=id,first_name,picture.width(140).height(140)";
        // request user info
        FB.API(query, HttpMethod.GET, (result) => {
            bool isValid = IsValidResult(result);
            callback(isValid, result);
        });
    }

    public static void GetProfilePictureForFacebookId(string facebookId, Action<bool, IGraphResult> callback) {
        // Queries the picture edge at 256 by 256 rather than the fields query used by the other
        // requests.
        string pictureQuery = GetPictureQuery(facebookId, 256, 256);
        FB.API(pictureQuery, HttpMethod.GET, delegate (IGraphResult result) {
            bool isValid = IsValidResult(result);
            callback(isValid, result);
        });
    }

    /// <summary>
    /// Checks run in order: null, error, cancelled, empty body. The first check that fails logs and
    /// returns false, so a result is valid only if it passes all four.
    /// </summary>
    public static bool IsValidResult(IResult result) {
        if (result == null) {
            Debug.LogError("Null Response\n");
            return false;
        }

        if (!string.IsNullOrEmpty(result.Error)) {
            Debug.LogError("Error Response:\n" + result.Error);
            Debug.LogError(result.RawResult);
            return false;
        }

        if (result.Cancelled) {
            Debug.LogError("Cancelled Response:\n" + result.RawResult);
            return false;
        }

        if (string.IsNullOrEmpty(result.RawResult)) {
            Debug.LogError("Empty Response\n");
            return false;
        }

        return true;
    }

    public static IEnumerator LoadImgEnumerator(string imgURL, Action<Texture2D> callback) {
        WWW www = new WWW(imgURL);
        // Yielding the WWW suspends the coroutine until the download ends. On an error it logs and
        // ends without calling the callback.
        yield return www;

        if (www.error != null) {
            Debug.LogError(www.error);
            yield break;
        }

        callback(www.texture);
    }

    public static string DeserializePictureURL(object userObject) {
        Dictionary<string, object> userDict = userObject as Dictionary<string, object>;
        object pictureObject;
        // Returns null when the user has no "picture" key. Otherwise it follows picture, data, url
        // through direct casts and indexers, which throw if the dictionaries have a different
        // shape.
        if (userDict.TryGetValue("picture", out pictureObject)) {
            Dictionary<string, object> pictureData = (Dictionary<string, object>)(((Dictionary<string, object>)pictureObject)["data"]);
            return (string)pictureData["url"];
        }
        return null;
    }

    public static string GetPictureQuery(string facebookID, int? width = null, int? height = null) {
        string query = $"/{facebookID}/picture";

        // Each size that is given adds its own parameter. With neither size, the bare path is
        // returned, e.g. GetPictureQuery("42") gives "/42/picture".
        string param = width != null ? "&width=" + width.ToString() : string.Empty;
        param += height != null ? "&height=" + height.ToString() : string.Empty;

        if (param != string.Empty)
            query += "?g" + param;

        return query;
    }
}
