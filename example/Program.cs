using System;

/// <summary>
/// The start: builds the scenes, runs the Splash scene, then one command a line from standard
/// input until quit or the end of input (which quits as Application.Quit does).
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Host.Command(line)) return;
		}
		UnityEngine.Application.Quit();
	}
}
