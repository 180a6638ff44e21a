/*
 * Drives the game through its splash, title, settings, intro and card windows with scripted steps
 * (click, wait, escape). It then checks the rendered screen text, the log output and
 * UserInfoManager state. Saved seeds stored values before StartGame, and Restart reloads with
 * whatever was saved, so persistence is tested across loads. Waits are chosen to land before or
 * after fades and effects, so several asserts deliberately catch a state midway through a
 * transition.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Evdanix;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
	/// <summary>
	/// The splash test shows this is long enough: still on the splash at 2.5 s, on the title by 3.5
	/// s.
	/// </summary>
	private const string ToTitle = "wait 4";

	[Fact]
	public void Splash_fades_sets_everything_up_shows_the_banner_and_loads_the_title()
	{
		StartGame();
		Assert.Contains("== Splash", screen);
		// The fade overlay starts at full alpha and is gone by 2.5 s while the splash is still
		// shown.
		Assert.Contains("[fade] alpha 1.00", screen);

		Do("wait 2.5");
		Assert.Contains("== Splash", screen);
		Assert.DoesNotContain("[fade]", screen);

		Do("wait 1");
		Assert.Contains("== Title", screen);
		// Reaching the title shows the splash did the setup: five shipped packages loaded, ads
		// initialised and ready, play-games set as the active social platform, and the banner
		// shown.
		Assert.Equal(5, TableManager.packageTable.list.list.Count);
		Assert.True(Advertisement.isInitialized);
		Assert.True(AdManager.I.IsReady());
		Assert.Same(PlayGamesPlatform.Instance, Social.Active);
		Assert.Contains("[admob] banner shown", output);
	}

	[Fact]
	public void Title_shows_saved_best_and_gold_version_music_icons_and_tries_a_silent_sign_in()
	{
		Saved(("bestStage", 12), ("gold", 150));
		StartGame(ToTitle);

		string title = screen;
		// The Setting icon goes away only after the intro reward is taken (see the intro test).
		// The Zombie icon follows gold against a locked card's price (see the affordability test).
		Assert.Contains("[UITitleWindow] BEST:12 | 150 G | Version 0.00.00 | (SettingExclamationIcon) | (ZombieExclamationIcon)", title);
		Assert.Contains("music: BGM_Title", title);
		// A silent sign-in runs on load and fails here.
		Assert.Contains("[playgames] silent sign-in: failed", output);
		Assert.False(GameObjectRegistManager.I.GetGameObject("UILoadingIcon").activeSelf);
	}

	[Fact]
	public void Play_fades_out_into_the_game()
	{
		// Play starts a fade: the title is still shown at 0.3 s and the game scene is loaded by
		// 0.6 s.
		StartGame(ToTitle, "click Play", "wait 0.3");
		Assert.Contains("== Title", screen);
		Do("wait 0.3");
		Assert.Contains("== InGame", screen);
	}

	[Fact]
	public void Character_cards_show_in_a_grid_select_an_opened_one_and_close()
	{
		Saved(("packageCardOpened_2", 1));
		StartGame(ToTitle, "click Zombie", "wait 1");

		UIPackageCard[] cards = TitleManager.I.characterWindow.GetComponentsInChildren<UIPackageCard>();
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, cards.Select(c => c.packageId));
		// Three columns 150 apart around 0, so cards 4 and 5 start a second row. Card 1 shows
		// opened with no saved flag.
		Assert.Equal(new[] { -150f, 0f, 150f, -150f, 0f }, cards.Select(c => c.transform.localPosition.x));
		Assert.Equal(new[] { true, true, false, false, false }, cards.Select(c => c.isOpened));

		Do("click Card#2");
		Assert.True(cards[1].isSelected);
		Assert.False(cards[0].isSelected);
		// Selecting card 2 swaps the window background and saves the choice, so packageId is 2
		// after the restart.
		Assert.Equal("field_court_1", TitleManager.I.characterWindow.bgImage.sprite.name);
		Restart(ToTitle);
		Assert.Equal(2, (int)UserInfoManager.packageId);

		Do("click Zombie", "wait 1", "click CharacterClose", "wait 0.2");
		// Closing takes between 0.2 and 0.4 s: the window is still active at 0.2 and hidden by
		// 0.4.
		Assert.True(TitleManager.I.characterWindow.gameObject.activeSelf);
		Do("wait 0.2");
		Assert.False(TitleManager.I.characterWindow.gameObject.activeSelf);
		Assert.DoesNotContain("[error]", output);
	}

	[Fact]
	public void Card_grid_scrolls_to_the_chosen_package_and_shows_only_the_rows_in_view()
	{
		StartGame(ToTitle, "click Zombie", "wait 1");
		UICharacterWindow window = TitleManager.I.characterWindow;
		// By default the grid rests at the top (1), and only the first three cards are enabled.
		Assert.Equal(1f, window.scrollRect.verticalNormalizedPosition);
		Assert.Equal(new[] { true, true, true, false, false }, window.packageCardDic.Values.Select(c => c.isEnable));

		Saved(("packageId", 4), ("packageCardOpened_4", 1));
		Restart(ToTitle, "click Zombie", "wait 1");
		window = TitleManager.I.characterWindow;
		// With package 4 chosen the grid scrolls near the bottom, and only the row holding cards 4
		// and 5 is enabled.
		Assert.InRange(window.scrollRect.verticalNormalizedPosition, 0f, 0.1f);
		Assert.Equal(new[] { false, false, false, true, true }, window.packageCardDic.Values.Select(c => c.isEnable));
	}

	[Fact]
	public void Buying_a_card_spends_gold_only_when_the_open_effect_ends_and_too_little_gold_says_so()
	{
		Saved(("gold", 600), ("packageCardOpened_2", 1), ("packageCardOpened_3", 1));
		StartGame(ToTitle, "click Zombie", "wait 1", "click Card#5");
		// Card 5 costs more than 600, so only the message appears and no gold moves.
		Assert.Contains("Not enough gold.", screen);
		Assert.Equal(600, (int)UserInfoManager.gold);

		// Touches stay blocked during the open effect, and gold is taken only when it ends,
		// between 1.1 and 1.4 s after the click: 600 - 500 leaves 100.
		Do("click Card#4", "wait 0.5");
		Assert.Contains("[UITouchBlock]", screen);
		Assert.Equal(600, (int)UserInfoManager.gold);
		Do("wait 0.6");
		Assert.Contains("card 4: shown opened", screen);
		Assert.Equal(600, (int)UserInfoManager.gold);
		Do("wait 0.3");
		Assert.Equal(100, (int)UserInfoManager.gold);
		Assert.DoesNotContain("[UITouchBlock]", screen);

		// Four cards open: signed in, buying the fifth reaches the lowest card achievement.
		Saved(("gold", 1000));
		// Signing in from settings first lets the achievement report go through. The fifth card
		// takes all 1000 gold, and card 4 stays opened from the earlier purchase.
		Restart(ToTitle, "click Setting", "click Google", "click SettingClose", "click Zombie", "wait 1", "click Card#5", "wait 1.5");
		Assert.Equal(1, UserInfoManager.packageCardOpenedDic[4]);
		Assert.Equal(0, (int)UserInfoManager.gold);
		Assert.Contains("[playgames] achievement ACHIEVEMENT_CARDS_5_ID_PLACEHOLDER 100%", output);
	}

	[Fact]
	public void Settings_toggles_are_saved_and_applied_and_the_buttons_work()
	{
		StartGame(ToTitle, "click Setting");
		string dialog = screen;
		// All three switches start on, and the bonus icon marks the intro reward not yet taken.
		Assert.Contains("Sound=on | BGM=on | FX=on | (BonusIcon)", dialog);
		Assert.Contains("DOTween - Copyright", dialog);

		Do("click BGM", "click FX", "click Sound");
		Assert.Contains("music: none", screen);
		Assert.False(GameSoundManager.enableSound);
		Do("click BGM");
		Assert.Contains("music: BGM_Title", screen);
		Restart(ToTitle);
		// After the restart the saved flags match the last clicks: BGM back on, Sound and FX off.
		Assert.Equal((1, 0, 0), (UserInfoManager.bgmFlag, UserInfoManager.soundFlag, UserInfoManager.fxFlag));

		Do("click Setting", "click Facebook", "click Google");
		Assert.Contains("[url] https://www.facebook.com/examplestudio/", output);
		Assert.Contains("[playgames] interactive sign-in: signed in", output);
		// The Google button image shows 0 after signing in and switches to 1 on the next click.
		Assert.Equal(0, TitleManager.I.settingDialog.googleButton.GetComponent<MultipleImage>().currentId);
		Do("click Google");
		Assert.Equal(1, TitleManager.I.settingDialog.googleButton.GetComponent<MultipleImage>().currentId);
		Do("click Intro");
		Assert.Contains("[UIIntroWindow]", screen);
	}

	[Fact]
	public void Intro_pages_slide_and_the_first_close_gives_100_gold_once()
	{
		StartGame(ToTitle, "click Setting", "click Intro", "wait 0.5");
		UIIntroWindow intro = TitleManager.I.introWindow;
		// Skip stays hidden until the intro has been closed once, and escape does not close it
		// either.
		Assert.Equal(3, intro.pageList.Count);
		Assert.False(intro.skipButton.gameObject.activeSelf);
		Do("escape");
		Assert.True(intro.gameObject.activeSelf);

		Do("click IntroNext", "wait 0.6", "click IntroNext", "wait 0.6");
		// Two steps of 550 put the third page in view, and the next button switches to image 0.
		Assert.Equal(-1100f, intro.pageRoot.localPosition.x);
		Assert.Equal(0, intro.nextButton.GetComponent<MultipleImage>().currentId);
		// Clicking next on the last page closes the intro and pays 100 gold. Reopening and
		// skipping pays nothing more.
		Do("click IntroNext");
		Assert.Equal(100, (int)UserInfoManager.gold);
		Assert.Contains("You got 100 gold!", screen);
		Assert.DoesNotContain("(BonusIcon)", screen);
		Assert.DoesNotContain("(SettingExclamationIcon)", screen);

		Do("wait 1.5", "click Intro", "wait 0.5");
		Assert.True(intro.skipButton.gameObject.activeSelf);
		Do("click IntroSkip", "wait 1");
		Assert.False(intro.gameObject.activeSelf);
		Assert.Equal(100, (int)UserInfoManager.gold);
	}

	[Fact]
	public void Zombie_icon_follows_whether_a_locked_card_is_affordable()
	{
		// With showIntroFlag set there is no Setting icon. At 99 gold no locked card is
		// affordable, and at 100 the Zombie icon appears within 0.1 s.
		Saved(("gold", 99), ("showIntroFlag", 1));
		StartGame(ToTitle);
		Assert.DoesNotContain("Icon)", screen);

		UserInfoManager.gold = 100;
		Do("wait 0.1");
		Assert.Contains("(ZombieExclamationIcon)", screen);
	}

	[Fact]
	public void Escape_on_the_title_opens_the_exit_dialog_which_closes_or_quits()
	{
		StartGame(ToTitle, "escape");
		Assert.Contains("[UIGameExitDialog] Do you want to quit the game?", screen);
		Do("click ExitClose");
		Assert.DoesNotContain("UIGameExitDialog", screen);

		Do("escape", "click Exit");
		// Exit only raises a quit request, which Engine.quitRequested records.
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void Rank_signs_in_first_then_shows_the_leaderboard_with_the_best_and_achievements()
	{
		// The first Rank click only signs in; the leaderboard opens on a later click once signed
		// in.
		StartGame(ToTitle, "click Rank");
		Assert.Contains("[playgames] interactive sign-in: signed in", output);
		Assert.DoesNotContain("[playgames] leaderboard", output);

		UserInfoManager.bestStage = 7;
		UserInfoManager.ReportLeaderBoard();
		UserInfoManager.ReportAchievement_Score(50);
		Do("click Rank", "click Achievement");
		Assert.Contains("[playgames] leaderboard LEADERBOARD_ID_PLACEHOLDER: 7", output);
		Assert.Contains("[playgames] achievements: ACHIEVEMENT_SCORE_50_ID_PLACEHOLDER", output);
	}

	[Fact]
	public void Saved_data_comes_back_after_a_restart()
	{
		Saved(("gold", 120));
		StartGame(ToTitle, "click Setting", "click BGM", "click Intro", "wait 0.5", "click IntroSkip");
		UserInfoManager.showTutorialFlag = 1;
		// showTutorialFlag is set directly, so SaveSystem must run for it to survive the restart.
		UserInfoManager.SaveSystem();

		Restart(ToTitle);
		Assert.Equal(120, (int)UserInfoManager.gold);
		Assert.Equal(1, UserInfoManager.showTutorialFlag);
		Assert.Equal(0, UserInfoManager.bgmFlag);
		Assert.Contains("music: none", screen);
		Do("click Setting");
		Assert.Contains("BGM=off", screen);
	}

	[Theory]
	[InlineData("ko-KR", "게임을 종료하시겠습니까?")]
	[InlineData("ja-JP", "ゲームを終了しますか？")]
	[InlineData("de-DE", "Do you want to quit the game?")]
	public void Strings_come_from_the_system_language(string culture, string exitMessage)
	{
		// de-DE has no strings of its own, so the English text is expected.
		CultureInfo before = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		try { StartGame(ToTitle, "escape"); }
		finally { CultureInfo.CurrentUICulture = before; }
		Assert.Contains(exitMessage, screen);
	}
}
