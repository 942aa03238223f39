// Stand-in for Unity's Input: keyboard, mouse, touches, tilt and orientation as the host sets them
// (Host.SetKey, SetTouches, SetMouse, SetAcceleration); GetKeyDown is true in the frame after the key went down.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Tab = 9, Escape = 27, Space = 32,
		A = 97, B = 98, D = 100, E = 101, F = 102, L = 108,
		N = 110, P = 112, R = 114, S = 115, T = 116, V = 118, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		LeftShift = 304,
		Mouse0 = 323, Mouse1 = 324
	}

	public enum TouchPhase { Began = 0, Moved = 1 }

	public enum DeviceOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
		static Touch[] touchList = new Touch[0];
		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		public static DeviceOrientation deviceOrientation { get; internal set; }

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static int touchCount { get { return touchList.Length; } }

		public static Touch GetTouch(int index) { return touchList[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			return downFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down == held.Contains(key)) return;
			if (down) { held.Add(key); downFrame[key] = Time.frameCount + 1; }
			else held.Remove(key);
		}

		internal static void SetTouches(Touch[] list) { touchList = list ?? new Touch[0]; }

		internal static void Reset()
		{
			held.Clear();
			downFrame.Clear();
			touchList = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
			deviceOrientation = DeviceOrientation.LandscapeLeft;
		}
	}
}
