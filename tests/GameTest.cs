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
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Resources.root = _resources;
		Resources.UnloadUnusedAssets();
		Directory.Delete(folder, true);
	}
}
