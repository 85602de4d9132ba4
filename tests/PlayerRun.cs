using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the built player in a process of its own on a command script, with a fresh prefs file.
public class PlayerRun
{
	public string output;
	public string prefsFile;

	public static string NewPrefsFile()
	{
		return Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
	}

	public static PlayerRun Run(string script)
	{
		return Run(script, NewPrefsFile());
	}

	public static PlayerRun Run(string script, string prefsFile)
	{
		string dll = Path.Combine(AppContext.BaseDirectory, "Player.dll");
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\" --prefs \"" + prefsFile + "\"");
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		info.WorkingDirectory = AppContext.BaseDirectory;
		using (Process p = Process.Start(info))
		{
			p.StandardInput.Write(script);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			PlayerRun run = new PlayerRun();
			run.output = output;
			run.prefsFile = prefsFile;
			return run;
		}
	}

	// The saved option as the prefs file holds it ("int\tKEY\tvalue" lines).
	public string Pref(string key)
	{
		foreach (string line in File.ReadAllLines(prefsFile))
		{
			string[] parts = line.Split('\t');
			if (parts[1] == key)
				return Uri.UnescapeDataString(parts[2]);
		}
		return null;
	}

	public string Option(string name)
	{
		return Pref("BRATARA_BLOCKS_OPTION_" + name);
	}
}

// The player started once in this test process, with prefs kept in memory.
public static class InProcess
{
	static bool _started;

	public static void Start()
	{
		if (_started)
			return;
		_started = true;
		Program.Start(null);
		Host.RunFrames(1);
	}
}
