// Stand-in for Unity's Application, Screen, Display, Cursor, QualitySettings and RenderSettings: recorded values.
// The platform is Android (this is the Android build); Quit asks the host to stop and saves PlayerPrefs; OpenURL is logged.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17, WSAPlayerX86 = 18, Switch = 32 }

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional }

	public static class Application
	{
		/// <summary>
		/// This is a writable field fixed to Android at start, which Reset puts back. Unity's
		/// platform is a read-only property that reports the running platform.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		static string dataPath;
		internal static bool quitRequested;

		public static bool isEditor { get { return false; } }

		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			quitRequested = true;
			PlayerPrefs.Save();
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

		internal static void Reset(string persistentDataPath)
		{
			dataPath = persistentDataPath;
			quitRequested = false;
			targetFrameRate = -1;
			platform = RuntimePlatform.Android;
			systemLanguage = SystemLanguage.English;
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static bool fullScreen = true;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		/// <summary>
		/// -2 is Unity's SleepTimeout.SystemSetting, which the SleepTimeout class here does not
		/// declare.
		/// </summary>
		public static int sleepTimeout = -2;
		public static Resolution[] resolutions = { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } };

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public class Display
	{
		public static Display[] displays = { new Display() };

		/// <summary>
		/// These follow Screen, so SetResolution changes them here. Unity's systemWidth and
		/// systemHeight give the display's native resolution.
		/// </summary>
		public int systemWidth { get { return Screen.width; } }
		public int systemHeight { get { return Screen.height; } }
	}

	public enum CursorLockMode { None = 0, Confined = 2 }

	public static class Cursor
	{
		public static CursorLockMode lockState;
	}

	public static class QualitySettings
	{
		public static string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		static int level = 3;

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = Color.gray;
	}
}
