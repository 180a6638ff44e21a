/*
 * Holds the player's progress, settings and session counters in static fields and moves them to
 * and from PlayerPrefs. Load must run after the package table is loaded and before the package
 * queries, since those index packageCardOpenedDic by every table id. Separate methods save
 * progress, sound settings, intro and tutorial flags, and opened cards. Further methods report to
 * the social platform's leaderboard and achievements only when the user is signed in, and send
 * Unity Analytics events.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Events;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;

public static class UserInfoManager
{
	/// <summary>
	/// Held as ObscuredInt in memory, but saved and loaded as plain PlayerPrefs ints.
	/// </summary>
	public static ObscuredInt bestStage = 0;
	public static ObscuredInt gold = 0;
	public static ObscuredInt packageId = 1;

    public static int bgmFlag = 1;
    public static int soundFlag = 1;
    public static int fxFlag = 1;

    /// <summary>
    /// Maps a package id to 1 when its card is opened and 0 when not.
    /// </summary>
    public static Dictionary<int, int> packageCardOpenedDic = new Dictionary<int, int>();

    /// <summary>
    /// Session counters that Load and the save methods never touch, so each starts at 0 on every
    /// launch.
    /// </summary>
    public static int playCount = 0;
    public static int jumpCount = 0;
    public static int restartCount = 0;
    public static int adCount = 0;

	public static int showIntroFlag = 0;
	public static int showTutorialFlag = 0;

	public static void Load()
	{
		// Each key falls back to the field's current value when absent, so a first run keeps the
		// initial values.
		bestStage = PlayerPrefs.GetInt("bestStage", bestStage);
		gold = PlayerPrefs.GetInt("gold", gold);
		packageId = PlayerPrefs.GetInt("packageId", packageId);

		packageCardOpenedDic.Clear();
		for (int i = 0; i < TableManager.packageTable.list.list.Count; ++i)
		{
			PackageTable.PackageData packageData = TableManager.packageTable.list.list[i];

			int openFlag;
			// The first package in the table counts as opened, whatever is saved.
			if (i == 0)
			{
				openFlag = 1;
			}
			else
			{
				openFlag = PlayerPrefs.GetInt(string.Format("packageCardOpened_{0}", packageData.id), 0);
			}

			// Add throws if the table repeats an id.
			packageCardOpenedDic.Add(packageData.id, openFlag);
		}

		bgmFlag = PlayerPrefs.GetInt("bgmFlag", bgmFlag);
		soundFlag = PlayerPrefs.GetInt("soundFlag", soundFlag);
		fxFlag = PlayerPrefs.GetInt("fxFlag", fxFlag);
		showIntroFlag = PlayerPrefs.GetInt("showIntroFlag", showIntroFlag);
		showTutorialFlag = PlayerPrefs.GetInt("showTutorialFlag", showTutorialFlag);
	}

    public static void SaveUserInfo()
    {
		PlayerPrefs.SetInt("bestStage", bestStage);
		PlayerPrefs.SetInt("gold", gold);
		PlayerPrefs.SetInt("packageId", packageId);
		PlayerPrefs.Save();
    }

	public static void SaveSetting()
	{
		PlayerPrefs.SetInt("bgmFlag", bgmFlag);
		PlayerPrefs.SetInt("soundFlag", soundFlag);
		PlayerPrefs.SetInt("fxFlag", fxFlag);
		PlayerPrefs.Save();
	}

	public static void SaveSystem()
	{
		PlayerPrefs.SetInt("showIntroFlag", showIntroFlag);
		PlayerPrefs.SetInt("showTutorialFlag", showTutorialFlag);
	}

	public static void SavePackageCardOpened()
	{
		foreach(var pair in packageCardOpenedDic)
		{
			PlayerPrefs.SetInt(string.Format("packageCardOpened_{0}", pair.Key), pair.Value);
		}

		PlayerPrefs.Save();
	}

	public static bool CheckEnablePackageCardBuy()
	{
		for (int i = 0; i < TableManager.packageTable.list.list.Count; ++i)
		{
			PackageTable.PackageData packageData = TableManager.packageTable.list.list[i];
			// Throws KeyNotFoundException if Load has not added this id.
			int openFlag = packageCardOpenedDic[packageData.id];

			if (openFlag == 1)
			{
				continue;
			}

			// True as soon as one unopened package costs no more than the current gold: gold 30
			// with unopened prices 50 and 25 returns true at the second.
			if (gold >= packageData.price)
			{
				return true;
			}
		}

		return false;
	}

	public static int GetOpenPackageCardCount()
	{
		int count = 0;

		for (int i = 0; i < TableManager.packageTable.list.list.Count; ++i)
		{
			PackageTable.PackageData packageData = TableManager.packageTable.list.list[i];
			int openFlag = packageCardOpenedDic[packageData.id];

			// Any nonzero flag counts, so after Load the first package always adds one.
			if (openFlag == 0)
			{
				continue;
			}

			count += 1;
		}

		return count;
	}

	public static void ReportLeaderBoard()
	{
		if(!Social.localUser.authenticated)
		{
			return;
		}

		// Sends bestStage, not the score of the current run.
		Social.ReportScore(bestStage, "LEADERBOARD_ID_PLACEHOLDER", null);
	}

	public static void ReportAchievement_Score(int score_)
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}

		// Only the highest tier reached is reported, at full progress: a score of 220 reports the
		// 200 tier alone, and a score below 50 sends nothing.
		if (score_ >= 300)
		{
			Social.ReportProgress("ACHIEVEMENT_SCORE_300_ID_PLACEHOLDER", 100.0, null);
		}
		else if (score_ >= 250)
		{
			Social.ReportProgress("ACHIEVEMENT_SCORE_250_ID_PLACEHOLDER", 100.0, null);
		}
		else if (score_ >= 200)
		{
			Social.ReportProgress("ACHIEVEMENT_SCORE_200_ID_PLACEHOLDER", 100.0, null);
		}
		else if (score_ >= 150)
		{
			Social.ReportProgress("ACHIEVEMENT_SCORE_150_ID_PLACEHOLDER", 100.0, null);
		}
		else if (score_ >= 100)
		{
			Social.ReportProgress("ACHIEVEMENT_SCORE_100_ID_PLACEHOLDER", 100.0, null);
		}
		else if (score_ >= 50)
		{
			Social.ReportProgress("ACHIEVEMENT_SCORE_50_ID_PLACEHOLDER", 100.0, null);
		}
	}

	public static void ReportAchievement_Zombie()
	{
		if (!Social.localUser.authenticated)
		{
			return;
		}

		int count = GetOpenPackageCardCount();
		// Uses the same tiering by opened card count: 12 opened cards report only the 10 tier.
		if (count >= 50)
		{
			Social.ReportProgress("ACHIEVEMENT_CARDS_50_ID_PLACEHOLDER", 100.0, null);
		}
		else if (count >= 40)
		{
			Social.ReportProgress("ACHIEVEMENT_CARDS_40_ID_PLACEHOLDER", 100.0, null);
		}
		else if (count >= 30)
		{
			Social.ReportProgress("ACHIEVEMENT_CARDS_30_ID_PLACEHOLDER", 100.0, null);
		}
		else if (count >= 20)
		{
			Social.ReportProgress("ACHIEVEMENT_CARDS_20_ID_PLACEHOLDER", 100.0, null);
		}
		else if (count >= 10)
		{
			Social.ReportProgress("ACHIEVEMENT_CARDS_10_ID_PLACEHOLDER", 100.0, null);
		}
		else if (count >= 5)
		{
			Social.ReportProgress("ACHIEVEMENT_CARDS_5_ID_PLACEHOLDER", 100.0, null);
		}
	}

	public static void Analytics_GamePlay()
	{
		// Incremented before sending, so the first event of a session carries 1.
		playCount++;

		string eventName = "GamePlay";
		var eventData = new Dictionary<string, object>();
		eventData.Add("Play Count", playCount);

		Analytics.CustomEvent(eventName, eventData);
	}

	public static void Analytics_GameOver(int stage_, int gold_)
	{
		string eventName = "GameOver";
		var eventData = new Dictionary<string, object>();
		eventData.Add("Stage", stage_);
		eventData.Add("Gold", gold_);

		Analytics.CustomEvent(eventName, eventData);
	}

	public static void Analytics_JumpStage()
	{
		jumpCount++;

		string eventName = "JumpStage";
		var eventData = new Dictionary<string, object>();
		eventData.Add("Jump Count", jumpCount);

		Analytics.CustomEvent(eventName, eventData);
	}

	public static void Analytics_RestartStage()
	{
		restartCount++;

		string eventName = "RestartStage";
		var eventData = new Dictionary<string, object>();
		eventData.Add("Restart Count", restartCount);

		Analytics.CustomEvent(eventName, eventData);
	}

	public static void Analytics_ShowAd()
	{
		adCount++;

		string eventName = "ShowAd";
		var eventData = new Dictionary<string, object>();
		eventData.Add("Show Count", adCount);

		Analytics.CustomEvent(eventName, eventData);
	}

	public static void ShowSelectUI()
	{
		// Shows at most three saved games, allows deleting them but not creating one, and passes
		// the choice to OnSavedGameSelected.
		uint maxNumToDisplay = 3;
		bool allowCreateNew = false;
		bool allowDelete = true;

		var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
		savedGameClient.ShowSelectSavedGameUI("Select saved game",
											   maxNumToDisplay,
											   allowCreateNew,
											   allowDelete,
											   OnSavedGameSelected);
	}

	public static void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
	{
	}
}
