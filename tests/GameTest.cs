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
	private readonly TextWriter _console = Console.Out;
	private readonly StringWriter _output = new StringWriter();
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	private readonly string _resources = Resources.root;

	protected GameTest()
	{
		Directory.CreateDirectory(folder);
		Console.SetOut(_output);
		Engine.Reset();
		Resources.UnloadUnusedAssets();
		PlayerPrefs.filePath = Path.Combine(folder, "PlayerPrefs.txt");
		NewRun();
	}

	/// <summary>
	/// The statics as a new process has them.
	/// </summary>
	private static void NewRun()
	{
		UserInfoManager.bestStage = 0;
		UserInfoManager.gold = 0;
		UserInfoManager.packageId = 1;
		UserInfoManager.bgmFlag = UserInfoManager.soundFlag = UserInfoManager.fxFlag = 1;
		UserInfoManager.showIntroFlag = UserInfoManager.showTutorialFlag = 0;
		UserInfoManager.playCount = UserInfoManager.jumpCount = UserInfoManager.restartCount = UserInfoManager.adCount = 0;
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

	/// <summary>
	/// What the game and the stand-ins printed so far.
	/// </summary>
	protected string output { get { return _output.ToString(); } }

	/// <summary>
	/// The program's start: the host builds the scenes and runs the Splash scene.
	/// </summary>
	protected static void StartGame(params string[] commands)
	{
		Host.Start();
		Do(commands);
	}

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands) Host.Command(command);
	}

	/// <summary>
	/// The program quits and starts again with the same saved data.
	/// </summary>
	protected void Restart(params string[] commands)
	{
		Do("quit");
		Engine.Reset();
		// Setting the path again drops the values in memory, so the saved file is read anew.
		PlayerPrefs.filePath = PlayerPrefs.filePath;
		NewRun();
		StartGame(commands);
	}

	/// <summary>
	/// Saved data as an earlier run left it.
	/// </summary>
	protected static void Saved(params (string key, int value)[] values)
	{
		foreach (var pair in values) PlayerPrefs.SetInt(pair.key, pair.value);
		PlayerPrefs.Save();
	}

	protected static string screen { get { return Host.Show(); } }

	public virtual void Dispose()
	{
		Console.SetOut(_console);
		Engine.Reset();
		Resources.root = _resources;
		Resources.UnloadUnusedAssets();
		Directory.Delete(folder, true);
	}
}
