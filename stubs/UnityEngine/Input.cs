// Stand-in for Unity's Input: keyboard, mouse, touches, tilt and orientation as the host sets them
// (Host.SetKey, SetTouches, SetMouse, SetAcceleration); GetKeyDown is true in the frame after the key went down.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum DeviceOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, FaceUp = 5, FaceDown = 6 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();
		static Touch[] touchList = new Touch[0];
		public static Vector3 mousePosition { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		public static DeviceOrientation deviceOrientation { get; internal set; }
		public static bool multiTouchEnabled = true;

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }

		public static int touchCount { get { return touchList.Length; } }

		public static Touch GetTouch(int index) { return touchList[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyDown(KeyCode key)
		{
			int frame;
			return downFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			int frame;
			return upFrame.TryGetValue(key, out frame) && frame == Time.frameCount;
		}

		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }

		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down == held.Contains(key)) return;
			if (down) { held.Add(key); downFrame[key] = Time.frameCount + 1; }
			else { held.Remove(key); upFrame[key] = Time.frameCount + 1; }
		}

		internal static void SetTouches(Touch[] list) { touchList = list ?? new Touch[0]; }

		internal static void Reset()
		{
			held.Clear();
			downFrame.Clear();
			upFrame.Clear();
			touchList = new Touch[0];
			mousePosition = acceleration = Vector3.zero;
			deviceOrientation = DeviceOrientation.LandscapeLeft;
		}
	}
}
