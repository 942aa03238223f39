// Stand-in host API: what the Unity player does that no Unity API exposes. The game never calls it; the start
// example and the tests do: step frames with a fixed deltaTime, register prefabs and assets under a Resources
// path, make prefab (asset) objects that do not run, set input, read the log, and reset between runs.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly List<string> log = new List<string>();
		public static bool echoLog = true;

		public static bool quitRequested { get { return Application.quitRequested; } }

		public static void Step(float deltaTime) { PlayerLoop.Frame(deltaTime); }

		public static void Step(int frames, float deltaTime)
		{
			for (int i = 0; i < frames && !Application.quitRequested; i++) PlayerLoop.Frame(deltaTime);
		}

		public static GameObject NewPrefab(string name) { return new GameObject(name, false); }

		public static GameObject NewPrefabChild(GameObject parent, string name)
		{
			GameObject child = new GameObject(name, false);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }

		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }

		public static void SetMouse(Vector3 position) { Input.mousePosition = position; }

		public static void SetAcceleration(Vector3 tilt) { Input.acceleration = tilt; }

		public static void RegisterAsset(string resourcesPath, Object asset) { Resources.Register(resourcesPath, asset); }

		public static void Reset(string persistentDataPath)
		{
			PlayerLoop.Clear();
			Resources.Clear();
			Time.Reset();
			Application.Reset(persistentDataPath);
			PlayerPrefs.Reload();
			// the player starts with the screen and quality the game saved
			Screen.SetResolution(PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920), PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080), PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 1) != 3);
			QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("UnityGraphicsQuality", 3));
			Input.Reset();
			SceneManager.Reset();
			log.Clear();
		}
	}
}
