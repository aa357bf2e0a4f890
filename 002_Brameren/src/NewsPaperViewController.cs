/*
 * Shows a web page, whose address comes from the settings model, inside a popup. ViewWillAppear
 * prepares the web view against webViewReference, and ViewDidAppear opens it only if that
 * succeeded. Disabling the view or going back closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsPaperViewController : PopupMenuViewController
{
    [SerializeField]
    private RectTransform webViewReference;

    private bool prepareOK = false;
    private bool isShowing = false;

    public override void ViewWillAppear(bool animated)
    {
        prepareOK = false;
        isShowing = false;

        if (DataManager.SettingsModel.TryGetValue(SettingsIdentifier.NewsPaperURL, out string url))
        {
            prepareOK = UniWebViewWrapper.Prepare(url, webViewReference);
        }
    }

    public override void ViewDidAppear(bool animated)
    {
        if (prepareOK)
        {
            isShowing = true;
            UniWebViewWrapper.Open();
        }
    }

    public override void OnViewDisabled()
    {
        if (prepareOK && isShowing)
        {
            prepareOK = false;
            isShowing = false;
            UniWebViewWrapper.Close();
        }
    }

    /// <summary>
    /// Closes without checking prepareOK or isShowing, so the close call also runs when nothing was
    /// opened.
    /// </summary>
    public override bool BackSub()
    {
        prepareOK = false;
        isShowing = false;
        UniWebViewWrapper.Close();
        return true;
    }
}
