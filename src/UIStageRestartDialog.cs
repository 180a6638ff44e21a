/*
 * Confirmation dialog for restarting the previous stage, paid for with 50 gold or a finished ad.
 * Enable fills the message from the "RestartStage" string-table entry and shows noAdMark when no
 * ad is ready. Either payment path disables the HUD restart button, asks InGameManager to restart,
 * and closes the dialog.
 */
using UnityEngine.UI;
using Evdanix;

public class UIStageRestartDialog : UIObjectBase
{
    public Text messageText;
    public Image noAdMark;

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if (enable_)
        {
            messageText.text = string.Format(TableManager.stringTable.list.dic["RestartStage"].text);

            noAdMark.gameObject.SetActive(AdManager.I.IsReady() == false);
        }
    }

    protected override void OnEscapeKeyClick()
    {
        if (isEnableSelectable == false) return;

        OnCloseButtonClick();
    }

    public void OnCloseButtonClick()
    {
        Enable(false);
    }

    public void OnBuyButtonClick()
    {
        // Exactly 50 gold is enough; with less, only the "NotEnoughGold" notification appears.
        if (UserInfoManager.gold >= 50)
        {
            UserInfoManager.gold -= 50;
            UserInfoManager.SaveUserInfo();

            RestartPrevStage();
            Enable(false);

            GameSoundManager.I.PlaySound("FX", "FX_Buy");
        }
        else
        {
            GameObjectRegistManager.I.GetGameObject("UINotificationMessage").GetComponent<UINotificationMessage>().Enable(true,
                TableManager.stringTable.list.dic["NotEnoughGold"].text);
        }
    }

    public void OnAdButtonClick()
    {
        AdManager.I.Show((AdManager.AdResult adresult) =>
        {
            // Only a FINISHED result restarts; any other result leaves the dialog open.
            if (adresult == AdManager.AdResult.FINISHED)
            {
                RestartPrevStage();
                Enable(false);
            }
        });
    }

    private void RestartPrevStage()
    {
        // The HUD restart button is disabled before the restart, so it cannot be pressed again
        // from this path until something else enables it.
        InGameUIManager.I.gameWindow.SetEnableRestartButton(false);

        InGameManager.I.RestartPrevStage();
    }
}
