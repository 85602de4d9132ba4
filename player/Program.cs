// The host's part of the game: creates the objects that live for the whole run, lays out each
// scene in code (as Unity would load it from the build) and runs the frame loop on commands typed
// on standard input, one a line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// With the invariant culture, numbers parse with a dot no matter what the machine's locale
		// is.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string prefs = "playerprefs.txt";
		// The loop stops one short of the end, so a flag without a value is ignored. A non-number
		// after --layout makes int.Parse throw.
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--prefs")
				prefs = args[i + 1];
			if (args[i] == "--layout")
				LevelScenes.layout = int.Parse(args[i + 1]);
		}

		Start(prefs);
		string line;
		// The loop ends when Host.quit is set (the quit command) or when input runs out.
		while (!Host.quit && (line = Console.ReadLine()) != null)
			Run(line);
		return 0;
	}

	// The persistent objects, then the first scene.
	public static void Start(string prefsFile)
	{
		Host.NamePrefsFile(prefsFile);
		Scenes.RegisterAll();
		Host.Build(Persistent.Build);
		Host.LoadScene("Intro");
	}

	public static void Run(string line)
	{
		// Everything from # onward is a comment. A line that is empty after trimming is skipped
		// before it is echoed.
		int hash = line.IndexOf('#');
		if (hash >= 0)
			line = line.Substring(0, hash);
		line = line.Trim();
		if (line == string.Empty)
			return;
		Console.WriteLine("> " + line);
		// The line splits once at the first space. "hold Space+A 2" gives "hold" and "Space+A 2".
		string[] parts = line.Split(new char[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
		float seconds;
		KeyCode[] keys;
		switch (parts[0])
		{
			case "wait":
				if (Seconds(arg, out seconds))
					Host.RunSeconds(seconds);
				else
					Console.WriteLine("wait takes seconds: " + line);
				break;
			case "key":
				// key needs exactly one name; "A+B" parses but is rejected.
				if (Keys(arg, out keys) && keys.Length == 1)
					Host.PressKey(keys[0]);
				else
					Console.WriteLine("key takes one KeyCode: " + line);
				break;
			case "hold":
				string[] hold = arg.Split(' ');
				if (hold.Length == 2 && Keys(hold[0], out keys) && Seconds(hold[1], out seconds))
					Host.HoldKeys(seconds, keys);
				else
					Console.WriteLine("hold takes KeyCodes joined by + and seconds: " + line);
				break;
			case "tap":
				Host.Tap();
				break;
			case "click":
				Host.Click(arg);
				break;
			case "load":
				// After a load, one frame runs so the new scene gets its first frame.
				Application.LoadLevel(arg);
				Host.RunFrames(1);
				break;
			case "save":
				Save(arg);
				break;
			case "show":
				foreach (string s in Host.Show())
					Console.WriteLine(s);
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("Unknown command: " + parts[0]);
				break;
		}
	}

	static bool Seconds(string text, out float seconds)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
	}

	static bool Keys(string text, out KeyCode[] keys)
	{
		// "LeftArrow+space" gives two KeyCodes, matched without regard to case. Enum.TryParse also
		// takes numbers, so IsDefined rejects one such as "999" that names no KeyCode.
		string[] names = text.Split('+');
		keys = new KeyCode[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			if (!Enum.TryParse(names[i], true, out keys[i]) || !Enum.IsDefined(typeof(KeyCode), keys[i]))
				return false;
		}
		return true;
	}

	static void Save(string file)
	{
		// Save only runs in the LevelEditor scene, where the level under /Level exists.
		if (Application.loadedLevelName != "LevelEditor")
		{
			Console.WriteLine("save works in the LevelEditor scene");
			return;
		}
		LevelFormat fmt = new LevelFormat();
		fmt.InitWrite();
		LevelFormat.SaveLevel(fmt);
		// Only the first GetLength bytes of the format's buffer are written to the file.
		byte[] bytes = new byte[fmt.GetLength()];
		Array.Copy(fmt.GetBytes(), bytes, bytes.Length);
		File.WriteAllBytes(file, bytes);
		Console.WriteLine("Saved " + bytes.Length + " bytes to " + file);
	}
}
