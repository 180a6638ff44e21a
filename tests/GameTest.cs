using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a new run of the game: no objects, its own PlayerPrefs file, new saved-data
/// statics.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	private readonly string _resources = Resources.root;

	protected GameTest()
	{
		Directory.CreateDirectory(folder);
		Engine.Reset();
		Resources.UnloadUnusedAssets();
		PlayerPrefs.filePath = Path.Combine(folder, "PlayerPrefs.txt");
		UserInfoManager.bestStage = 0;
		UserInfoManager.gold = 0;
		UserInfoManager.packageId = 1;
		UserInfoManager.bgmFlag = UserInfoManager.soundFlag = UserInfoManager.fxFlag = 1;
		UserInfoManager.showIntroFlag = UserInfoManager.showTutorialFlag = 0;
		Evdanix.GameSoundManager.enableBGM = Evdanix.GameSoundManager.enableSound = true;
		ZombieBase.notCollisionedZombieList.Clear();
		UnityEngine.Advertisements.Advertisement.ResetForTest();
		Vungle.ResetForTest();
		GoogleMobileAds.Api.RewardBasedVideoAd.ResetForTest();
		GooglePlayGames.PlayGamesPlatform.ResetForTest();
		Social.Active = null;
	}

	/// <summary>
	/// Builds a scene as Unity loads one: its objects wake once all of it is built.
	/// </summary>
	protected static void LoadScene(System.Action build)
	{
		Engine.RegisterScene("Test", build);
		Engine.LoadFirstScene("Test");
	}

	protected static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Resources.root = _resources;
		Resources.UnloadUnusedAssets();
		Directory.Delete(folder, true);
	}
}
