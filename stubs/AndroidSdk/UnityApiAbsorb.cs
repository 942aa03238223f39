// Stand-in for the ad SDK's Java class com.sdkUnity.UnityApiAbsorb. A requested video plays to its end at once and
// answers handleResult("1") to the handle object. Video icons are rectangles it remembers: centre at x%, y% of the
// screen from its top left (as Android lays out views), w x h pixels of the SDK's 1280x720 screen scaled to the
// screen; checkVideoIconClick hit-tests a touch as Unity reports it (pixels from the bottom left). Dialogs are logged.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidSdk
{
	[JavaClass("com.sdkUnity.UnityApiAbsorb")]
	public static class UnityApiAbsorb
	{
		static string handleName = string.Empty;
		static readonly Dictionary<string, Rect> icons = new Dictionary<string, Rect>();

		public static void init(UnityPlayerActivity activity)
		{
		}

		public static void setHandleName(UnityPlayerActivity activity, string name)
		{
			handleName = name;
		}

		public static void showVideo(UnityPlayerActivity activity, string position)
		{
			Debug.Log("UnityApiAbsorb.showVideo " + position + ": played to the end");
			UnityPlayerBridge.UnitySendMessage(handleName, "handleResult", "1");
		}

		public static void showExitDialog(UnityPlayerActivity activity, string message)
		{
			Debug.Log("UnityApiAbsorb.showExitDialog: " + message);
		}

		public static void showAlertDialog(string message)
		{
			Debug.Log("UnityApiAbsorb.showAlertDialog: " + message);
		}

		public static void shareFb(UnityPlayerActivity activity)
		{
			Debug.Log("UnityApiAbsorb.shareFb");
		}

		public static void showVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
		{
			float scale = Screen.height / 720f;
			float width = w * scale, height = h * scale;
			icons[imgName] = new Rect(Screen.width * x / 100f - width / 2f, Screen.height * y / 100f - height / 2f, width, height);
		}

		public static void hiddenVideoIcon()
		{
			icons.Clear();
		}

		// the large icons are the pop-ups
		public static void hiddenLargeIcon()
		{
			List<string> names = new List<string>(icons.Keys);
			foreach (string name in names)
				if (name.Contains("pop")) icons.Remove(name);
		}

		public static bool checkVideoIconClick(float x, float y)
		{
			float top = Screen.height - y;
			foreach (Rect icon in icons.Values)
				if (x >= icon.x && x <= icon.x + icon.width && top >= icon.y && top <= icon.y + icon.height) return true;
			return false;
		}
	}
}
