/*
 * Settings dialog with toggles for sound, music and effects, a Play Games sign-in button, an entry
 * to the intro window, and license text loaded on Start. Enabling copies the saved flags into the
 * toggles and refreshes the Google button and the bonus icon. Each toggle handler stores its flag
 * as 1 or 0, saves it and applies it at once. The bonus icon shows while the intro is unseen.
 */
using UnityEngine;
using UnityEngine.UI;
using Evdanix;

public class UISettingDialog : UIObjectBase
{
	public Toggle soundToggle;
	public Toggle bgmToggle;
	public Toggle fxToggle;
	public Button googleButton;
	public Text licenseInfoText;
	public GameObject bonusIcon;

	private void Start()
	{
		licenseInfoText.text = Resources.Load<TextAsset>("Text/LicenseInfo").text;
	}

	protected override void Update()
	{
		base.Update();
		// Checked only while the icon is active, so once the intro has been seen the next frame
		// hides it and the check stops.
		if (bonusIcon.activeSelf && UserInfoManager.showIntroFlag == 1)
			UpdateBonusIcon();
	}

	public override void Enable(bool enable_)
	{
		base.Enable(enable_);
		if (isEnable) {
			soundToggle.isOn = UserInfoManager.soundFlag == 1;
			bgmToggle.isOn = UserInfoManager.bgmFlag == 1;
			fxToggle.isOn = UserInfoManager.fxFlag == 1;
			UpdateGoogleButton();
			UpdateBonusIcon();
		}
	}

	protected override void OnEscapeKeyClick()
	{
		if (!isEnableSelectable) return;
		OnCloseButtonClick();
	}

	public void OnCloseButtonClick()
	{
		// Repeats the selectable check because the button can be pressed directly, not only
		// through OnEscapeKeyClick.
		if (!isEnableSelectable) return;
		Enable(false);
	}

	public void OnIntroButtonClick()
	{
		TitleManager.I.introWindow.Enable(true);
	}

	public void OnSoundToggleValueChanged()
	{
		UserInfoManager.soundFlag = soundToggle.isOn ? 1 : 0;
		UserInfoManager.SaveSetting();
		if (UserInfoManager.soundFlag == 1)
			GameSoundManager.enableSound = true;
		else
			GameSoundManager.enableSound = false;
	}
	
	public void OnBgmToggleValueChanged()
	{
		UserInfoManager.bgmFlag = bgmToggle.isOn ? 1 : 0;
		UserInfoManager.SaveSetting();
		// Besides setting enableBGM, turning music on starts playback right away and turning it
		// off stops it.
		if (UserInfoManager.bgmFlag == 1) {
			GameSoundManager.enableBGM = true;
			GameSoundManager.I.PlayBGM();
		} else {
			GameSoundManager.enableBGM = false;
			GameSoundManager.I.StopBGM();
		}
    }

	public void OnFxToggleValueChanged()
	{
		UserInfoManager.fxFlag = fxToggle.isOn ? 1 : 0;
		UserInfoManager.SaveSetting();
		// Applies the effects flag to the footprint emission of every zombie now in
		// ZombieBase.zombieList, which holds the enabled instances.
		for (int i = 0; i < ZombieBase.zombieList.Count; i++) {
			ZombieBase zombie = ZombieBase.zombieList[i];
			zombie.EnableFootprintParticle(UserInfoManager.fxFlag == 1);
		}
	}

	public void OnFacebookButtonClick()
	{
		Application.OpenURL("https://www.facebook.com/examplestudio/");
	}

	public void OnGoogleButtonClick()
	{
		// Signs out and refreshes the button when signed in. Otherwise it starts a non-silent
		// sign-in whose callback refreshes the button, whatever the result.
		if (Social.localUser.authenticated) {
			GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
			UpdateGoogleButton();
		} else {
			TitleManager.I.GooglePlayGameServiceLogin(false, () => {
				UpdateGoogleButton();
			});
		}
	}
	
	private void UpdateGoogleButton()
	{
		// Image 0 when signed in, 1 when not.
		int image_index = Social.localUser.authenticated ? 0 : 1;
		googleButton.GetComponent<MultipleImage>().SetImage(image_index);
	}

	private void UpdateBonusIcon()
	{
		bonusIcon.SetActive(UserInfoManager.showIntroFlag == 0);
	}
}
