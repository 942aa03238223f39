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
				new InputAction(0, "FlyHorizontal", true, "Fly Horizontal", "Right", "Left"),
				new InputAction(1, "FlyVertical", true, "Fly Vertical", "Up", "Down"),
				new InputAction(2, "Accelerate", false, "Accelerate", "", ""),
				new InputAction(3, "LookBack", false, "Look Back", "", ""),
				new InputAction(4, "Aim", false, "Aim", "", ""),
				new InputAction(5, "ShootPrimary", false, "Shoot", "", ""),
				new InputAction(6, "Shoot20mm", false, "Shoot 20mm", "", ""),
				new InputAction(7, "SwitchGunBomb", false, "Switch Gun/Bomb", "", ""),
				new InputAction(8, "LaunchRocket", false, "Launch Rocket", "", ""),
				new InputAction(9, "DropTorpedo", false, "Drop Torpedo", "", ""),
				new InputAction(10, "MissileView", false, "Missile View", "", ""),
				new InputAction(11, "PlanesList", false, "Planes List", "", ""),
				new InputAction(12, "NextPlane", false, "Next Plane", "", ""),
				new InputAction(13, "Pause", false, "Pause", "", ""),
				new InputAction(14, "Menu", false, "Menu", "", "")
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
