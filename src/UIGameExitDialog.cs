/*
 * Quit confirmation: enabling it shows the GameExit string, the exit button quits the application,
 * and Escape or the close button hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameExitDialog : UIObjectBase
{
	public Text messageText;

	public override void Enable(bool enable_)
	{
		base.Enable(enable_);
		if (isEnable) {
			messageText.text = TableManager.stringTable.list.dic["GameExit"].text;
		}
	}

	protected override void OnEscapeKeyClick()
	{
		if (!isEnableSelectable) return;
		OnCloseButtonClick();
	}

	public void OnExitButtonClick()
	{
		Application.Quit();
	}
	
	public void OnCloseButtonClick()
	{
		Enable(false);
	}
}
