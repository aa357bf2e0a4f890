using UnityEngine;

namespace Brameren
{
    /// <summary>
    /// Small secure store of the device (user id, token, GDPR answers). It is kept with the
    /// PlayerPrefs of the device, under its own key prefix, and survives restarts.
    /// </summary>
    public static class Keychain
    {
        private const string PREFIX = "keychain:";

        public static string Get(string key, string dflt)
        {
            return PlayerPrefs.GetString(PREFIX + key, dflt);
        }

        public static void Set(string key, string value)
        {
            PlayerPrefs.SetString(PREFIX + key, value);
            PlayerPrefs.Save();
        }

        public static void Delete(string key)
        {
            PlayerPrefs.DeleteKey(PREFIX + key);
            PlayerPrefs.Save();
        }
    }
}
