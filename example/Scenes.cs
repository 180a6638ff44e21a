/*
 * Each scene method builds its objects in a fixed order: camera, sound, resource and pool
 * managers, canvas, the scene's manager and windows, then the fade and the registered top-level
 * objects. Splash, Title and InGame are the methods Host.Start registers; they read the screen
 * size, and Title and InGame read prefabs, which Host.Start fills before registering any scene.
 * Windows come from Build.Window and keep their parts under the pivot, which is where Control
 * searches. The character window, the fade and the Regist objects come from the same helpers in
 * Title and InGame, so both scenes build them alike.
 */
using Evdanix;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Splash, Title and InGame scenes as Unity would load them: every field the scripts read
/// set, every control wired to the handler its script offers.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Sixteen effect clip names; each becomes a one-second clip in the FX sound group.
	/// </summary>
	private static readonly string[] _fxClips =
	{
		"FX_AddGold", "FX_AddZombie", "FX_BestScore", "FX_BlockCreate", "FX_BlockDamage", "FX_BlockMove",
		"FX_BlockRemove", "FX_ButtonClick", "FX_Buy", "FX_GameOver", "FX_PackageCardFlip", "FX_PackageCardOpen",
		"FX_Select1", "FX_Select2", "FX_Select3", "FX_SwatDamage",
	};

	/// <summary>
	/// Set by Host.Start before the scenes are registered; Group, UIGroup and CharacterWindow read
	/// it.
	/// </summary>
	public static Prefabs prefabs;

	private static void Camera()
	{
		// Centered on the screen: at 480x800 the camera sits at (240, 400), so world x from 0 to
		// 480 and y from 0 to 800 cover the screen.
		GameObject go = Build.Node("Main Camera", null, Screen.width / 2f, Screen.height / 2f);
		go.tag = "MainCamera";
		// An orthographic size of half the screen height, 400, makes one world unit one pixel.
		go.AddComponent<Camera>().orthographicSize = Screen.height / 2f;
	}

	private static Transform Canvas()
	{
		// The canvas shares the camera's center and covers the whole screen.
		return Build.Rect("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
	}

	private static UIFadeWindow Fade(Transform canvas)
	{
		UIFadeWindow fade = Build.Rect("UIFadeWindow", canvas, 0, 0, Screen.width, Screen.height).gameObject.AddComponent<UIFadeWindow>();
		fade.fadeImage = Build.Image("FadeImage", fade.transform, "black");
		// The fade image starts as opaque black.
		fade.fadeImage.color = Color.black;
		return fade;
	}

	private static GameSoundGroup SoundGroup(Transform parent, string name, int seconds, int limit, params string[] clips)
	{
		GameSoundGroup group = Build.Node(name, parent).AddComponent<GameSoundGroup>();
		group.groupName = name;
		foreach (string clip in clips)
			group.soundDataList.Add(new GameSoundGroup.SoundData { clip = AudioClip.Create(clip, seconds * 44100, 1, 44100, false), volume = 1f, limitPlayCount = limit });
		return group;
	}

	private static void Managers(params GameObjectGroup[] groups)
	{
		GameSoundManager sound = Build.Node("GameSoundManager").AddComponent<GameSoundManager>();
		// The looping BGM source is the one on the manager's own object; effects use a separate
		// source on the FXAudio child.
		sound.bgmAudio = sound.GetComponent<AudioSource>();
		sound.bgmAudio.loop = true;
		sound.soundAudio = Build.Node("FXAudio", sound.transform).AddComponent<AudioSource>();
		sound.soundGroupList.Add(SoundGroup(sound.transform, "BGM", 60, 0, "BGM_Title", "BGM_InGame"));
		sound.soundGroupList.Add(SoundGroup(sound.transform, "FX", 1, 3, _fxClips));

		Build.Node("ResourceManager").AddComponent<ResourceManager>();

		GameObjectManager objects = Build.Node("GameObjectManager").AddComponent<GameObjectManager>();
		foreach (GameObjectGroup group in groups)
		{
			// Each pool group moves under the GameObjectManager and is listed there in the order
			// given.
			group.transform.SetParent(objects.transform, false);
			objects.objectGroupList.Add(group);
		}
	}

	private static GameObjectGroup Group(string name, params string[] pooled)
	{
		GameObjectGroup group = Build.Node(name).AddComponent<GameObjectGroup>();
		group.groupName = name;
		foreach (string prefab in pooled)
			group.objectDataList.Add(new GameObjectGroup.ObjectData { gameObject = prefabs.objects[prefab] });
		return group;
	}

	private static GameObjectGroup UIGroup(params string[] pooled)
	{
		// In Title no names are pooled, so the group holds only the card open effect; in game it
		// also pools the gold and zombie add effects and the red and blue UI digits.
		GameObjectGroup group = Group("UI", pooled);
		// Not pooled: its caller looks the clone up with GetComponentInChildren, which finds only
		// active objects, so the clone has to come out active as the prefab is.
		group.objectDataList.Add(new GameObjectGroup.ObjectData { gameObject = prefabs.packageCardOpenEffect, pooling = false });
		return group;
	}

	/// <summary>
	/// Built last so that they are on top: the loading icon, the touch block and the message.
	/// </summary>
	private static void Regist(Transform canvas)
	{
		GameObjectRegistManager regist = Build.Node("GameObjectRegistManager").AddComponent<GameObjectRegistManager>();
		GameObject loading = Build.Image("UILoadingIcon", canvas).gameObject;
		// The loading icon and the touch block start inactive; the message window is inactive from
		// Build.Window.
		loading.SetActive(false);
		GameObject touchBlock = Build.Rect("UITouchBlock", canvas, 0, 0, Screen.width, Screen.height).gameObject;
		touchBlock.AddComponent<UITouchBlock>();
		touchBlock.SetActive(false);
		UINotificationMessage message = Build.Window<UINotificationMessage>("UINotificationMessage", canvas);
		message.messageText = Build.Label("Message", Build.Content(message));
		// Registered in build order: loading icon, touch block, message.
		regist.objectList.Add(loading);
		regist.objectList.Add(touchBlock);
		regist.objectList.Add(message.gameObject);
	}

	private static UICharacterWindow CharacterWindow(Transform canvas)
	{
		// Close is the clip for disabling; the window opens with no clip.
		UICharacterWindow window = Build.Window<UICharacterWindow>("UICharacterWindow", canvas, "Close");
		// The close clip keeps the window active while CloseWindow shrinks the cards.
		window.gameObject.AddComponent<Animator>().runtimeAnimatorController = Build.Controller("Animations/UI/UICharacterWindow");
		Transform content = Build.Content(window);
		window.packageCardPrefab = prefabs.packageCard;
		window.bgImage = Build.Image("CharacterBg", content);
		Build.TableLabel("CharacterTitle", content, "CharacterTitle");
		window.goldText = Build.Label("CharacterGold", content);
		// Three columns of 140x200 cells with 10 between them fill the 440-wide view exactly: 3 ×
		// 140 + 2 × 10 = 440.
		RectTransform view = Build.Rect("CharacterScroll", content, 0, 0, 440, 200);
		window.scrollRect = view.gameObject.AddComponent<ScrollRect>();
		window.scrollRect.content = Build.Rect("CharacterGrid", view, 0, 100, 440, 0);
		// The grid hangs from its top edge, placed at y 100, the top of the 200-tall view, and
		// starts with height 0.
		window.scrollRect.content.pivot = new Vector2(0.5f, 1f);
		GridLayoutGroup grid = window.scrollRect.content.gameObject.AddComponent<GridLayoutGroup>();
		grid.cellSize = new Vector2(140, 200);
		grid.spacing = new Vector2(10, 20);
		grid.constraintCount = 3;
		// Scroll changes are sent to the window's OnValueChanged.
		window.scrollRect.onValueChanged.AddPersistentListener(window, "OnValueChanged");
		Build.Button("CharacterClose", content, window, "OnCloseButtonClick");
		Build.Button("CharacterPlay", content, window, "OnPlayButtonClick");
		return window;
	}

	public static void Splash()
	{
		Camera();
		Transform canvas = Canvas();
		// Splash has no sound or pool managers and no Regist objects: only the camera, logo,
		// splash manager with its fade, and the ad manager.
		SplashManager splash = Build.Node("SplashManager").AddComponent<SplashManager>();
		Build.Image("SplashLogo", canvas, "logo");
		splash.fadeWindow = Fade(canvas);
		Build.Node("AdManager").AddComponent<AdManager>();
	}

	public static void Title()
	{
		Camera();
		// Title pools nothing; its UI group holds only the card open effect.
		Managers(UIGroup());
		Transform canvas = Canvas();
		TitleManager title = Build.Node("TitleManager").AddComponent<TitleManager>();

		// The title window fills the screen and starts active, unlike the windows from
		// Build.Window.
		UITitleWindow window = Build.Rect("UITitleWindow", canvas, 0, 0, Screen.width, Screen.height).gameObject.AddComponent<UITitleWindow>();
		window.bestText = Build.Label("Best", window.transform);
		window.goldText = Build.Label("Gold", window.transform);
		window.versionText = Build.Label("Version", window.transform);
		Button setting = Build.Button("Setting", window.transform, window, "OnSettingButtonClick");
		// Exclamation icons are children of their buttons, drawn over them.
		window.settingButtonExclamationIcon = Build.Image("SettingExclamationIcon", setting.transform);
		Build.Button("Rank", window.transform, window, "OnRankButtonClick");
		Build.Button("Achievement", window.transform, window, "OnAchievementButtonClick");
		Button zombie = Build.Button("Zombie", window.transform, window, "OnZombieButtonClick");
		window.zombieButtonExclamationIcon = Build.Image("ZombieExclamationIcon", zombie.transform);
		Build.Button("Play", window.transform, window, "OnPlayButtonClick");
		title.titleWindow = window;

		UISettingDialog settingDialog = Build.Window<UISettingDialog>("UISettingDialog", canvas);
		Transform content = Build.Content(settingDialog);
		Build.TableLabel("SettingTitle", content, "SettingTitle");
		settingDialog.soundToggle = Build.Toggle("Sound", content, settingDialog, "OnSoundToggleValueChanged");
		settingDialog.bgmToggle = Build.Toggle("BGM", content, settingDialog, "OnBgmToggleValueChanged");
		settingDialog.fxToggle = Build.Toggle("FX", content, settingDialog, "OnFxToggleValueChanged");
		settingDialog.googleButton = Build.Button("Google", content, settingDialog, "OnGoogleButtonClick");
		// Two ids on the button's own Image, with sprites named after the button plus _0 and _1.
		Build.Images(settingDialog.googleButton.GetComponent<Image>(), 0, 1);
		settingDialog.licenseInfoText = Build.Label("LicenseInfo", content);
		Button intro = Build.Button("Intro", content, settingDialog, "OnIntroButtonClick");
		settingDialog.bonusIcon = Build.Image("BonusIcon", intro.transform).gameObject;
		Build.Button("Facebook", content, settingDialog, "OnFacebookButtonClick");
		Build.Button("SettingClose", content, settingDialog, "OnCloseButtonClick");
		title.settingDialog = settingDialog;

		UIGameExitDialog exit = Build.Window<UIGameExitDialog>("UIGameExitDialog", canvas);
		exit.messageText = Build.Label("ExitMessage", Build.Content(exit));
		Build.Button("Exit", Build.Content(exit), exit, "OnExitButtonClick");
		Build.Button("ExitClose", Build.Content(exit), exit, "OnCloseButtonClick");
		title.gameExitDialog = exit;

		title.characterWindow = CharacterWindow(canvas);

		UIIntroWindow introWindow = Build.Window<UIIntroWindow>("UIIntroWindow", canvas);
		content = Build.Content(introWindow);
		// Holds the pages; pageCount 3 matches the three intro page prefabs.
		introWindow.pageRoot = Build.Rect("IntroPages", content, 0, 0, 420, 500);
		introWindow.pageCount = 3;
		// The next button sits in a holder at (150, -250) within the content.
		Transform holder = Build.Rect("IntroNextHolder", content, 150, -250);
		introWindow.nextButton = Build.Button("IntroNext", holder, introWindow, "OnNextButtonClick");
		Build.Images(introWindow.nextButton.GetComponent<Image>(), 0, 1);
		introWindow.skipButton = Build.Button("IntroSkip", content, introWindow, "OnSkipButtonClick");
		title.introWindow = introWindow;

		// The fade and the Regist objects come last so they are built over the windows.
		title.fadeWindow = Fade(canvas);
		Regist(canvas);
	}

	private static Button Control(Transform parent, string name)
	{
		// Searches only direct children, by exact name; gives null when no child matches or the
		// match has no Button.
		foreach (Transform child in parent)
			if (child.name == name) return child.GetComponent<Button>();
		return null;
	}

	private static T Dialog<T>(Transform canvas, string name, string prefix, string[] buttons) where T : UIObjectBase
	{
		T dialog = Build.Window<T>(name, canvas);
		foreach (string button in buttons)
			Build.Button(prefix + button, Build.Content(dialog), dialog, "On" + button + "ButtonClick");
		return dialog;
	}

	public static void InGame()
	{
		Camera();
		// Four pools: Object, Effect, Particle and UI, each filled from the prefabs named here.
		Managers(
			Group("Object", "Zombie", "Block", "Swat", "Number_White"),
			Group("Effect", "BlockExplosion", "ExplosionSoot", "BloodEffect"),
			Group("Particle", "Particle-DustCircle", "Particle-Blood", "Particle-Footprint"),
			UIGroup("UIGoldAddEffect", "UIZombieAddEffect", "UINumber_Red", "UINumber_Blue"));

		int wall = LayerMask.NameToLayer("Wall");
		// Each Rect is read as a center and a size: the left wall spans x -20 to 0 and y 0 to 800,
		// the right x 480 to 500, and the third y 570 to 590 across x -20 to 500.
		foreach (var side in new[] { new Rect(-10, 400, 20, 800), new Rect(490, 400, 20, 800), new Rect(240, 580, 520, 20) })
		{
			GameObject go = Build.Node("Wall", null, side.x, side.y);
			go.layer = wall;
			go.tag = "Wall";
			// The collider is centered on the node, so the Rect's position is the wall's middle.
			go.AddComponent<BoxCollider2D>().size = new Vector2(side.width, side.height);
		}

		InGameManager game = Build.Node("InGameManager").AddComponent<InGameManager>();
		game.inGameSetting = new InGameManager.InGameSetting();
		game.bgRoot = Build.Node("BG").transform;
		game.inGameBg = new InGameManager.InGameBG();
		game.inGameBg.field1 = Build.Node("Field1", game.bgRoot).AddComponent<SpriteRenderer>();
		game.inGameBg.field2 = Build.Node("Field2", game.bgRoot).AddComponent<SpriteRenderer>();
		game.inGameBg.field3 = Build.Node("Field3", game.bgRoot).AddComponent<SpriteRenderer>();
		game.objectRoot = Build.Node("Objects").transform;
		game.effectRoot = Build.Node("Effects").transform;
		game.guideLine = Build.Node("GuideLine").AddComponent<GuideLine>();
		game.guideLine.lineRenderer = game.guideLine.gameObject.AddComponent<LineRenderer>();
		game.guideLine.endPoint = Build.Node("EndPoint", game.guideLine.transform).AddComponent<SpriteRenderer>();
		game.guideLine.arrow = Build.Node("Arrow", game.guideLine.transform);
		// The guide line and the mouse line start inactive.
		game.guideLine.gameObject.SetActive(false);
		game.mouseLine = Build.Node("MouseLine").AddComponent<LineRenderer>();
		game.mouseLine.gameObject.SetActive(false);

		Transform canvas = Canvas();
		InGameUIManager ui = Build.Node("InGameUIManager").AddComponent<InGameUIManager>();
		UIGameWindow window = Build.Rect("UIGameWindow", canvas, 0, 0, Screen.width, Screen.height).gameObject.AddComponent<UIGameWindow>();
		window.bestText = Build.Label("Best", window.transform);
		window.goldText = Build.Label("Gold", window.transform);
		window.stageUINumberText = Build.Rect("Stage", window.transform).gameObject.AddComponent<UINumberText>();
		window.stageUINumberText.pivot = window.stageUINumberText.transform;
		// Stage uses RED digits and the zombie count BLUE; Host prints both numbers on the state
		// line.
		window.stageUINumberText.type = UINumberText.Type.RED;
		window.zombieCountUINumberText = Build.Rect("ZombieCount", window.transform).gameObject.AddComponent<UINumberText>();
		window.zombieCountUINumberText.pivot = window.zombieCountUINumberText.transform;
		window.zombieCountUINumberText.type = UINumberText.Type.BLUE;
		Build.Button("Pause", window.transform, window, "OnPauseButtonClick");
		window.restartButton = Build.Button("Restart", window.transform, window, "OnRestartButtonclick");
		window.doubleButton = Build.Image("Double", window.transform);
		// Double is an image, not a button, so its press and release reach the window through an
		// EventTrigger.
		Build.Pointer(window.doubleButton.gameObject, window, "OnDoubleButtonDown", "OnDoubleButtonUp");
		ui.gameWindow = window;
		ui.effectRoot = Build.Rect("UIEffects", canvas, 0, 0, Screen.width, Screen.height);

		UIGameOverWindow over = Dialog<UIGameOverWindow>(canvas, "UIGameOverWindow", "GameOver", new[] { "Zombie", "Play", "Exit" });
		// The open clip calls EnableStart and EnableEnd after Enable has set the best-score flag;
		// it runs in unscaled time, as the window stops time when it opens.
		Animator overAnimator = over.gameObject.AddComponent<Animator>();
		overAnimator.runtimeAnimatorController = Build.Controller("Animations/UI/UIGameOverWindow");
		overAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
		// Unlike the other windows, this one names an open clip.
		over.enableAnimationName = "Open";
		Transform content = Build.Content(over);
		Build.Button("Ad", content, over, "OnAdButtonClick");
		// Two character sprites, Character_0 and Character_1.
		over.characterImage = Build.Images(Build.Image("Character", content), 0, 1);
		over.bestEffectObject = Build.Image("BestEffect", content).gameObject;
		over.gameOverText = Build.TableLabel("GameOverTitle", content, "GameOverTitle");
		over.bestText = Build.TableLabel("NewBestTitle", content, "NewBestTitle");
		over.scoreText = Build.Label("Score", content);
		over.adInfoObject = Build.Rect("AdInfo", content).gameObject;
		// The ad bonus label sits inside the ad info object.
		over.adInfoText = Build.Label("AdBonusTime", over.adInfoObject.transform);
		over.noAdMark = Build.Image("NoAdMark", content);
		over.enablePackageCardBuyIcon = Build.Image("PackageCardBuyIcon", content);
		ui.gameOverWindow = over;

		// Each of these dialogs gets Close, Buy and Ad buttons, such as JumpClose wired to
		// OnCloseButtonClick.
		ui.stageJumpDialog = Dialog<UIStageJumpDialog>(canvas, "UIStageJumpDialog", "Jump", new[] { "Close", "Buy", "Ad" });
		ui.stageJumpDialog.messageText = Build.Label("JumpMessage", Build.Content(ui.stageJumpDialog));
		ui.stageJumpDialog.noAdMark = Build.Image("JumpNoAdMark", Build.Content(ui.stageJumpDialog));
		ui.stageRestartDialog = Dialog<UIStageRestartDialog>(canvas, "UIStageRestartDialog", "Restart", new[] { "Close", "Buy", "Ad" });
		ui.stageRestartDialog.messageText = Build.Label("RestartMessage", Build.Content(ui.stageRestartDialog));
		ui.stageRestartDialog.noAdMark = Build.Image("RestartNoAdMark", Build.Content(ui.stageRestartDialog));

		UIGamePauseDialog pause = Dialog<UIGamePauseDialog>(canvas, "UIGamePauseDialog", "Pause", new[] { "Close", "Exit", "Tutorial" });
		content = Build.Content(pause);
		Build.TableLabel("PauseTitle", content, "PauseTitle");
		pause.soundToggle = Build.Toggle("PauseSound", content, pause, "OnSoundToggleValueChanged");
		pause.bgmToggle = Build.Toggle("PauseBGM", content, pause, "OnBgmToggleValueChanged");
		pause.fxToggle = Build.Toggle("PauseFX", content, pause, "OnFxToggleValueChanged");
		ui.gamePauseDialog = pause;

		UITutorialDialog tutorial = Dialog<UITutorialDialog>(canvas, "UITutorialDialog", "Tutorial", new[] { "Prev", "Next", "Close" });
		content = Build.Content(tutorial);
		Build.TableLabel("TutorialTitle", content, "TutorialTitle");
		// Three tutorial pages.
		tutorial.pageCount = 3;
		tutorial.currentPageImage = Build.Image("TutorialPage", content);
		tutorial.nextPageImage = Build.Image("TutorialNextPage", content);
		tutorial.pageText = Build.Label("TutorialPageNumber", content);
		tutorial.description = Build.Label("TutorialDescription", content);
		// The prev and next buttons were made by Dialog above, so they are looked up under the
		// content as TutorialPrev and TutorialNext.
		tutorial.prevButton = Control(content, "TutorialPrev");
		tutorial.nextButton = Control(content, "TutorialNext");
		ui.tutorialDialog = tutorial;

		// The in-game character window is built like Title's, followed by the fade and the Regist
		// objects so these are on top.
		ui.characterWindow = CharacterWindow(canvas);
		ui.fadeWindow = Fade(canvas);
		Regist(canvas);
	}
}
