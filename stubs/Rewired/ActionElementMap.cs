// Replacement for Rewired's ControllerType, ControllerMap and ActionElementMap: a controller's map and the binding
// of one of its elements (a key, a mouse button or a mouse axis) to an action, read from the UnityEngine.Input stand-in.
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
		readonly bool axis;

		internal ActionElementMap(ControllerMap map, string actionName, KeyCode key, string identifierName, int axisContribution)
		{
			this.map = map;
			this.actionName = actionName;
			this.key = key;
			this.identifierName = identifierName;
			this.axisContribution = axisContribution;
		}

		// a mouse axis: Rewired reads its movement, which the stand-in's mouse (a position only) does not report;
		// ControllerInput steers from the mouse position when this element is mapped
		internal ActionElementMap(ControllerMap map, string actionName, string identifierName)
		{
			this.map = map;
			this.actionName = actionName;
			this.identifierName = identifierName;
			axis = true;
		}

		public ControllerMap controllerMap { get { return map; } }

		public string elementIdentifierName { get { return identifierName; } }

		internal bool isAxisElement { get { return axis; } }

		internal bool IsActive() { return !axis && Input.GetKey(key); }

		internal bool WentDown() { return !axis && Input.GetKeyDown(key); }
	}
}
