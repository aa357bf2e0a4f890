/*
 * Opens a store through Application.OpenURL: on an iPhone player both methods open an App Store
 * search (for the product name or the company name), elsewhere a market: link by this app's
 * identifier or a publisher search by company name.
 */
using System;
using UnityEngine;

/// <summary>
/// Opens the platform's app store: at this game's page, or at the publisher's list of games.
/// </summary>
public static class StoreUtil
{
    public static void OpenAppStore()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(GetAppleSearchUrl(Application.productName));
            return;
        }
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public static void OpenTMHAppStore()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL(GetAppleSearchUrl(Application.companyName));
            return;
        }
        Application.OpenURL("market://search?q=pub:" + Uri.EscapeDataString(Application.companyName));
    }

    /// <summary>
    /// The term is escaped, so a name with spaces or ampersands stays a single query value.
    /// </summary>
    private static string GetAppleSearchUrl(string term)
    {
        return "itms-apps://search.itunes.apple.com/WebObjects/MZSearch.woa/wa/search?media=software&term=" + Uri.EscapeDataString(term);
    }
}
