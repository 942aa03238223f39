// The start: does the Unity player's part for the first scene. It creates the first scene's objects, then runs
// frames on the Unity stand-in until Application.Quit or the frame limit; the log (scene loads included) is printed.
// Usage: dotnet run --project examples/Start [-- --frames N] [--server URL] [--cloud URL]
// --server: the config server the GameConfig object downloads from (default: this machine, port 8085).
// --cloud: the cloud-save server ServerWWW posts to (CloudSave_Config.URLtoServer; default: none).
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int frames = 90;
		string server = "http://127.0.0.1:8085/Warplanes/Android";
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
			if (args[i] == "--server") server = args[i + 1];
			if (args[i] == "--cloud") CloudSave_Config.URLtoServer = args[i + 1];
		}

		GameObject start = new GameObject("StartApplication");
		start.AddComponent<StartApplication>();
		GameObject config = new GameObject("GameConfig");
		config.SetActive(false);
		config.AddComponent<GameConfig>().serverUrl = server;
		config.SetActive(true);

		// frames run at the player's pace, so downloads have the time they take
		for (int i = 0; i < frames && !Host.quitRequested; i++)
		{
			Host.Step(1f / 30f);
			System.Threading.Thread.Sleep(33);
		}
		Console.WriteLine("Stopped after " + Time.frameCount + " frames" + (Host.quitRequested ? " (Application.Quit)" : "") + "; target frame rate " + Application.targetFrameRate);
		return 0;
	}
}
