using UnityEngine;
using UnityEngine.SceneManagement;
using Evdanix;
using GooglePlayGames;

public class TitleManager : MonoBehaviour
{
	public UITitleWindow titleWindow;
	public UISettingDialog settingDialog;
	public UIGameExitDialog gameExitDialog;
	public UICharacterWindow characterWindow;
	public UIIntroWindow introWindow;
	public UIFadeWindow fadeWindow;

	protected static TitleManager _instance = null;
	public static TitleManager I {
		get {
			return GetInstance();
		}
	}
	protected static TitleManager GetInstance()
	{
		if (_instance == null) 
			_instance = FindObjectOfType<TitleManager>();
		return _instance;
	}

	void Awake()
	{
	}

	void Start()
	{
		fadeWindow.Fade(UIFadeWindow.FadeType.FADE_IN, () => {
			GooglePlayGameServiceLogin(true);
		});
		GameSoundManager.I.PlayBGM("BGM", "BGM_Title");
	}
	
	public void GooglePlayGameServiceLogin(bool silent_, System.Action result_action = null)
	{
		// When the user is already signed in, this returns at once, so neither the loading icon
		// nor result_action runs.
		if (Social.localUser.authenticated) return;
		GameObjectRegistManager.I.GetGameObject("UILoadingIcon").SetActive(true);
		PlayGamesPlatform.Instance.Authenticate((bool result) => {
			GameObjectRegistManager.I.GetGameObject("UILoadingIcon").SetActive(false);
			PlayGamesPlatform.Instance.SetGravityForPopups(GooglePlayGames.BasicApi.Gravity.BOTTOM);
			// result_action runs whether authentication succeeded or failed, and the bool result
			// is not passed on.
			if (result_action != null) result_action();
		}, silent_);
	}

	public void PlayGame()
	{
		fadeWindow.Fade(UIFadeWindow.FadeType.FADE_OUT, () => {
			SceneManager.LoadScene("InGame");
		});
	}
}
