// Replacement for Rewired's Player: reads the game's actions from the keyboard map (KeyboardMap) through the
// UnityEngine.Input stand-in. The keyboard and the mouse are assigned unless the game unassigns them; no joystick
// is attached.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		public class ControllerHelper
		{
			public class MapHelper
			{
				readonly ControllerHelper controllers;

				internal MapHelper(ControllerHelper controllers)
				{
					this.controllers = controllers;
				}

				/// <summary>
				/// skipDisabledMaps is ignored in both lookups of MapHelper. Every assigned
				/// keyboard or mouse map is searched, while Rewired passes over disabled maps when
				/// the flag is true.
				/// </summary>
				public ActionElementMap GetFirstAxisMapWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps)
				{
					foreach (ControllerMap map in controllers.AssignedMaps())
					{
						if (map.controllerType != controllerType) continue;
						foreach (ActionElementMap aem in map.elementMaps)
							if (aem.actionName == actionName && aem.isAxisElement) return aem;
					}
					return null;
				}

				public IEnumerable<ActionElementMap> ElementMapsWithAction(string actionName, bool skipDisabledMaps)
				{
					List<ActionElementMap> result = new List<ActionElementMap>();
					foreach (ControllerMap map in controllers.AssignedMaps())
						foreach (ActionElementMap aem in map.elementMaps)
							if (aem.actionName == actionName) result.Add(aem);
					return result;
				}
			}

			readonly ControllerMap keyboardMap = new ControllerMap(ControllerType.Keyboard);
			readonly ControllerMap mouseMap = new ControllerMap(ControllerType.Mouse);
			readonly List<Joystick> joysticks = new List<Joystick>();
			readonly MapHelper mapHelper;

			internal ControllerHelper()
			{
				keyboardMap.elementMaps.AddRange(KeyboardMap.NewKeyboardElements(keyboardMap));
				mouseMap.elementMaps.AddRange(KeyboardMap.NewMouseElements(mouseMap));
				mapHelper = new MapHelper(this);
				hasKeyboard = true;
				hasMouse = true;
			}

			public bool hasKeyboard { get; set; }

			public bool hasMouse { get; set; }

			public int joystickCount { get { return joysticks.Count; } }

			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

			public MapHelper maps { get { return mapHelper; } }

			internal List<ControllerMap> AssignedMaps()
			{
				List<ControllerMap> list = new List<ControllerMap>();
				if (hasKeyboard) list.Add(keyboardMap);
				if (hasMouse) list.Add(mouseMap);
				return list;
			}
		}

		readonly int playerId;
		readonly ControllerHelper controllerHelper = new ControllerHelper();

		internal Player(int id)
		{
			playerId = id;
		}

		internal int id { get { return playerId; } }

		public ControllerHelper controllers { get { return controllerHelper; } }

		public float GetAxis(string actionName)
		{
			if (!Known(actionName)) return 0f;
			float value = 0f;
			foreach (ControllerMap map in controllerHelper.AssignedMaps())
				foreach (ActionElementMap aem in map.elementMaps)
					if (aem.actionName == actionName && aem.IsActive()) value += aem.axisContribution;
			return Mathf.Clamp(value, -1f, 1f);
		}

		public bool GetButton(string actionName)
		{
			if (!Known(actionName)) return false;
			foreach (ControllerMap map in controllerHelper.AssignedMaps())
				foreach (ActionElementMap aem in map.elementMaps)
					if (aem.actionName == actionName && aem.IsActive()) return true;
			return false;
		}

		public bool GetButtonDown(string actionName)
		{
			if (!Known(actionName)) return false;
			bool down = false;
			foreach (ControllerMap map in controllerHelper.AssignedMaps())
				foreach (ActionElementMap aem in map.elementMaps)
				{
					if (aem.actionName != actionName) continue;
					if (aem.WentDown()) down = true;
					else if (aem.IsActive()) return false; // held already by another element
				}
			return down;
		}

		public bool IsCurrentInputSource(string actionName, ControllerType controllerType)
		{
			if (!Known(actionName)) return false;
			foreach (ControllerMap map in controllerHelper.AssignedMaps())
			{
				if (map.controllerType != controllerType) continue;
				foreach (ActionElementMap aem in map.elementMaps)
					if (aem.actionName == actionName && aem.IsActive()) return true;
			}
			return false;
		}

		public void SetVibration(int motorIndex, float motorLevel, float duration, bool stopOtherMotors)
		{
			// vibration drives the motors of the player's joysticks: none is attached
		}

		static bool Known(string actionName)
		{
			if (ReInput.mapping.GetAction(actionName) != null) return true;
			Debug.LogError("Rewired: No Action exists with the name " + actionName + ".");
			return false;
		}
	}
}
