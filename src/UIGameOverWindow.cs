/*
 * Game-over window. Opening it sets time scale to 0, chooses the character image and headline by
 * whether a best score was reached, and shows the current stage as the score. Each frame it
 * refreshes the ad countdown, the no-ad mark and the package-card icon. Watching an ad grants 50
 * gold and hides the ad option for the rest of that showing. The buttons restart, open the
 * character window then restart, or exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Evdanix;

public class UIGameOverWindow : UIObjectBase
{
    public MultipleImage characterImage;
    public GameObject bestEffectObject;
    public GameObject adInfoObject;

    public Text gameOverText;
    public Text bestText;
    public Text scoreText;
    public Text adInfoText;
    public Image noAdMark;
    public Image enablePackageCardBuyIcon;

    protected override void Awake()
    {
        base.Awake();
    }


    protected override void Update()
    {
        base.Update();

        UpdateAdInfo();

        UpdateEnablePackageCardBuyIcon();
    }

    protected override void EnableEnd()
    {
        base.EnableEnd();

        // The best-score effect and sound wait until the opening finishes, which is when
        // base.EnableEnd has run.
        if (_bestScoreFlag)
        {
            bestEffectObject.SetActive(true);

            GameSoundManager.I.PlaySound("FX", "FX_BestScore");
        }
    }

    private bool _bestScoreFlag = false;
    private bool _getAdBonusFlag = false;

    /// <summary>
    /// The one-argument form always opens without the best-score presentation.
    /// </summary>
    public override void Enable(bool enable_)
    {
        Enable(enable_, false);
    }

    public void Enable(bool enable_, bool best_score_flag)
    {
        base.Enable(enable_);

        if (isEnable)
        {
            // A time scale of 0 freezes everything driven by scaled deltaTime, such as swat
            // movement.
            Time.timeScale = 0f;

            _bestScoreFlag = best_score_flag;

            if(_bestScoreFlag)
            {
                // Image index 1 is used for a best score and 0 otherwise.
                characterImage.SetImage(1);

                gameOverText.gameObject.SetActive(false);
                bestText.gameObject.SetActive(true);
            }
            else
            {
                characterImage.SetImage(0);

                gameOverText.gameObject.SetActive(true);
                bestText.gameObject.SetActive(false);
            }
            // Hidden on each opening; it is turned on again in EnableEnd only when _bestScoreFlag
            // is set.
            bestEffectObject.SetActive(false);

            scoreText.text = InGameManager.I.stage.ToString();

            // Cleared on every opening, so each game over offers the ad bonus again.
            _getAdBonusFlag = false;

            UpdateAdInfo();

            UpdateEnablePackageCardBuyIcon();
        }
    }

    protected override void OnEscapeKeyClick()
    {
        if (isEnableSelectable == false) return;

        OnExitButtonClick();
    }

    public void OnAdButtonClick()
    {
        // This callback does not check result, so it sets the flag and grants gold for any
        // AdResult passed in.
        AdManager.I.Show((AdManager.AdResult result) =>
        {
            _getAdBonusFlag = true;

            // After the remaining time is reinitialised, UpdateAdInfo runs at once so the window
            // reflects the taken bonus.
            AdManager.I.InitRemainTime();

            UpdateAdInfo();

            StartCoroutine(GetBonusGold());
        });
        
    }

    IEnumerator GetBonusGold()
    {
        //한 프레임 쉬어가기 => 버튼 누르기 후 다시 눌리는 경우 방지
        yield return null;

        // Gold is saved right after the change; the notification text is the "GetGold"
        // string-table entry formatted with 50.
        UserInfoManager.gold += 50;
        UserInfoManager.SaveUserInfo();

        GameObjectRegistManager.I.GetGameObject("UINotificationMessage").GetComponent<UINotificationMessage>().Enable(true,
            string.Format(TableManager.stringTable.list.dic["GetGold"].text, 50));

        GameSoundManager.I.PlaySound("FX", "FX_AddGold");
    }

    public void OnZombieButtonClick()
    {
        //변신 창 활성화
        InGameUIManager.I.characterWindow.Enable(true, () =>
        {
            // The restart is passed as a callback, so it runs only when the character window
            // invokes it.
            InGameManager.I.RestartGame();
        });
    }

    public void OnPlayButtonClick()
    {
        InGameManager.I.RestartGame();
    }

    public void OnExitButtonClick()
    {
        InGameManager.I.ExitGame();
    }


    /// <summary>
    /// Has three outcomes. If the ad is not ready or the bonus was already taken, it shows only the
    /// no-ad mark. If time remains, it shows an m:ss countdown. Otherwise it hides both.
    /// </summary>
    private void UpdateAdInfo()
    {
        if(AdManager.I.IsReady() == false || _getAdBonusFlag)
        {
            adInfoObject.SetActive(false);
            noAdMark.gameObject.SetActive(true);
        }
        else if (AdManager.I.adBonusRemainTime > 0f)
        {
            // The cast binds before the division. For example, 125.7 becomes 125, which gives
            // minute 2 and second 5, shown as "2:05".
            int minute = (int)AdManager.I.adBonusRemainTime / 60;
            int second = (int)AdManager.I.adBonusRemainTime % 60;

            adInfoObject.SetActive(true);
            adInfoText.text = string.Format("{0}:{1:00}", minute, second);
            noAdMark.gameObject.SetActive(false);
        }
        else
        {
            adInfoObject.SetActive(false);
            noAdMark.gameObject.SetActive(false);
        }
    }

    private void UpdateEnablePackageCardBuyIcon()
    {
        // Re-evaluated every frame from Update, so the icon follows
        // UserInfoManager.CheckEnablePackageCardBuy as soon as it changes.
        enablePackageCardBuyIcon.enabled = UserInfoManager.CheckEnablePackageCardBuy();
    }
}
