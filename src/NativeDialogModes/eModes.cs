/*
 * Two dialog modes backed by int, numbered 0 and 1.
 */
namespace NativeDialogModes
{
	public enum eModes : int
	{
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG
	}
	
}
