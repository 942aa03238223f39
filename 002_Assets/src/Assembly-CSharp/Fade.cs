using UnityEngine;
using UnityEngine.SceneManagement;

// Full-screen fader: Out() darkens the screen before a scene loads, the next scene fades in again.
// Its object is made on first use and lives across scenes; the loading hint is kept in text.
public class Fade : MonoBehaviour
{
	public static string text = string.Empty;
	public static float fadeInTime = 0.5f;

	private static Fade instance;
	private static float val;
	private static float speed;
	private static int hint;

	public Renderer screen;

	private static void Create()
	{
		if (instance != null)
			return;
		GameObject go = new GameObject("Fade");
		instance = go.AddComponent<Fade>();
		DontDestroyOnLoad(go);
	}

	public void Awake()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	public void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		if (instance == this)
			instance = null;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (val > 0f)
			speed = -1f / fadeInTime;
	}

	public static void Out(float seconds)
	{
		Create();
		ChangeHint();
		if (seconds <= 0f)
			val = 1f;
		speed = seconds > 0f ? 1f / seconds : 0f;
	}

	public static bool IsFadingIn()
	{
		return speed < 0f && val > 0f;
	}

	// 0 = clear .. 1 = black
	public static float GetVal()
	{
		return val;
	}

	public static void ChangeHint()
	{
		int count = 0;
		while (Trl.Has("tLoadingHint" + (count + 1)))
			count++;
		if (count == 0)
			return;
		int n = Random.Range(0, count);
		if (count > 1 && n == hint)
			n = (n + 1) % count;
		hint = n;
		text = Trl.Get("tLoadingHint" + (n + 1));
	}

	public void Update()
	{
		val = Mathf.Clamp01(val + speed * Time.unscaledDeltaTime);
		if (val == 0f && speed < 0f)
			speed = 0f;
		if (screen != null)
		{
			screen.enabled = val > 0f;
			Color c = screen.material.color;
			c.a = val;
			screen.material.color = c;
		}
	}
}
