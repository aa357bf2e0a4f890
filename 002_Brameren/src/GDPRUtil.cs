/*
 * Opens the publisher's privacy policy and terms of use pages with Application.OpenURL, which
 * hands each address to the platform's default handler.
 */
using UnityEngine;

static public class GDPRUtil
{
    const string PRIVACY_POLICY_URL = "https://www.game-publisher.example/privacy-en";
    const string TERMS_OF_USE_URL = "https://www.game-publisher.example/";

    static public void OpenPrivacyPolicy()
    {
        Application.OpenURL(PRIVACY_POLICY_URL);
    }

    static public void OpenTermsOfUse()
    {
        Application.OpenURL(TERMS_OF_USE_URL);
    }
}
