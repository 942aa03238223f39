using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene, time 0 and empty PlayerPrefs in a folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	/// <summary>
	/// The tests share static state, so they run one at a time and each gets its own prefs folder.
	/// </summary>
	protected GameTest()
	{
		// GAME_TEST_LOG=1 echoes the game's log.
		Host.echoLog = Environment.GetEnvironmentVariable("GAME_TEST_LOG") == "1";
		Host.Reset(dataPath);
		// A fixed seed makes the random-driven outcomes repeat from run to run.
		UnityEngine.Random.InitState(1234);
		// the chosen language, the config and the settings are the program's, not a test's
		Restart(typeof(Trl), typeof(GameConfig), typeof(MUI_data));
	}

	/// <summary>
	/// Each frame is 1/30 s; Frames(30) is one game second.
	/// </summary>
	protected static void Frames(int n) { Host.Step(n, 1f / 30f); }

	protected static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	// A new start of the program: the static state of these classes back to its initial values
	protected static void Restart(params Type[] types)
	{
		foreach (Type type in types)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly)
					f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (type.TypeInitializer == null)
				continue;
			// run the static initializers again (reflection's TypeInitializer.Invoke does not)
			DynamicMethod rerun = new DynamicMethod("Restart" + type.Name, null, Type.EmptyTypes, type.Module, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
	}

	protected static bool Logged(string text) { return Host.log.Exists(l => l.Contains(text)); }

	public virtual void Dispose()
	{
		Host.Reset(dataPath);
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}
