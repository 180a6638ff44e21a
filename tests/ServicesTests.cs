/*
 * Exercises the ad, sign-in and Android bridge services through test doubles whose static fields,
 * such as nextResult, available, loadSucceeds and ready, decide each ad outcome and platform
 * answer. Ad tests build an AdManager in a fresh scene and call Init before any Show, collecting
 * every callback result in a shared list. Achievement and leaderboard tests activate the
 * play-games platform, optionally authenticate, report, then read what the platform recorded. The
 * last test boots the whole game to check the Android bridge.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// Holds the results of every Show callback in call order. xUnit builds a new test instance per
	/// fact, so results never carry over between tests.
	/// </summary>
	private readonly List<AdManager.AdResult> _results = new List<AdManager.AdResult>();

	/// <summary>
	/// Init is called only after the scene load has added the component, because AdManager.I is
	/// read after that load.
	/// </summary>
	private AdManager StartAds()
	{
		LoadScene(() => Add<AdManager>(new GameObject("AdManager")));
		AdManager.I.Init();
		return AdManager.I;
	}

	[Fact]
	public void AdManager_rotates_the_networks_and_delivers_each_result()
	{
		AdManager ads = StartAds();

		// Five shows walk the networks in order (Advertisement, then VUNGLE, then ADMOB) and then
		// around again. That is why the fifth show leaves ADMOB current. Each result comes from
		// the flag set just before that network's turn.
		Advertisement.nextResult = ShowResult.Skipped;
		ads.Show(_results.Add);
		Assert.Equal(AdManager.AdType.VUNGLE, ads.currentAdType);
		Vungle.nextCompletedView = false;
		ads.Show(_results.Add);
		ads.Show(_results.Add);
		Advertisement.nextResult = ShowResult.Failed;
		ads.Show(_results.Add);
		ads.Show(_results.Add);

		Assert.Equal(new[] { AdManager.AdResult.SKIPPED, AdManager.AdResult.FAILED, AdManager.AdResult.FINISHED, AdManager.AdResult.FAILED, AdManager.AdResult.FINISHED }, _results);
		Assert.Equal(AdManager.AdType.ADMOB, ads.currentAdType);
	}

	[Fact]
	public void AdManager_passes_over_a_network_that_is_not_ready_and_calls_nothing_when_none_is()
	{
		// With VUNGLE unavailable and the rewarded video load failing, both shows still deliver a
		// result, and currentAdType reads VUNGLE after each one.
		Vungle.available = false;
		RewardBasedVideoAd.loadSucceeds = false;
		AdManager ads = StartAds();

		ads.Show(_results.Add);
		Assert.Equal(AdManager.AdType.VUNGLE, ads.currentAdType);
		ads.Show(_results.Add);
		Assert.Equal(AdManager.AdType.VUNGLE, ads.currentAdType);
		Assert.Equal(2, _results.Count);

		// Once no network is ready, IsReady is false and Show delivers nothing, so the count stays
		// at 2.
		Advertisement.ready = false;
		Assert.False(ads.IsReady());
		ads.Show(_results.Add);
		Assert.Equal(2, _results.Count);

		// CheckAd makes the manager ready again even though Advertisement.ready is still false,
		// and the next show finishes.
		ads.CheckAd();
		Assert.True(ads.IsReady());
		ads.Show(_results.Add);
		Assert.Equal(AdManager.AdResult.FINISHED, _results.Last());
	}

	[Fact]
	public void AdManager_bonus_time_counts_down_in_unscaled_time_and_stops_at_0()
	{
		AdManager ads = StartAds();
		// With timeScale at 0, scaled time does not advance, so any drop in the remaining time
		// must come from unscaled time.
		Time.timeScale = 0;

		ads.InitRemainTime();
		Engine.Run(1f);
		// The default bonus time gives about 179 after one second, within ±0.1.
		Assert.InRange(ads.adBonusRemainTime, 178.9f, 179.1f);

		// 0.5 s is shorter than the one-second run, so the value is clamped at 0 rather than
		// reaching -0.5.
		ads.adBonusTime = 0.5f;
		ads.InitRemainTime();
		Engine.Run(1f);
		Assert.Equal(0f, ads.adBonusRemainTime);
	}

	[Fact]
	public void Score_achievement_reports_only_the_highest_tier_and_nothing_when_signed_out()
	{
		// This report comes before activation and sign-in, so nothing may be recorded.
		UserInfoManager.ReportAchievement_Score(300);
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.Authenticate(null, false);

		// 49 reaches no tier. 120 passes both the 50 and the 100 tiers, yet only the 100 tier is
		// reported.
		UserInfoManager.ReportAchievement_Score(49);
		Assert.Empty(PlayGamesPlatform.Instance.achievements);
		UserInfoManager.ReportAchievement_Score(120);
		Assert.Equal(new[] { "ACHIEVEMENT_SCORE_100_ID_PLACEHOLDER" }, PlayGamesPlatform.Instance.achievements);
	}

	[Fact]
	public void Card_achievement_reports_only_the_highest_tier_of_opened_cards()
	{
		Resources.root = Path.Combine(folder, "Resources");
		Directory.CreateDirectory(Path.Combine(Resources.root, "Xml"));
		// Twelve packages at price 10. The loop below expects Load to give packageCardOpenedDic
		// one key per package.
		File.WriteAllText(Path.Combine(Resources.root, "Xml", "Package.xml"),
			"<PackageTable>" + string.Concat(Enumerable.Range(1, 12).Select(i => "<Package><ID>" + i + "</ID><Price>10</Price></Package>")) + "</PackageTable>");
		TableManager.packageTable.Init();
		UserInfoManager.Load();
		PlayGamesPlatform.Activate();
		PlayGamesPlatform.Instance.Authenticate(null, false);

		UserInfoManager.ReportAchievement_Zombie();
		Assert.Empty(PlayGamesPlatform.Instance.achievements);
		// Opening all twelve cards passes the 5 tier as well, but only the 10 tier is reported.
		foreach (int id in UserInfoManager.packageCardOpenedDic.Keys.ToList()) UserInfoManager.packageCardOpenedDic[id] = 1;
		UserInfoManager.ReportAchievement_Zombie();
		Assert.Equal(new[] { "ACHIEVEMENT_CARDS_10_ID_PLACEHOLDER" }, PlayGamesPlatform.Instance.achievements);
	}

	[Fact]
	public void Leaderboard_gets_the_best_stage_only_when_signed_in()
	{
		PlayGamesPlatform.Activate();
		UserInfoManager.bestStage = 42;
		// Not signed in yet, so no score is recorded.
		UserInfoManager.ReportLeaderBoard();
		Assert.Empty(PlayGamesPlatform.Instance.scores);

		PlayGamesPlatform.Instance.Authenticate(null, false);
		UserInfoManager.ReportLeaderBoard();
		// scores maps each board to its submitted values: exactly one board holding the single
		// value 42.
		Assert.Equal(42, PlayGamesPlatform.Instance.scores.Values.Single().Single());
	}

	[Fact]
	public void Saved_game_picker_is_shown_and_its_result_ignored()
	{
		PlayGamesPlatform.Activate();
		UserInfoManager.ShowSelectUI();
		// The log line is the only visible effect of opening the picker.
		Assert.Contains("[playgames] saved-game picker: Select saved game", output);
	}

	[Fact]
	public void Android_bridge_answers_default_values_off_Android_and_is_kept_across_scenes()
	{
		// Off Android the bridge answers null for both the activity and a typed call, and writes
		// nothing under the [android] log tag.
		StartGame("wait 4");
		Evdanix.AndroidManager android = Evdanix.AndroidManager.I;
		Assert.Null(android.GetActivity());
		Assert.Null(android.Call<string>("GetDeviceId"));
		Do("click Play", "wait 1");
		// The same instance after loading the game scene shows that the bridge survives scene
		// changes.
		Assert.Same(android, Object.FindObjectOfType<Evdanix.AndroidManager>());
		Assert.DoesNotContain("[android]", output);
	}
}
