/*
 * Drives the in-game scene end to end through the host's text commands and single engine steps,
 * then checks game state, the screen text and the printed output. Most tests reach the first stage
 * with ToGame, wait for READY with Until or UntilReady, and steer shots by moving the board's
 * blocks aside with ClearLane before a Launch drag. Starting stage, gold and flags come from
 * values saved to PlayerPrefs before StartGame. A test that must reach game over uses NextMoveTo,
 * which places blocks so that one move brings them to a chosen height.
 */
using System;
using System.Linq;
using Evdanix;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class InGameTests : GameTest
{
	private static InGameManager game { get { return InGameManager.I; } }
	/// <summary>
	/// The world point the leader launches from; zombieCreateLocalPos follows the leader's last
	/// stop, as the stop-point test shows.
	/// </summary>
	private static Vector2 launchPoint { get { return game.objectRoot.position + game.zombieCreateLocalPos; } }

	/// <summary>
	/// From the start to the first stage, ready for a touch.
	/// </summary>
	private void ToGame(params (string, int)[] saved)
	{
		// A saved showTutorialFlag of 1 keeps the tutorial closed. It is written before the
		// caller's values, so a caller can override it.
		Saved(("showTutorialFlag", 1));
		Saved(saved);
		StartGame("wait 4", "click Play", "wait 1.2");
		// While a stage-jump offer is open the caller must answer it first, so waiting for READY
		// is left to the test.
		if (!InGameUIManager.I.stageJumpDialog.isEnable) UntilReady();
	}

	private static void Until(Func<bool> condition, float seconds = 20)
	{
		// At most seconds * 60 steps are taken (1200 for the default 20), stopping early once the
		// condition holds; the final assert fails the test if it never did.
		for (int i = 0; i < seconds * 60 && !condition(); ++i) Engine.Step();
		Assert.True(condition());
	}

	/// <summary>
	/// READY with the new row in place, waiting for a touch.
	/// </summary>
	private static bool ReadyForTouch()
	{
		// _step is private, so it is read by reflection; game is checked for null first because no
		// in-game scene may be loaded yet while Until polls.
		var step = typeof(InGameManager).GetField("_step", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		return game != null && game.state == InGameManager.State.READY && (int)step.GetValue(game) == 3;
	}

	private static void UntilReady() { Until(ReadyForTouch); }

	/// <summary>
	/// A drag in the touch band along the given direction.
	/// </summary>
	private static void Launch(Vector2 direction)
	{
		// The drag always starts at screen point (240, 300) and ends 200 units along the
		// normalized direction, so Vector2.up ends at (240, 500) whatever the input's length.
		Vector2 end = new Vector2(240, 300) + direction.normalized * 200;
		// InvariantCulture keeps a decimal point in the numbers on locales that would write a
		// comma.
		Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag 240 300 {0} {1}", end.x, end.y));
	}

	/// <summary>
	/// The vector from the launch point to the target needs no scaling, since Launch normalizes it.
	/// </summary>
	private static void LaunchAt(Component target) { Launch((Vector2)target.transform.position - launchPoint); }

	/// <summary>
	/// Moves the board's blocks out of the way of a straight launch, to the given height.
	/// </summary>
	private static void ClearLane(float y)
	{
		// All blocks go to x 40 and all SWATs to x 440 at height y, the two sides, so a
		// straight-up shot from the middle meets nothing.
		foreach (BlockBase block in BlockBase.blockList) block.transform.localPosition = new Vector3(40, y, 0);
		foreach (SwatBase swat in SwatBase.swatList) swat.transform.localPosition = new Vector3(440, y, 0);
	}

	[Fact]
	public void Game_start_makes_the_leader_shows_the_tutorial_plays_music_and_reports_the_play()
	{
		StartGame("wait 4", "click Play", "wait 1.2");
		// Before the first launch only the leader exists.
		Assert.Single(ZombieBase.zombieList);
		Assert.True(ZombieBase.zombieList[0].isLeader);
		Assert.Equal(new Vector3(240, 20, 0), ZombieBase.zombieList[0].transform.position);
		Assert.True(InGameUIManager.I.tutorialDialog.isEnable);
		Assert.Contains("music: BGM_InGame", screen);
		// The NewLine makes PlayCount=1 match the whole value, not the start of 10 or 12.
		Assert.Contains("[analytics] GamePlay PlayCount=1" + Environment.NewLine, output);
	}

	/// <summary>
	/// Expected offers: no offer below 100, then best minus 50 in these cases, so 100 offers 50 and
	/// 250 offers 200.
	/// </summary>
	[Theory]
	[InlineData(99, 0)]
	[InlineData(100, 50)]
	[InlineData(150, 100)]
	[InlineData(200, 150)]
	[InlineData(250, 200)]
	public void Stage_jump_is_offered_by_best_stage(int best, int offer)
	{
		Saved(("showTutorialFlag", 1), ("bestStage", best));
		StartGame("wait 4", "click Play", "wait 1.2");
		Assert.Equal(offer > 0, InGameUIManager.I.stageJumpDialog.isEnable);
		if (offer > 0) Assert.Contains("Jump to stage " + offer + "?", screen);
	}

	[Fact]
	public void Stage_jump_needs_50_gold_or_a_watched_ad()
	{
		// 49 gold is one short of the 50 a jump costs, so JumpBuy is refused and the dialog stays
		// open.
		ToGame(("bestStage", 120), ("gold", 49));
		Do("click JumpBuy");
		Assert.Contains("Not enough gold.", screen);
		Assert.True(InGameUIManager.I.stageJumpDialog.isEnable);

		// After ResetForTest the ad ends Finished, so the reward path runs.
		Do("click JumpAd");
		Assert.Contains("[unityads] show rewardedVideo: Finished", output);
		UntilReady();
		Assert.Equal(50, (int)game.stage);
		Assert.Equal(50, game.remainCreateZombieCount);
		// The jump goes to stage 50 with 50 zombies to create, and the 49 gold is untouched
		// because the ad paid instead.
		Assert.Equal(49, (int)UserInfoManager.gold);
		Assert.Contains("[analytics] JumpStage JumpCount=1" + Environment.NewLine, output);
	}

	[Fact]
	public void Tutorial_pages_turn_and_closing_marks_it_seen()
	{
		StartGame("wait 4", "click Play", "wait 1.2");
		// On page 1 TutorialPrev is off and on page 3 TutorialNext is, so the pages do not wrap
		// around.
		Assert.Contains("1/3 | Drag on the field to aim the leader zombie. | [TutorialPrev off]", screen);
		Do("wait 0.5", "click TutorialNext", "click TutorialNext", "wait 0.5");
		Assert.Contains("3/3 | Hit SWAT units to turn them into zombies. / A block at the bottom ends the game! | [TutorialNext off]", screen);
		Do("click TutorialPrev", "wait 0.5");
		Assert.Contains("2/3 | Release to launch the horde.", screen);
		Do("click TutorialClose", "wait 0.5");
		// Closing the tutorial enters READY and keeps showTutorialFlag at 1.
		Assert.Equal(InGameManager.State.READY, game.state);
		Assert.Equal(1, UserInfoManager.showTutorialFlag);

		// Opened again from the pause dialog, the tutorial starts over at page 1.
		Do("click Pause", "click PauseTutorial");
		Assert.Contains("[UITutorialDialog] How to play | 1/3", screen);
	}

	[Fact]
	public void A_new_row_has_one_swat_and_blocks_in_distinct_lanes_moved_down_one_step()
	{
		ToGame();
		Assert.Single(SwatBase.swatList);
		Assert.InRange(BlockBase.blockList.Count, 1, 5);
		// Block lanes and SWAT lanes together must hold no duplicate.
		var lanes = BlockBase.blockList.Select(b => b.lineIndex).Concat(SwatBase.swatList.Select(s => s.lineIndex)).ToList();
		Assert.Equal(lanes.Count, lanes.Distinct().Count());
		// Each block's x is 40 + lineIndex * 80, so lane 2 sits at 200, and y is 450 after the
		// row's first move down.
		Assert.All(BlockBase.blockList, b => Assert.Equal((40 + b.lineIndex * 80, 450f, 1, 200), (b.transform.localPosition.x, b.transform.localPosition.y, b.hp, b.id)));
		Assert.Equal(450f, SwatBase.swatList[0].transform.localPosition.y);
	}

	[Fact]
	public void Rows_take_the_stage_weights_hp_equal_to_the_stage_and_a_gold_block_after_the_cursor()
	{
		// A best of 250 offers a jump to 200, and 50 gold pays for it, leaving 0.
		ToGame(("bestStage", 250), ("gold", 50));
		Do("click JumpBuy");
		Assert.Equal(0, (int)UserInfoManager.gold);
		UntilReady();
		Assert.Equal(200, (int)game.stage);
		Assert.Equal(200, game.remainCreateZombieCount);
		Assert.All(BlockBase.blockList, b => Assert.Equal(200, b.hp));
		Assert.InRange(BlockBase.blockList.Count, 1, 5);

		game.inGameSetting.goldBlockCreateCursor = 0;
		ClearLane(450);
		Launch(Vector2.up);
		Until(ReadyForTouch, 60);
		// ClearLane put the old blocks at 450 and one 60-unit move takes them to 390, so only the
		// row created after the shot lies above 400, and with the cursor at 0 all of it is id 500.
		Assert.All(BlockBase.blockList.Where(b => b.transform.localPosition.y > 400), b => Assert.Equal(500, b.id));
	}

	[Fact]
	public void Aiming_shows_the_guide_line_clamped_and_release_launches_the_horde()
	{
		ToGame();
		// Three zombies to create, so releasing the first leaves 2 (asserted below).
		game.SetCreateZombieCount(3);
		game.SetRemainZombieCount(3);
		Engine.Touch(0, TouchPhase.Began, new Vector2(240, 300));
		Engine.Step();
		// The drag (200, 10) lies about 87 degrees from up, so the 80 expected below is the clamp,
		// kept on the right side.
		Engine.Touch(0, TouchPhase.Moved, new Vector2(440, 310));
		Engine.Step();
		Assert.True(game.guideLine.enable);
		Assert.Contains("guide line to", screen);
		Assert.Equal(80f, Vector2.Angle(Vector2.up, game.guideLine.direction), 3);
		Assert.True(game.guideLine.direction.x > 0);
		Assert.True(game.mouseLine.gameObject.activeSelf);

		Engine.Touch(0, TouchPhase.Ended, new Vector2(440, 310));
		Engine.Step();
		Assert.False(game.guideLine.enable);
		Assert.Equal(InGameManager.State.GAME, game.state);
		Assert.Equal(2, game.remainCreateZombieCount);
		// The record for a later restart holds one entry per block and SWAT on the board at
		// launch.
		Assert.Equal(BlockBase.blockList.Count + SwatBase.swatList.Count, game.prevStageInfo.objectInfoList.Count);
		Assert.True(InGameUIManager.I.gameWindow.doubleButton.gameObject.activeSelf);
		Do("wait 0.1");
		// 0.1 s later two zombies are moving, and by 0.2 s all three have been created.
		Assert.Equal(2, ZombieBase.zombieList.Count(z => z.state == ZombieBase.State.MOVE));
		Do("wait 0.1");
		Assert.Equal(0, game.remainCreateZombieCount);
	}

	[Fact]
	public void A_hit_block_loses_hp_and_shakes_and_at_0_explodes()
	{
		ToGame(("bestStage", 100), ("gold", 50));
		// JumpClose declines the offer; the test then waits for READY itself, as ToGame leaves
		// that to the caller.
		Do("click JumpClose");
		UntilReady();
		BlockBase block = BlockBase.blockList[0];
		// With hp 2 the first hit only damages the block and the second removes it.
		block.SetHp(2);
		LaunchAt(block);
		Until(() => block.hp == 1, 2);
		Assert.True(DG.Tweening.DOTween.IsTweening(block.pivot));
		Assert.True(block.damageEffect.gameObject.activeSelf);
		UntilReady();
		LaunchAt(block);
		Until(() => !block.gameObject.activeSelf, 2);
		Assert.Contains(game.effectRoot.GetComponentsInChildren<Transform>(), t => t.name == "BlockExplosion(Clone)");
	}

	[Fact]
	public void A_removed_block_splashes_only_waiting_blocks_within_100()
	{
		ToGame();
		BlockBase[] blocks = new BlockBase[4];
		// Blocks 1 and 2 lie within 100 of block 0 at x 40 (80 and 60 away); block 3 lies 160
		// away, outside.
		float[] xs = { 40, 120, 100, 200 };
		for (int i = 0; i < 4; ++i)
		{
			GameObject go = GameObjectManager.I.CreateGameObject("Object", "Block");
			go.transform.SetParent(game.objectRoot);
			go.transform.localPosition = new Vector3(xs[i], 300, 0);
			blocks[i] = go.GetComponent<BlockBase>();
			blocks[i].Init(100, 2, i);
		}
		Do("wait 0.5");
		blocks[0].SetHp(1);
		blocks[1].SetHp(1);
		// At hp 1 this damage removes block 0, and its splash reaches the blocks around it.
		blocks[0].Damage(ZombieBase.zombieList[0].gameObject);
		Do("wait 0.3");
		// The splash removes the 1-hp neighbour and still reaches the block after it in the list.
		Assert.False(blocks[1].gameObject.activeSelf);
		// Block 2, 60 away, drops from 2 to 1; block 3, 160 away, keeps 2.
		Assert.Equal(new[] { 1, 2 }, new[] { blocks[2].hp, blocks[3].hp });
	}

	[Fact]
	public void A_gold_block_gives_1_gold_and_a_hit_swat_turns_zombie_and_adds_to_the_count()
	{
		ToGame();
		game.inGameSetting.goldBlockCreateCursor = 0;
		ClearLane(450);
		Launch(Vector2.up);
		UntilReady();
		ClearLane(450);
		// The last block in blockList belongs to the newest row, the one holding the gold block.
		BlockBase gold = BlockBase.blockList.Last();
		Assert.Equal(500, gold.id);
		gold.SetHp(1);
		LaunchAt(gold);
		Until(() => !gold.gameObject.activeSelf, 2);
		Assert.Equal(1, (int)UserInfoManager.gold);
		Assert.Equal(1, game.getGold);

		UntilReady();
		ClearLane(450);
		SwatBase swat = SwatBase.swatList.Last();
		// The other SWATs go to x 40 at height 300, so the shot can only reach the chosen one.
		foreach (SwatBase other in SwatBase.swatList) if (other != swat) other.transform.localPosition = new Vector3(40, 300, 0);
		LaunchAt(swat);
		Until(() => swat.state == SwatBase.State.ZOMBIE, 2);
		Until(() => !swat.gameObject.activeSelf, 5);
		// The hit SWAT first turns ZOMBIE, then leaves the board, and the create count goes from 1
		// to 2.
		Assert.Equal(2, game.createZombieCount);
		UntilReady();
		// The extra zombie shows up in the next stage's count to create.
		Assert.Equal(2, game.remainCreateZombieCount);
	}

	[Fact]
	public void The_leaders_stop_point_is_the_next_launch_point_and_the_next_stage_follows()
	{
		ToGame();
		ClearLane(450);
		// The slight right tilt makes the leader stop away from x 240, so the next launch point
		// differs from the first.
		Launch(new Vector2(0.1f, 1));
		Until(() => game.state == InGameManager.State.GAME_END, 6);
		Vector3 stop = ZombieBase.zombieList[0].transform.localPosition;
		Assert.NotEqual(240f, stop.x);
		Until(() => game.state == InGameManager.State.READY, 2);
		Assert.Equal(2, (int)game.stage);
		// x follows the stop while y stays at 20.
		Assert.Equal(new Vector3(stop.x, 20, 0), game.zombieCreateLocalPos);
	}

	[Fact]
	public void The_stage_ends_by_the_timeout_when_a_zombie_never_comes_back()
	{
		ToGame();
		game.SetCreateZombieCount(2);
		game.SetRemainZombieCount(2);
		ClearLane(450);
		Launch(Vector2.up);
		Do("wait 0.2");
		ZombieBase wanderer = ZombieBase.zombieList[1];
		wanderer.transform.localPosition = new Vector3(240, 300, 0);
		// The second zombie is sent sideways at 700 per second from mid-field, so it does not come
		// back.
		wanderer.rigidbody2D.velocity = new Vector2(700, 0);
		Do("wait 3.5");
		Assert.Equal(InGameManager.State.GAME, game.state);
		Do("wait 0.6");
		// The stage still runs 3.7 s after the launch and is over by 4.3 s, with the wanderer
		// removed.
		Assert.NotEqual(InGameManager.State.GAME, game.state);
		Assert.Equal(ZombieBase.State.REMOVE, wanderer.state);
	}

	[Fact]
	public void Next_stage_reports_score_achievements_when_signed_in()
	{
		ToGame(("bestStage", 100), ("gold", 50));
		// Signing in first lets the stage change report its achievement.
		PlayGamesPlatform.Instance.Authenticate(null, false);
		Do("click JumpBuy");
		UntilReady();
		ClearLane(450);
		Launch(Vector2.up);
		Until(() => game.state == InGameManager.State.READY, 15);
		Assert.Equal(51, (int)game.stage);
		// Leaving stage 50 for 51 reports the achievement list with just this one id.
		Assert.Equal(new[] { "ACHIEVEMENT_SCORE_50_ID_PLACEHOLDER" }, PlayGamesPlatform.Instance.achievements);
	}

	[Fact]
	public void Double_speed_while_the_button_is_held()
	{
		ToGame();
		// Twenty zombies keep the stage running while the button is pressed and released.
		game.SetRemainZombieCount(20);
		ClearLane(450);
		Launch(Vector2.up);
		Do("press Double");
		Assert.Equal(2f, Time.timeScale);
		Do("release Double");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Pause_stops_time_saves_toggles_and_closes_or_exits()
	{
		ToGame();
		Do("escape", "wait 0.1");
		Assert.Contains("[UIGamePauseDialog] Pause | PauseSound=on | PauseBGM=on | PauseFX=on", screen);
		// Escape opens the pause dialog with time stopped.
		Assert.Equal(0f, Time.timeScale);
		Do("click PauseBGM", "click PauseFX");
		Assert.Contains("music: none", screen);
		// BGM off stops the music, FX off stops the footprints' emission, and bgmFlag 0 is saved
		// at once.
		Assert.False(ZombieBase.zombieList[0].footprintParticle.emission.enabled);
		Assert.Equal(0, PlayerPrefs.GetInt("bgmFlag", 1));
		Do("click PauseClose");
		Assert.Equal(1f, Time.timeScale);

		Do("click Pause", "click PauseExit", "wait 1");
		Assert.Contains("== Title", screen);
		// Exiting from pause loads the title and sets timeScale back to 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void Restart_of_the_previous_stage_rebuilds_the_snapshot_once_per_game()
	{
		// 40 gold is 10 short of the restart price, so the first RestartBuy is refused.
		ToGame(("gold", 40));
		// The first stage's blocks are recorded by id, hp, lane and world position, to compare
		// after the restart.
		var before = BlockBase.blockList.Select(b => (b.id, b.hp, b.lineIndex, b.transform.position)).ToList();
		Launch(Vector2.up);
		Until(ReadyForTouch, 15);
		Do("click Restart", "click RestartBuy");
		Assert.Contains("Not enough gold.", screen);
		UserInfoManager.gold = 50;
		Do("click RestartBuy");
		Until(ReadyForTouch, 5);
		Assert.Equal(1, (int)game.stage);
		Assert.Equal(0, (int)UserInfoManager.gold);
		// The restored board matches the record exactly and has its one SWAT again.
		Assert.Equal(before, BlockBase.blockList.Select(b => (b.id, b.hp, b.lineIndex, b.transform.position)));
		Assert.Single(SwatBase.swatList);
		Do("click Restart");
		// A second restart in the same game is refused and logged.
		Assert.Contains("Restart does not take the click", output);
	}

	/// <summary>
	/// Puts the blocks where the next move brings them to the given height, and launches.
	/// </summary>
	private void NextMoveTo(float y)
	{
		// Blocks start 60 above y, the distance one move down is expected to cover.
		ClearLane(y + 60);
		Launch(Vector2.up);
		// The wait stops at either GAME_OVER or the next READY, so the caller can check which
		// came.
		Until(() => game.state == InGameManager.State.GAME_OVER || ReadyForTouch(), 12);
	}

	[Fact]
	public void Game_over_comes_with_a_block_at_30_and_not_above()
	{
		ToGame();
		NextMoveTo(31);
		// At 31 the game goes on; at 30 it ends.
		Assert.NotEqual(InGameManager.State.GAME_OVER, game.state);
		NextMoveTo(30);
		Assert.Equal(InGameManager.State.GAME_OVER, game.state);
	}

	[Fact]
	public void Game_over_saves_a_beaten_best_reports_it_and_shows_the_window()
	{
		ToGame();
		PlayGamesPlatform.Instance.Authenticate(null, false);
		NextMoveTo(30);
		// Game over shakes the main camera and stops the music.
		Assert.True(DG.Tweening.DOTween.IsTweening(Camera.main.transform));
		Assert.Contains("music: none", screen);
		Do("wait 1.2");
		// 1.2 s later the restart offer opens first; closing it shows the game-over window.
		Assert.True(InGameUIManager.I.stageRestartDialog.isEnable);
		Do("click RestartClose", "wait 0.5");
		Assert.Contains("[UIGameOverWindow]", screen);
		// Stage 2 beats the saved best of 0, so NEW BEST, its effect and FX_BestScore appear and 2
		// is saved.
		Assert.Contains("NEW BEST! | 2 | (BestEffect)", screen);
		Assert.Contains("FX_BestScore", GameSoundManager.I.soundAudio.playedOneShots);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(2, PlayerPrefs.GetInt("bestStage", 0));
		Assert.Contains("[analytics] GameOver Stage=2 Gold=0", output);

		Do("click GameOverExit", "wait 1", "click Rank");
		// After exiting, Rank on the title posts best stage 2 to the leaderboard.
		Assert.Contains("[playgames] leaderboard LEADERBOARD_ID_PLACEHOLDER: 2", output);
	}

	[Fact]
	public void A_best_that_is_not_beaten_stays_and_the_window_says_game_over()
	{
		ToGame(("bestStage", 5));
		NextMoveTo(30);
		Do("wait 1.2", "click RestartClose", "wait 0.5");
		Assert.Contains("GAME OVER | 2", screen);
		Assert.DoesNotContain("(BestEffect)", screen);
		Assert.DoesNotContain("FX_BestScore", GameSoundManager.I.soundAudio.playedOneShots);
		// Stage 2 does not beat the saved 5, so bestStage stays 5 on disk and in memory.
		Assert.Equal(5, PlayerPrefs.GetInt("bestStage", 0));
		Assert.Equal(5, (int)UserInfoManager.bestStage);
	}

	[Fact]
	public void Game_over_window_ad_gives_50_gold_and_counts_down_then_play_zombie_and_exit()
	{
		ToGame();
		NextMoveTo(30);
		Do("wait 1.2", "click RestartClose", "wait 0.5", "click Ad", "wait 0.1");
		// The window's Ad button pays 50 gold; 2 s later the button shows the no-ad mark.
		Assert.Equal(50, (int)UserInfoManager.gold);
		Assert.Contains("You got 50 gold!", screen);
		Do("wait 2");
		Assert.Contains("(NoAdMark)", screen);

		Do("click GameOverPlay");
		UntilReady();
		// Play starts over at stage 1 with time running again.
		Assert.Equal(1, (int)game.stage);
		Assert.Equal(1f, Time.timeScale);
		NextMoveTo(30);
		Do("wait 1.2", "click RestartClose", "wait 0.5");
		// After the ad was used the window shows a time after the stage, here one starting with 2:
		// and two digits.
		Assert.Matches(@"GAME OVER \| 2 \| 2:\d\d", screen);
		Do("click GameOverZombie", "wait 1");
		Assert.Contains("[UICharacterWindow]", screen);
		Do("click CharacterPlay");
		UntilReady();
		Assert.Equal(1, (int)game.stage);
		NextMoveTo(30);
		Do("wait 1.2", "click RestartClose", "wait 0.5", "escape", "wait 1");
		// Escape on the game-over window goes back to the title.
		Assert.Contains("== Title", screen);
	}

	[Fact]
	public void The_package_background_and_its_basketball_kicked_every_few_seconds()
	{
		// Package 2 with its card saved as opened selects the court background.
		ToGame(("packageId", 2), ("packageCardOpened_2", 1));
		Assert.Equal(new[] { "field_court_1", "field_court_2", "field_court_3" }, new[] { game.inGameBg.field1, game.inGameBg.field2, game.inGameBg.field3 }.Select(f => f.sprite.name));
		BGBasketballObject ball = game.bgRoot.GetComponentInChildren<BGBasketballObject>();
		Until(() => ball.rigidbody2D.velocity.x < 0, 4);
		// Once kicked the ball is at (400, 600) moving left, and 0.5 s later it has passed x 400.
		Assert.Equal(new Vector3(400, 600, 0), ball.transform.localPosition);
		Do("wait 0.5");
		Assert.True(ball.transform.localPosition.x < 400);
	}

	[Fact]
	public void Footprints_follow_the_fx_setting_overlaps_and_blood()
	{
		ToGame();
		ZombieBase leader = ZombieBase.zombieList[0];
		// With FX on, the leader's footprints emit from the start.
		Assert.True(leader.footprintParticle.emission.enabled);
		game.SetRemainZombieCount(2);
		ClearLane(450);
		GameObject blood = GameObjectManager.I.CreateGameObject("Effect", "BloodEffect");
		blood.transform.position = new Vector3(240, 300, 0);
		blood.SetActive(true);
		Launch(Vector2.up);
		Do("wait 0.1");
		// Putting the second zombie on the leader makes them overlap, which turns the leader's
		// emission off.
		ZombieBase.zombieList[1].transform.position = leader.transform.position;
		Do("wait 0.05");
		Assert.False(leader.footprintParticle.emission.enabled);
		Until(() => leader.isBloodFootprintMode, 1);
		blood.SetActive(false);
		Assert.Equal(new Color32(200, 0, 0, 200), (Color)leader.footprintParticle.main.startColor.color);
		// After the blood, footprints are red (200, 0, 0, 200) with a 1.2 s lifetime.
		Assert.Equal(1.2f, leader.footprintParticle.main.startLifetime.constant, 3);
		Do("wait 1.1");
		// 1.1 s after the blood is gone the green channel is partway back, between 0.05 and 0.9.
		Assert.InRange(leader.footprintParticle.main.startColor.color.g, 0.05f, 0.9f);
		Until(() => leader.state == ZombieBase.State.WAIT, 1);
		// Back in WAIT, footprints return to green (100, 255, 100, 200) with a 0.6 s lifetime.
		Assert.Equal(new Color32(100, 255, 100, 200), (Color)leader.footprintParticle.main.startColor.color);
		Assert.Equal(0.6f, leader.footprintParticle.main.startLifetime.constant, 3);
	}
}
