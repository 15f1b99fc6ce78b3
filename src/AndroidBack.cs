/*
 * Handles the Android back key each frame while input is enabled. If a dialog other than the login
 * dialog is on top of the dialog stack, it tries to press a BBButton on this same object whose
 * target is the topmost active dialog. Otherwise it opens a quit confirmation. While that
 * confirmation is open, a BBButtonGroupHandler blocks other buttons and the HUD is hidden; cancel
 * restores both.
 */
using UnityEngine;
using LinqTools;
using BridaFen.Common.Singleton;

/// <summary>
/// Android用の戻るボタンの処理 !
/// ・戻るボタンは属性付き(BBButton)オブジェクトに依存している。
/// </summary>
public class AndroidBack : MonoBehaviour
{
	/// <summary>
	/// Added on the first quit request and reused after that.
	/// </summary>
	private BBButtonGroupHandler	_buttonGroup;
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) &&
		   HeavySingleton<BBFrontend>.instance.inputManager.InputEnabled == true)
		{
			if(HeavySingleton<DialogManager>.instance.dialogStack.Any() == true &&
			   HeavySingleton<DialogManager>.instance.dialogStack.Last() != DialogType.BBLoginDialog)
			{
				// BBDialog上の戻るボタンが有るはずだから、
				// それをスタックの一番上のやつ + 戻るダイアログのインスタンスを検索して、
				// もし、存在すれば、 それを呼び出す。
				closeCurrentDialog();
			}
			else
			{
				showQuitDialog();
			}
		}
	}
	
	/// <summary>
	/// そもそもの前提として、Androidの戻るボタンは
	/// 呼び出されているBBDialogのスタックの一番上のやつに依存している
	/// わけだから、
	/// スタック内に戻るボタンが存在しない場合はどうするのか
	/// は考えていない !
	/// </summary>
	private void closeCurrentDialog()
	{
		// The back button must sit on this same GameObject; without one the key does nothing while
		// a dialog is open.
		BBButton btn = GetComponent<BBButton>();
		
		if(btn != null)
		{
			DialogController dialog = HeavySingleton<DialogManager>.instance.activeDialogs.Last();
			DialogController btnGetComp = btn.target.GetComponent<DialogController>();
			
			// The click fires only when the button's target is the topmost active dialog, so a
			// back button aimed at a lower dialog is not pressed.
			if(dialog != null && btnGetComp != null && dialog == btnGetComp)
			{
				Vector3 position = btn.transform.position;
				btn.HandleClick(position);
			}
		}
	}
	
	
	private void showQuitDialog()
	{
		if(_buttonGroup == null)
		{
			_buttonGroup = gameObject.AddComponent<BBButtonGroupHandler>();
		}
		
		_buttonGroup.StartHandler();
		
		HeavySingleton<BBFrontend>.instance.hud.PushLayout(HudController.Layout.Hidden);
		
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBPopupDialogController.CreateCancelOkDataModel( Singleton<LocalizationManager>.instance.Get("ui_quit_title"),
		                                                Singleton<LocalizationManager>.instance.Get("ui_quit_message"),
		                                                delegate {
			QuitUtility.Quit();
		},
		                                                delegate {
			_buttonGroup.StopHandler();
			HeavySingleton<BBFrontend>.instance.hud.PopLayout();
		}, "ui_button_ok", "ui_cancel"),null);
	}
}
