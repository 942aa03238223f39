// The start: does the Unity player's part for the first scene. It creates the first scene's objects, then runs
// frames on the Unity stand-in until Application.Quit or the frame limit; the log (scene loads included) is printed.
// Usage: dotnet run --project examples/Start [-- --frames N]
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		int frames = 90;
		for (int i = 0; i + 1 < args.Length; i++)
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);

		GameObject start = new GameObject("StartApplication");
		start.AddComponent<StartApplication>();

		Host.Step(frames, 1f / 30f);
		Console.WriteLine("Stopped after " + Time.frameCount + " frames" + (Host.quitRequested ? " (Application.Quit)" : "") + "; target frame rate " + Application.targetFrameRate);
		return 0;
	}
}
