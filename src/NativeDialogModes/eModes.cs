namespace NativeDialogModes
{
    /// <summary>
    /// Different modes of using Native Dialog
    /// </summary>
    public enum eModes
    {
        WEBVIEW_DIALOG_MODE,
        FAST_APP_SWITCH_SHARE_DIALOG
    }
}
