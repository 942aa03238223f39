using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, time 0 and empty PlayerPrefs in a folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.echoLog = false;
		Host.Reset(dataPath);
		UnityEngine.Random.InitState(1234);
	}

	protected static void Frames(int n) { Host.Step(n, 1f / 30f); }

	protected static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	protected static bool Logged(string text) { return Host.log.Exists(l => l.Contains(text)); }

	public virtual void Dispose()
	{
		Host.Reset(dataPath);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
