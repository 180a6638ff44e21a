/*
 * Title screen panel: shows best stage, gold and version, and sends its buttons to TitleManager's
 * dialogs, the Play Games leaderboard and achievements, the character window, or the game. Update
 * polls UserInfoManager each frame. It redraws gold and the zombie-button badge only when gold
 * differs from the value last shown. It hides the settings badge once the intro has been seen.
 * Escape opens the exit dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Evdanix;

public class UITitleWindow : EscapeKeyProcess
{
	public Text bestText;
	public Text goldText;
	public Text versionText;
	public Image settingButtonExclamationIcon;
	public Image zombieButtonExclamationIcon;
	/// <summary>
	/// The gold value last written to goldText. Update compares it with UserInfoManager.gold, so
	/// the text is rebuilt only on change.
	/// </summary>
	private int _gold = 0;

	private void Start()
	{
		SetBestStage(UserInfoManager.bestStage);
		SetGold(UserInfoManager.gold);
		UpdateSettingButtonExclamationIcon();
		UpdateZombieButtonExclamationIcon();
		string version = "0.00.00";
		// Off Android the default string is shown. On Android the version comes from the
		// GetBundleVersion call through AndroidManager.
		if (Application.platform == RuntimePlatform.Android)
			version = AndroidManager.I.Call<string>("GetBundleVersion");
		versionText.text = string.Format("<color=yellow>Version</color> {0}", version);
	}

	protected override void Update()
	{
		base.Update();
		if (settingButtonExclamationIcon.enabled && UserInfoManager.showIntroFlag == 1)
			UpdateSettingButtonExclamationIcon();

		if (_gold != UserInfoManager.gold) {
			SetGold(UserInfoManager.gold);
			UpdateZombieButtonExclamationIcon();
		}
	}

	public void SetBestStage(int best_stage)
	{
		bestText.text = string.Format("BEST:{0}", best_stage);
	}

	public void SetGold(int gold_)
	{
		_gold = gold_;
		// Rich text: 250 gold becomes "250", a size-5 space, then a yellow G.
		goldText.text = string.Format("{0}<size=5> </size><color=yellow>G</color>", _gold);
	}

	protected override void OnEscapeKeyClick()
	{
		TitleManager.I.gameExitDialog.Enable(true);
	}

	public void OnSettingButtonClick()
	{
		TitleManager.I.settingDialog.Enable(true);
	}

	public void OnRankButtonClick()
	{
		// When not signed in, this only starts a non-silent sign-in. The leaderboard is not opened
		// afterwards, so the button must be pressed again.
		if (Social.localUser.authenticated) {
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
		} else {
			TitleManager.I.GooglePlayGameServiceLogin(false);
		}
	}

	public void OnAchievementButtonClick()
	{
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		} else {
			TitleManager.I.GooglePlayGameServiceLogin(false);
		}
	}

	public void OnZombieButtonClick()
	{
		// Opens the character window and gives it PlayGame as its callback.
		TitleManager.I.characterWindow.Enable(true, () => {
			TitleManager.I.PlayGame();
		});
	}

	public void OnPlayButtonClick() 
	{
		TitleManager.I.PlayGame();
	}

	private void UpdateSettingButtonExclamationIcon()
	{
		settingButtonExclamationIcon.enabled = UserInfoManager.showIntroFlag == 0;
	}
	
	private void UpdateZombieButtonExclamationIcon()
	{
		// The badge follows CheckEnablePackageCardBuy. It is recomputed at Start and whenever
		// Update sees gold change.
		zombieButtonExclamationIcon.enabled = UserInfoManager.CheckEnablePackageCardBuy();
	}
}
