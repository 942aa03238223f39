// Stand-in for Unity's SceneManager: LoadScene takes effect at the end of the frame, destroys the scene's objects
// (not DontDestroyOnLoad ones) and raises sceneLoaded. Scenes are Unity files that are not in the repo: the host
// or a test subscribed to sceneLoaded builds what a scene would hold.
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0 }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene active = new Scene { name = "" };

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName)
		{
			Debug.Log("Loading scene " + sceneName);
			PlayerLoop.pendingScene = sceneName;
		}

		internal static void Loaded(string sceneName)
		{
			active = new Scene { name = sceneName };
			Debug.Log("Scene loaded: " + sceneName);
			if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
		}

		internal static void Reset() { active = new Scene { name = "" }; sceneLoaded = null; }
	}
}
