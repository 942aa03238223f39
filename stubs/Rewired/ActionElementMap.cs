// Replacement for Rewired's ControllerType, ControllerMap and ActionElementMap: a controller's map and the binding
// of one of its elements (here a keyboard key) to an action, read from the UnityEngine.Input stand-in.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard = 0,
		Mouse = 1,
		Joystick = 2
	}

	public class ControllerMap
	{
		readonly ControllerType type;
		internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

		internal ControllerMap(ControllerType type)
		{
			this.type = type;
		}

		public ControllerType controllerType { get { return type; } }
	}

	public class ActionElementMap
	{
		readonly ControllerMap map;
		readonly string identifierName;
		internal readonly string actionName;
		internal readonly KeyCode key;
		internal readonly int axisContribution;

		internal ActionElementMap(ControllerMap map, string actionName, KeyCode key, string identifierName, int axisContribution)
		{
			this.map = map;
			this.actionName = actionName;
			this.key = key;
			this.identifierName = identifierName;
			this.axisContribution = axisContribution;
		}

		public ControllerMap controllerMap { get { return map; } }

		public string elementIdentifierName { get { return identifierName; } }

		// a key is a button element: it never maps to an axis element
		internal bool isAxisElement { get { return false; } }

		internal bool IsActive() { return Input.GetKey(key); }

		internal bool WentDown() { return Input.GetKeyDown(key); }
	}
}
