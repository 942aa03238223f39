// Replacement for Rewired's Input Manager data: the game's actions (ControllerInput.eAction names) and the one
// keyboard and mouse maps they are read from. No joystick is mapped.
using UnityEngine;

namespace Rewired
{
	internal static class KeyboardMap
	{
		internal static InputAction[] NewActions()
		{
			return new InputAction[]
			{
				new InputAction("FlyHorizontal", "Fly Horizontal", "Right", "Left"),
				new InputAction("FlyVertical", "Fly Vertical", "Up", "Down"),
				new InputAction("Accelerate", "Accelerate", "", ""),
				new InputAction("LookBack", "Look Back", "", ""),
				new InputAction("Aim", "Aim", "", ""),
				new InputAction("ShootPrimary", "Shoot", "", ""),
				new InputAction("Shoot20mm", "Shoot 20mm", "", ""),
				new InputAction("SwitchGunBomb", "Switch Gun/Bomb", "", ""),
				new InputAction("LaunchRocket", "Launch Rocket", "", ""),
				new InputAction("DropTorpedo", "Drop Torpedo", "", ""),
				new InputAction("MissileView", "Missile View", "", ""),
				new InputAction("PlanesList", "Planes List", "", ""),
				new InputAction("NextPlane", "Next Plane", "", ""),
				new InputAction("Pause", "Pause", "", ""),
				new InputAction("Menu", "Menu", "", "")
			};
		}

		// action, key, Rewired's element name, contribution to the action's axis (+1 positive, -1 negative)
		internal static ActionElementMap[] NewKeyboardElements(ControllerMap map)
		{
			return new ActionElementMap[]
			{
				new ActionElementMap(map, "FlyHorizontal", KeyCode.D, "D", 1),
				new ActionElementMap(map, "FlyHorizontal", KeyCode.RightArrow, "Right Arrow", 1),
				new ActionElementMap(map, "FlyHorizontal", KeyCode.A, "A", -1),
				new ActionElementMap(map, "FlyHorizontal", KeyCode.LeftArrow, "Left Arrow", -1),
				new ActionElementMap(map, "FlyVertical", KeyCode.W, "W", 1),
				new ActionElementMap(map, "FlyVertical", KeyCode.UpArrow, "Up Arrow", 1),
				new ActionElementMap(map, "FlyVertical", KeyCode.S, "S", -1),
				new ActionElementMap(map, "FlyVertical", KeyCode.DownArrow, "Down Arrow", -1),
				new ActionElementMap(map, "Accelerate", KeyCode.LeftShift, "Left Shift", 1),
				new ActionElementMap(map, "LookBack", KeyCode.B, "B", 1),
				new ActionElementMap(map, "Aim", KeyCode.E, "E", 1),
				new ActionElementMap(map, "ShootPrimary", KeyCode.Space, "Space", 1),
				new ActionElementMap(map, "Shoot20mm", KeyCode.F, "F", 1),
				new ActionElementMap(map, "SwitchGunBomb", KeyCode.Tab, "Tab", 1),
				new ActionElementMap(map, "LaunchRocket", KeyCode.R, "R", 1),
				new ActionElementMap(map, "DropTorpedo", KeyCode.T, "T", 1),
				new ActionElementMap(map, "MissileView", KeyCode.V, "V", 1),
				new ActionElementMap(map, "PlanesList", KeyCode.L, "L", 1),
				new ActionElementMap(map, "NextPlane", KeyCode.N, "N", 1),
				new ActionElementMap(map, "Pause", KeyCode.P, "P", 1),
				new ActionElementMap(map, "Menu", KeyCode.Escape, "Escape", 1)
			};
		}

		internal static ActionElementMap[] NewMouseElements(ControllerMap map)
		{
			return new ActionElementMap[]
			{
				new ActionElementMap(map, "FlyHorizontal", "Mouse Horizontal"),
				new ActionElementMap(map, "FlyVertical", "Mouse Vertical"),
				new ActionElementMap(map, "ShootPrimary", KeyCode.Mouse0, "Left Mouse Button", 1),
				new ActionElementMap(map, "Aim", KeyCode.Mouse1, "Right Mouse Button", 1)
			};
		}
	}
}
