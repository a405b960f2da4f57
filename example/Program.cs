using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// What Unity's player does with the game: loads the boot scene, builds each level scene as it loads, and runs
/// frames of 1/60 s. Commands come one a line on standard input:
///   a KeyCode name (Return, Escape, DownArrow, ...)  taps that key for one frame
///   wait N                                            runs N seconds of frames
///   screen                                            prints what the screen shows (visible labels, GUI texts)
///   click TEXT                                        clicks the immediate-GUI control showing TEXT (the mouse)
///   joystick N                                        N game controllers are plugged in (0 unplugs them all)
///   axis NAME VALUE                                   holds an axis ("Horizontal", "Mouse Y", ...) at VALUE (-1 to 1)
///   type TEXT                                         types TEXT in one frame (into the text field on screen)
///   quit                                              closes the player (as does the end of the input)
/// A # starts a comment. With --texturing the player runs the texturing asset's demo (002_Assets) instead of the game. The persistent data folder is ~/.local/share/GirlAndFox (the user's
/// local application data), or the folder given by --data PATH or the GIRLANDFOX_DATA environment variable.
/// </summary>
public static class Program
{
	const float FrameTime = 1f / 60f;

	public static int Main(string[] args)
	{
		string dataPath = Environment.GetEnvironmentVariable("GIRLANDFOX_DATA");
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--data")
				dataPath = args[i + 1];
		if (string.IsNullOrEmpty(dataPath))
			dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GirlAndFox");
		BootScene.SetPaths(Path.GetFullPath(dataPath));

		if (Array.IndexOf(args, "--texturing") >= 0)
			TexturingDemo.Build();
		else
			BootScene.BuildBoot();
		EngineHost.Step(FrameTime);

		string line;
		float seconds, value;
		int count;
		KeyCode key;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.IndexOf('#') >= 0)
				line = line.Substring(0, line.IndexOf('#'));
			line = line.Trim();
			if (line.Length == 0)
				continue;
			Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			if (line == "screen")
				PrintScreen();
			else if (line.StartsWith("click "))
			{
				EngineHost.Click(line.Substring(6).Trim());
				EngineHost.Step(FrameTime);
			}
			else if (line.StartsWith("joystick ") && int.TryParse(line.Substring(9), out count) && count >= 0)
				PlugControllers(count);
			else if (line.StartsWith("axis ") && line.LastIndexOf(' ') > 4 && float.TryParse(line.Substring(line.LastIndexOf(' ') + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				EngineHost.SetAxis(line.Substring(5, line.LastIndexOf(' ') - 5).Trim().Trim('"'), value);
			else if (line.StartsWith("type "))
			{
				EngineHost.TypeText(line.Substring(5));
				EngineHost.Step(FrameTime);
			}
			else if (line.StartsWith("wait ") && float.TryParse(line.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				EngineHost.Run(seconds, FrameTime);
			else if (Enum.TryParse(line, true, out key) && !char.IsDigit(line[0]))
				Tap(key);
			else
				Console.WriteLine("unknown command: " + line);
		}

		// closing the player: quit (if the game did not), then the scene goes away, the latest objects first
		if (EngineHost.QuitRequested)
			Console.WriteLine("Application.Quit: the player closes");
		Application.Quit();
		Transform[] objects = UnityEngine.Object.FindObjectsOfType<Transform>();
		for (int i = objects.Length - 1; i >= 0; i--)
			if (objects[i] != null && objects[i].parent == null)
				UnityEngine.Object.DestroyImmediate(objects[i].gameObject);
		EngineHost.Reset();
		return 0;
	}

	/// <summary>Plugs in the first N game controllers (an Xbox 360 pad each) and unplugs the others; a controller joins when a button of it is pressed (JoystickNButton0).</summary>
	static void PlugControllers(int count)
	{
		string[] names = new string[count];
		for (int i = 0; i < count; i++)
			names[i] = "Controller " + (i + 1) + " (XBOX 360 For Windows)";
		EngineHost.SetJoystickNames(names);
		EngineHost.Step(FrameTime);
	}

	/// <summary>A key down for one frame, then up for one frame.</summary>
	static void Tap(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Step(FrameTime);
		EngineHost.SetKey(key, false);
		if (!EngineHost.QuitRequested)
			EngineHost.Step(FrameTime);
	}

	/// <summary>The texts on screen: every active label whose widget shows (alpha above 0 up its panels; > marks the selected menu option), then what the immediate GUI drew.</summary>
	static void PrintScreen()
	{
		GameObject selected = UICamera.selectedObject;
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			if (label.enabled && label.gameObject.activeInHierarchy && label.finalAlpha > 0f && label.text.Trim().Length > 0)
				Console.WriteLine((selected != null && label.transform.IsChildOf(selected.transform) ? "  > " : "  | ") + label.text.Replace("\n", " / "));
		foreach (string text in EngineHost.GuiTexts)
			if (!string.IsNullOrEmpty(text))
				Console.WriteLine("  | " + text.Replace("\n", " / "));
	}
}
