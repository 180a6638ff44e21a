// Stand-in for the Vungle SDK (a global static class), an ad service: init raises
// onInitializeEvent, ads are available after it, playAd raises onAdFinishedEvent with a completed
// view unless a test set available or nextCompletedView.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
	public bool WasCallToActionClicked { get; set; }
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	private static bool _inited;

	/// <summary>
	/// For a test: whether an ad is available after init, and how the next one ends.
	/// </summary>
	public static bool available = true;
	public static bool nextCompletedView = true;

	public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action onInitializeEvent;

	/// <summary>
	/// For a test: a new run of the SDK, with no listeners.
	/// </summary>
	public static void ResetForTest()
	{
		_inited = false;
		available = true;
		nextCompletedView = true;
		onAdFinishedEvent = null;
		onInitializeEvent = null;
	}

	public static void init(string appId, string[] placements)
	{
		_inited = true;
		Console.WriteLine("[vungle] init " + appId);
		if (onInitializeEvent != null) onInitializeEvent();
	}

	public static bool isAdvertAvailable(string placementId) { return _inited && available; }

	public static void playAd(string placementId)
	{
		bool completed = nextCompletedView;
		nextCompletedView = true;
		Console.WriteLine("[vungle] play " + placementId + ": " + (completed ? "completed" : "not completed"));
		if (onAdFinishedEvent != null) onAdFinishedEvent(placementId, new AdFinishedEventArgs { IsCompletedView = completed });
	}
}
