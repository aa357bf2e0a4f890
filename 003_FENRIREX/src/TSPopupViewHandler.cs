namespace FENRIREX
{
    /// <summary>
    /// The view side of a TSPopupManager: the manager tells it which popup to show and the view
    /// reports the buttons pressed.
    /// </summary>
    public interface TSPopupViewHandler
    {
        void SetManager(TSPopupManager manager);
        void ButtonPressed(int buttonNumber);
        void BackButtonPressed();
        void UpdatePopupMessageData(TSPopupMessageData data);
        void UpdateTextMessage(int popupId);
        void ResetPopupMessageData();
    }
}
