/*
 * Drives the built game from typed commands and reports its state as text. Start has to run first:
 * it sets the screen, layers and physics, builds the prefabs, registers the Prefabs/ resources and
 * the three scenes, then loads Splash. Each Command acts through the engine's frame stepping:
 * clicks and pointer events go to an active control found by name, a drag becomes a series of
 * touches, and every input except wait and show advances at least one frame. Show walks the root
 * objects to print the open windows and, in game, the blocks, swats and zombies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Evdanix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the project settings, the scenes, the typed commands and the screen print.
/// </summary>
public static class Host
{
	/// <summary>
	/// Project settings, prefabs and scenes; then the first scene, as the player starts.
	/// </summary>
	public static void Start()
	{
		Engine.SetScreen(480, 800);
		// One seed for every run, so the same commands give the same game.
		UnityEngine.Random.InitState(7);
		// An entry's position is its layer number: Wall is 8, Block 9 and Zombie 10, and the layer
		// lookups here, in Prefabs and in Scenes use these names.
		Engine.layerNames = new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Wall", "Block", "Zombie" };
		// In pixels per second squared: the camera's orthographic size of half the screen height
		// makes one world unit one pixel.
		Physics2D.gravity = new Vector2(0, -980f);
		// Zombies pass through zombies, the waiting leader too.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Zombie"), LayerMask.NameToLayer("Zombie"));
		Scenes.prefabs = new Prefabs();
		// Only keys under Prefabs/ become loadable resources, the three intro pages and the
		// basketball; the other prefabs reach the game through the pool groups in Scenes.
		foreach (KeyValuePair<string, GameObject> pair in Scenes.prefabs.objects)
			if (pair.Key.StartsWith("Prefabs/")) Engine.RegisterResource(pair.Key, pair.Value);
		Engine.RegisterScene("Splash", Scenes.Splash);
		Engine.RegisterScene("Title", Scenes.Title);
		Engine.RegisterScene("InGame", Scenes.InGame);
		Engine.LoadFirstScene("Splash");
	}

	/// <summary>
	/// Runs one command; false once the program quits.
	/// </summary>
	public static bool Command(string line)
	{
		string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// A blank line does nothing and only reports whether quitting has been asked for.
		if (parts.Length == 0) return !Engine.quitRequested;
		switch (parts[0])
		{
			// Seconds are read with a dot in every culture: wait 1.5 runs one and a half seconds.
			case "wait": Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
			case "click": Click(parts[1]); break;
			case "press": Pointer(parts[1], EventTriggerType.PointerDown); break;
			case "release": Pointer(parts[1], EventTriggerType.PointerUp); break;
			// Expects four numbers: x and y of the start point, then of the end point.
			case "drag": Drag(parts.Skip(1).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray()); break;
			// The key press is followed by two frames.
			case "escape": Engine.KeyDown(KeyCode.Escape); Engine.Step(); Engine.Step(); break;
			case "show": Console.Write(Show()); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("[host] unknown command: " + parts[0]); break;
		}
		return !Engine.quitRequested;
	}

	private static bool Named(GameObject go, string name)
	{
		// Instantiated copies carry the (Clone) suffix, so a prefab's name matches its clones too.
		return go.name == name || go.name == name + "(Clone)";
	}

	/// <summary>
	/// The active controls called NAME, in the order they were made; "NAME#k" is the k-th.
	/// </summary>
	public static T Find<T>(string name) where T : Component
	{
		int index = 1;
		int hash = name.IndexOf('#');
		// Only a # after the first character splits the name: Play#2 is the second Play, while #2
		// stays a whole name.
		if (hash > 0)
		{
			index = int.Parse(name.Substring(hash + 1));
			name = name.Substring(0, hash);
		}
		List<T> found = new List<T>();
		foreach (GameObject root in Roots())
			found.AddRange(root.GetComponentsInChildren<T>().Where(c => Named(c.gameObject, name)));
		// k counts from one; a k larger than the number of matches gives null.
		return found.Count >= index ? found[index - 1] : null;
	}

	private static List<GameObject> Roots() { return Engine.RootObjects(); }

	public static void Click(string name)
	{
		Selectable control = Find<Selectable>(name);
		if (control == null) { Console.WriteLine("[host] no active control " + name); return; }
		if (!control.IsInteractable()) { Console.WriteLine("[host] " + name + " does not take the click"); return; }
		// A button runs its listeners directly; setting isOn on a toggle fires its value-changed
		// listeners as a click would. Any other selectable only gets the frame below.
		if (control is Button) ((Button)control).onClick.Invoke();
		else if (control is Toggle) ((Toggle)control).isOn = !((Toggle)control).isOn;
		// One frame runs after the click so the handlers' effects show up in the next Show.
		Engine.Step();
	}

	public static void Pointer(string name, EventTriggerType type)
	{
		// Pointer commands address EventTriggers, such as the Double image that Scenes wires with
		// Build.Pointer: press Double, then release Double.
		EventTrigger trigger = Find<EventTrigger>(name);
		if (trigger == null) { Console.WriteLine("[host] no active control " + name); return; }
		trigger.Send(type);
		Engine.Step();
	}

	/// <summary>
	/// One finger: down at the first point, moved to the second over ten frames, lifted.
	/// </summary>
	public static void Drag(float[] p)
	{
		Vector2 from = new Vector2(p[0], p[1]), to = new Vector2(p[2], p[3]);
		Engine.Touch(0, TouchPhase.Began, from);
		Engine.Step();
		// Ten moves at tenths of the way: from (100, 200) to (300, 200) the fifth is at (200,
		// 200); with the down and up frames a drag takes twelve frames.
		for (int i = 1; i <= 10; ++i)
		{
			Engine.Touch(0, TouchPhase.Moved, from + (to - from) * (i / 10f));
			Engine.Step();
		}
		Engine.Touch(0, TouchPhase.Ended, to);
		Engine.Step();
	}

	private static string Texts(Component root)
	{
		List<string> parts = new List<string>();
		foreach (Text text in root.GetComponentsInChildren<Text>())
		{
			// Line breaks become " / " so each window stays on one line; texts over 90 characters
			// are cut and end in "...".
			string plain = text.plainText.Replace("\n", " / ").Trim();
			if (plain.Length > 0) parts.Add(plain.Length > 90 ? plain.Substring(0, 90) + "..." : plain);
		}
		foreach (Toggle toggle in root.GetComponentsInChildren<Toggle>())
			parts.Add(toggle.name + "=" + (toggle.isOn ? "on" : "off"));
		// Only enabled images named ...Icon or ...Mark, or BestEffect, are listed, as markers that
		// are switched on and off.
		foreach (Image image in root.GetComponentsInChildren<Image>())
			if (image.enabled && (image.name.EndsWith("Icon") || image.name.EndsWith("Mark") || image.name == "BestEffect")) parts.Add("(" + image.name + ")");
		foreach (Selectable control in root.GetComponentsInChildren<Selectable>())
			if (!control.IsInteractable()) parts.Add("[" + control.name + " off]");
		return string.Join(" | ", parts);
	}

	/// <summary>
	/// The screen as text: the scene, each open window, the play field in game, the music and the
	/// time scale.
	/// </summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		// Unscaled time keeps counting while the time scale is zero.
		sb.AppendLine(string.Format("== {0} (t={1:F2}s)", Engine.sceneName, Time.unscaledTime));
		foreach (GameObject root in Roots())
		{
			foreach (EscapeKeyProcess window in root.GetComponentsInChildren<EscapeKeyProcess>())
			{
				// For the touch block only its presence is printed.
				if (window is UITouchBlock) { sb.AppendLine("  [UITouchBlock]"); continue; }
				sb.AppendLine(string.Format("  [{0}] {1}", window.name, Texts(window)));
				if (window is UICharacterWindow)
				{
					// Each card gives its package id, shown or hidden, opened or locked with its
					// price text, and whether it is selected.
					foreach (UIPackageCard card in window.GetComponentsInChildren<UIPackageCard>())
						sb.AppendLine(string.Format("    card {0}: {1}{2}{3}", card.packageId, card.isEnable ? "shown" : "hidden", card.isOpened ? " opened" : " locked " + card.priceText.plainText, card.isSelected ? " selected" : ""));
				}
			}
			foreach (UIFadeWindow fade in root.GetComponentsInChildren<UIFadeWindow>())
				if (fade.isFade || fade.fadeImage.gameObject.activeSelf) sb.AppendLine(string.Format("  [fade] alpha {0:F2}", fade.fadeImage.color.a));
		}
		// The field is printed only when an InGameManager instance exists.
		if (InGameManager.I != null) Field(sb, InGameManager.I);
		GameSoundManager sound = GameSoundManager.I;
		// Prints none when there is no sound manager or its BGM source is not playing.
		string music = sound != null && sound.bgmAudio.isPlaying ? sound.bgmAudio.clip.name : "none";
		sb.AppendLine(string.Format("  music: {0}  timeScale: {1}", music, Time.timeScale));
		return sb.ToString();
	}

	private static void Field(StringBuilder sb, InGameManager game)
	{
		UIGameWindow hud = InGameUIManager.I.gameWindow;
		// Stage and zombie count are read from the HUD's number displays, not from the game's own
		// state.
		sb.AppendLine(string.Format("  state {0}  stage {1}  zombies to launch {2}  gold got {3}", game.state, hud.stageUINumberText.number, hud.zombieCountUINumberText.number, game.getGold));
		foreach (BlockBase block in BlockBase.blockList)
			sb.AppendLine(string.Format("    block id {0} hp {1} lane {2} y {3:F0} {4}", block.id, block.hp, block.lineIndex, block.transform.localPosition.y, block.state));
		foreach (SwatBase swat in SwatBase.swatList)
			sb.AppendLine(string.Format("    swat {0} lane {1} y {2:F0}", swat.state, swat.lineIndex, swat.transform.localPosition.y));
		if (ZombieBase.zombieList.Count > 0)
		{
			// The first zombie in the list is reported as the leader; positions are world units,
			// which are pixels here.
			ZombieBase leader = ZombieBase.zombieList[0];
			sb.AppendLine(string.Format("    zombies {0}, leader {1} at ({2:F0}, {3:F0})", ZombieBase.zombieList.Count, leader.state, leader.transform.position.x, leader.transform.position.y));
			string others = string.Join("; ", ZombieBase.zombieList.Skip(1).Select(z => string.Format("{0} ({1:F0}, {2:F0})", z.state, z.transform.position.x, z.transform.position.y)));
			if (others.Length > 0) sb.AppendLine("    others: " + others);
		}
		// The guide line's end point is printed only while the line is enabled.
		if (game.guideLine.enable)
			sb.AppendLine(string.Format("    guide line to ({0:F0}, {1:F0})", game.guideLine.endPoint.transform.position.x, game.guideLine.endPoint.transform.position.y));
	}
}
