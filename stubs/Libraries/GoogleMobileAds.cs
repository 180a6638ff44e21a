// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: a banner that loads,
// shows and hides, and a rewarded video that is loaded by LoadAd and, when shown, rewards and
// closes. A test may make the next load fail through loadSucceeds.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top = 0, Bottom = 1 }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public List<string> keywords { get; private set; }

		public class Builder
		{
			private readonly List<string> _keywords = new List<string>();
			public Builder AddKeyword(string keyword) { _keywords.Add(keyword); return this; }
			public AdRequest Build() { return new AdRequest { keywords = new List<string>(_keywords) }; }
		}
	}

	public class Reward : EventArgs { }

	public class BannerView
	{
		private readonly string _adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { _adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { Console.WriteLine("[admob] banner loaded " + _adUnitId + " for " + string.Join(", ", request.keywords)); }
		public void Show() { Console.WriteLine("[admob] banner shown"); }
		public void Hide() { Console.WriteLine("[admob] banner hidden"); }
		public void Destroy() { Console.WriteLine("[admob] banner destroyed"); }
	}

	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd _instance;
		private bool _loaded;

		/// <summary>
		/// For a test: whether the next LoadAd succeeds.
		/// </summary>
		public static bool loadSucceeds = true;

		public static RewardBasedVideoAd Instance { get { return _instance ?? (_instance = new RewardBasedVideoAd()); } }

		/// <summary>
		/// For a test: a new run of the SDK.
		/// </summary>
		public static void ResetForTest() { _instance = null; loadSucceeds = true; }

		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			_loaded = loadSucceeds;
			loadSucceeds = true;
			Console.WriteLine("[admob] rewarded video load " + adUnitId + ": " + (_loaded ? "loaded" : "failed"));
		}

		public bool IsLoaded() { return _loaded; }

		public void Show()
		{
			if (!_loaded) return;
			_loaded = false;
			Console.WriteLine("[admob] rewarded video shown");
			if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
			if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
		}
	}
}
