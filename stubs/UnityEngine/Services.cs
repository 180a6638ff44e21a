// Stand-in for UnityEngine.SceneManagement (SceneManager.LoadScene), UnityEngine.Analytics
// (a service: each event printed on one line) and UnityEngine.Advertisements (Unity Ads, a
// service: ready after Initialize, a shown ad ends finished unless a test set another result).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// The scene is loaded at the start of the next frame.
		/// </summary>
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("[analytics] " + customEventName + " " + string.Join(" ", eventData.Select(p => p.Key.Replace(" ", "") + "=" + p.Value)));
		}
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed = 0, Skipped = 1, Finished = 2 }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		/// <summary>
		/// For a test: whether a placement is ready after Initialize, and how the next ad ends.
		/// </summary>
		public static bool ready = true;
		public static ShowResult nextResult = ShowResult.Finished;

		public static bool isInitialized { get; private set; }

		/// <summary>
		/// For a test: a new run of the SDK.
		/// </summary>
		public static void ResetForTest()
		{
			isInitialized = false;
			ready = true;
			nextResult = ShowResult.Finished;
		}

		public static void Initialize(string gameId)
		{
			isInitialized = true;
			Console.WriteLine("[unityads] initialize " + gameId);
		}

		public static bool IsReady(string placementId) { return isInitialized && ready; }

		public static void Show(string placementId, ShowOptions showOptions)
		{
			ShowResult result = nextResult;
			nextResult = ShowResult.Finished;
			Console.WriteLine("[unityads] show " + placementId + ": " + result);
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
		}
	}
}
