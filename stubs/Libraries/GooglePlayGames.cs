// Stand-in for Google Play Games (GooglePlayGames, .BasicApi, .BasicApi.SavedGame,
// .BasicApi.Events), a sign-in service: an interactive sign-in succeeds, a silent one only after
// an interactive one in the same run; reported scores and achievements are kept while signed in
// and the leaderboard and achievements UI print them.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public enum Gravity { TOP = 48, BOTTOM = 80, LEFT = 3, RIGHT = 5, CENTER_HORIZONTAL = 1 }
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient { }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SelectUIStatus { SavedGameSelected = 1, UserClosedUI = 2, InternalError = -1, TimeoutError = -2, AuthenticationError = -3, BadInputError = -4 }

	public interface ISavedGameMetadata { }

	public interface ISavedGameClient
	{
		void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser, ISavedGameClient
	{
		private static PlayGamesPlatform _instance;
		private bool _signedIn;
		private bool _signedInOnce;

		/// <summary>
		/// What was reported while signed in: leaderboard id to its scores, achievement ids.
		/// </summary>
		public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
		public readonly List<string> achievements = new List<string>();

		public static PlayGamesPlatform Instance { get { return _instance ?? (_instance = new PlayGamesPlatform()); } }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		/// <summary>
		/// For a test: a new run of the service, nobody signed in yet.
		/// </summary>
		public static void ResetForTest() { _instance = null; }

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return _signedIn; } }
		public ISavedGameClient SavedGame { get { return this; } }

		public void Authenticate(Action<bool> callback, bool silent)
		{
			bool result = silent ? _signedInOnce : true;
			_signedIn = result;
			_signedInOnce |= result;
			Console.WriteLine(string.Format("[playgames] {0} sign-in: {1}", silent ? "silent" : "interactive", result ? "signed in" : "failed"));
			if (callback != null) callback(result);
		}

		public void SignOut()
		{
			_signedIn = false;
			Console.WriteLine("[playgames] signed out");
		}

		public void SetGravityForPopups(Gravity gravity) { }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (_signedIn)
			{
				if (!scores.ContainsKey(board)) scores[board] = new List<long>();
				scores[board].Add(score);
				Console.WriteLine(string.Format("[playgames] score {0} to {1}", score, board));
			}
			if (callback != null) callback(_signedIn);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (_signedIn)
			{
				if (!achievements.Contains(achievementID)) achievements.Add(achievementID);
				Console.WriteLine(string.Format("[playgames] achievement {0} {1}%", achievementID, progress));
			}
			if (callback != null) callback(_signedIn);
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			List<long> kept;
			scores.TryGetValue(leaderboardId, out kept);
			Console.WriteLine(string.Format("[playgames] leaderboard {0}: {1}", leaderboardId, kept == null ? "no scores" : string.Join(", ", kept)));
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("[playgames] achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements)));
		}

		/// <summary>
		/// The picker is shown and the user closes it.
		/// </summary>
		public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
		{
			Console.WriteLine("[playgames] saved-game picker: " + uiTitle);
			callback(SelectUIStatus.UserClosedUI, null);
		}
	}
}
