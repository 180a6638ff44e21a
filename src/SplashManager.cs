/*
 * Runs the splash scene. Start initializes ads, the data tables and saved user info, copies the
 * sound flags into GameSoundManager and activates Play Games. Update then steps through a small
 * state machine: fade in, wait until the fade ends, hold for two seconds, fade out, then show the
 * banner and load the Title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Evdanix;

public class SplashManager : MonoBehaviour
{
	public UIFadeWindow fadeWindow;
	
	protected static SplashManager _instance = null;
	public static SplashManager I {
		get {
			return GetInstance();
		}
	}
	protected static SplashManager GetInstance()
	{
		// Found once by FindObjectOfType and cached. The result is null when no SplashManager is
		// in the scene.
		if (_instance == null) 
			_instance = FindObjectOfType<SplashManager>();
		return _instance;
	}

	private int _step = 0;
	private float _stepTime = 0;

	void Start()
	{
		AdManager.I.Init();
		TableManager.Init();
		UserInfoManager.Load();
		// A flag counts as on only when it equals 1.
		GameSoundManager.enableBGM = UserInfoManager.bgmFlag == 1;
		GameSoundManager.enableSound = UserInfoManager.soundFlag == 1;
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	private void Update()
	{
		_stepTime += Time.deltaTime;
		switch (_step) {
		case 0:
			fadeWindow.Fade(UIFadeWindow.FadeType.FADE_IN);
			SetStep(1);
			break;
		case 1:
			if (!fadeWindow.isFade)
				SetStep(2);
			break;
		case 2:
			// _stepTime was reset by SetStep on entering this step, so the two seconds count from
			// the end of the fade-in.
			if (_stepTime >= 2f) {
				fadeWindow.Fade(UIFadeWindow.FadeType.FADE_OUT);
				SetStep(3);
			}
			break;
		case 3:
			if (!fadeWindow.isFade) {
				AdManager.I.ShowBanner(true);
				SceneManager.LoadScene("Title");
			}
			break;
		}
	}

	private void SetStep(int step_)
	{
		_step = step_;
		_stepTime = 0;
	}
}
