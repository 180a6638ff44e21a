/*
 * Pause dialog. Opening it sets time scale to 0 and sets the sound, BGM and effects toggles from
 * their stored 0/1 flags. Time resumes at scale 1 only when the disable finishes. Each toggle
 * handler writes its flag back, saves the settings and applies the change immediately.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Evdanix;

public class UIGamePauseDialog : UIObjectBase
{
    [SerializeField]
    public Toggle soundToggle;
    [SerializeField]
    public Toggle bgmToggle;
    [SerializeField]
    public Toggle fxToggle;

    protected override void DisableEnd()
    {
        base.DisableEnd();

        // Time stays frozen until the closing is complete, not just until Enable(false) is called.
        Time.timeScale = 1f;
    }

    public override void Enable(bool enable_)
    {
        base.Enable(enable_);

        if(isEnable)
        {
            Time.timeScale = 0f;

            // Only the value 1 counts as on; any other stored value shows the toggle as off.
            soundToggle.isOn = (UserInfoManager.soundFlag == 1);
            bgmToggle.isOn = (UserInfoManager.bgmFlag == 1);
            fxToggle.isOn = (UserInfoManager.fxFlag == 1);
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

    public void OnSoundToggleValueChanged()
    {
        UserInfoManager.soundFlag = soundToggle.isOn ? 1 : 0;
        UserInfoManager.SaveSetting();

        if (UserInfoManager.soundFlag == 1) GameSoundManager.enableSound = true;
        else GameSoundManager.enableSound = false;
    }

    public void OnBgmToggleValueChanged()
    {
        UserInfoManager.bgmFlag = bgmToggle.isOn ? 1 : 0;
        UserInfoManager.SaveSetting();

        if (UserInfoManager.bgmFlag == 1)
        {
            GameSoundManager.enableBGM = true;
            // Music starts or stops right away, rather than waiting for the next track change.
            GameSoundManager.I.PlayBGM();
        }
        else
        {
            GameSoundManager.enableBGM = false;
            GameSoundManager.I.StopBGM();
        }
    }

    public void OnFxToggleValueChanged()
    {
        UserInfoManager.fxFlag = fxToggle.isOn ? 1 : 0;
        UserInfoManager.SaveSetting();

        // Only zombies currently in ZombieBase.zombieList are updated; this handler does not touch
        // zombies created later.
        for (int i = 0; i < ZombieBase.zombieList.Count; i++)
        {
            var zombie = ZombieBase.zombieList[i];

            zombie.EnableFootprintParticle(UserInfoManager.fxFlag == 1);
        }
    }

    public void OnExitButtonClick()
    {
        InGameManager.I.ExitGame();
    }

    public void OnTutorialButtonClick()
    {
        // The tutorial opens over the pause dialog, which stays open and keeps time frozen.
        InGameUIManager.I.tutorialDialog.Enable(true);
    }
}
