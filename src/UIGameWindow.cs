/*
 * In-game HUD showing the best stage, the gold, a restart button and a double-speed button. Update
 * polls UserInfoManager.gold and redraws the text only when it differs from the cached _gold.
 * Holding the double button sets time scale to 2 and releasing it sets 1. Showing and hiding that
 * button tweens its scale.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Evdanix;

public class UIGameWindow : EscapeKeyProcess
{
    public Text bestText;
    public Text goldText;
    public UINumberText stageUINumberText;
    public UINumberText zombieCountUINumberText;
    public Button restartButton;
    public Image doubleButton;

    /// <summary>
    /// The last gold value drawn; comparing against it keeps the text from being rebuilt every
    /// frame.
    /// </summary>
    private int _gold;

    private void Start()
    {
        SetBestStage(UserInfoManager.bestStage);

        SetGold(UserInfoManager.gold);

        // The restart button starts non-interactable and is toggled through
        // SetEnableRestartButton.
        SetEnableRestartButton(false);

        doubleButton.gameObject.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();

        if (_gold != UserInfoManager.gold)
        {
            SetGold(UserInfoManager.gold);
        }
    }

    public void SetEnableRestartButton(bool enable_)
    {
        restartButton.interactable = enable_;
    }

    /// <summary>
    /// Showing scales the button from 0 to 1 in 0.3 s with OutBack easing. Hiding scales it from 1
    /// to 0 with InBack easing, then deactivates it.
    /// </summary>
    public void SetEnableDoubleButton(bool enable_)
    {
        if (enable_)
        {
            doubleButton.gameObject.SetActive(true);
            doubleButton.transform.localScale = Vector3.zero;
            doubleButton.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        }
        else
        {
            doubleButton.transform.localScale = Vector3.one;
            doubleButton.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack).OnComplete(() => 
                {
                    doubleButton.gameObject.SetActive(false);
                });
        }
		
		// Runs in both cases, so hiding the button while it is held still puts time scale back to
		// 1 and the colour back to white.
		OnDoubleButtonUp();
    }

    public void SetBestStage(int best_stage)
    {
        bestText.text = string.Format("BEST:{0}", best_stage);
    }

    public void SetGold(int gold_)
    {
        _gold = gold_;

        // Builds rich text; for example, 120 gold gives "120<size=5>
        // </size><color=yellow>G</color>".
        goldText.text = string.Format("{0}<size=5> </size><color=yellow>G</color>", _gold);
    }

    protected override void OnEscapeKeyClick()
    {
        OnPauseButtonClick();
    }

    public void OnPauseButtonClick()
    {
        // Pausing is ignored while InGameManager's guide line is enabled.
        if (InGameManager.I.guideLine.enable) return;

        InGameUIManager.I.gamePauseDialog.Enable(true);
    }

    public void OnDoubleButtonDown()
    {
        Time.timeScale = 2f;
        doubleButton.color = Color.gray;

        // The punch runs only when no tween is on the transform. Repeated presses then do not
        // stack, and the show or hide scale tween is not disturbed.
        if (DOTween.IsTweening(doubleButton.transform) == false)
        {
            doubleButton.transform.DOPunchScale(new Vector3(0.15f, 0.15f, 0f), 0.6f, 5, 1f).OnComplete(() =>
            {
                doubleButton.transform.localScale = Vector3.one;
            });
        }
    }

    public void OnDoubleButtonUp()
    {
        Time.timeScale = 1f;
        doubleButton.color = Color.white;
    }

    public void OnRestartButtonclick()
    {
        InGameUIManager.I.stageRestartDialog.Enable(true);
    }
}
