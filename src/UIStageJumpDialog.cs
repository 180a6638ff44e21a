/*
 * Confirmation dialog for jumping ahead a stage, paid for with 50 gold or a finished ad. Enable
 * fills the message from the "JumpStage" template with the given stage number; the one-argument
 * form passes 1. It also shows noAdMark when no ad is ready. Both payment paths call
 * InGameManager.I.JumpStage and close the dialog.
 */
using UnityEngine.UI;
using Evdanix;

public class UIStageJumpDialog : UIObjectBase
{
    public Text messageText;
    public Image noAdMark;

    public override void Enable(bool enable_)
    {
        Enable(enable_, 1);
    }

    public void Enable(bool enable_, int jump_stage)
    {
        base.Enable(enable_);

        if(enable_)
        {
            // jump_stage is used only in the message text; the jump itself takes no stage
            // argument.
            messageText.text = string.Format(TableManager.stringTable.list.dic["JumpStage"].text, jump_stage);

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
        // Exactly 50 is enough: 50 gold succeeds and leaves 0, while 49 shows the "NotEnoughGold"
        // notification and leaves the dialog open.
        if (UserInfoManager.gold >= 50)
        {
            UserInfoManager.gold -= 50;
            // The deducted gold is saved before the jump runs.
            UserInfoManager.SaveUserInfo();

            JumpStage();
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
            // Only a FINISHED result triggers the jump; any other result leaves the dialog open.
            if (adresult == AdManager.AdResult.FINISHED)
            {
                JumpStage();
                Enable(false);
            }
        });
    }

    private void JumpStage()
    {
        InGameManager.I.JumpStage();
    }
}
