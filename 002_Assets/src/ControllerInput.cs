/*
 * Wraps one Rewired player behind static queries for flight, weapon and menu actions, and also
 * handles controller detection, on-screen key labels, the ControlMapper setup screen and rumble.
 * The static methods all work through one registered instance, and most of them first load the
 * "INPUT/ControllerInput" resource prefab if no instance exists. The player and ControlMapper are
 * looked up only in a delayed start coroutine, so until then queries return zero, false or an
 * empty string. Localization writes translated strings into private fields by reflection and can
 * be rerun on a language change. GetFlyVector switches between joystick axes and a mouse-position
 * fallback.
 */
using System;
using System.Reflection;
using System.Collections;
using UnityEngine;
using Rewired;
using Rewired.UI.ControlMapper;

public class ControllerInput : MonoBehaviour
{
	/// <summary>
	/// Each name is also used, through ToString, as the Rewired action name and as part of the
	/// "tAI_" translation keys, so renaming a member requires the same rename in the Rewired action
	/// setup.
	/// </summary>
	public enum eAction
	{
		FlyHorizontal,
		FlyVertical,
		Accelerate,
		LookBack,
		Aim,
		ShootPrimary,
		Shoot20mm,
		SwitchGunBomb,
		LaunchRocket,
		DropTorpedo,
		MissileView,
		PlanesList,
		NextPlane,
		Pause,
		Menu,
	}
	
	
	private static int playerId = 0;
	
	/// <summary>
	/// Only the first created component is registered here; every static method reads input through
	/// it.
	/// </summary>
	private static ControllerInput instance = null;
	
	private Rewired.Player rplayer = null;
	private ControlMapper controlMapper = null;
	/// <summary>
	/// Kept from the first localization pass so that later passes copy the untranslated language
	/// data rather than an already translated copy.
	/// </summary>
	private LanguageData langDataOrg = null;
	
	bool isEnabled = true;
	
	/// <summary>
	/// True while the fly vector may fall back to the mouse position; GetFlyVector clears it when a
	/// joystick drives a fly axis.
	/// </summary>
	bool useMouseInput = false;
	/// <summary>
	/// Unscaled time; while it lies in the future, GetFlyVector keeps pushing it one second ahead
	/// and checks whether mouse steering should come back.
	/// </summary>
	float nextCheckRevertMouseInput = 0f;
	System.Action callbackAfterClosed = null;

	void Awake()
	{
		// A second component does not replace the registered one, and OnDestroy clears the
		// reference only for the registered one.
		if (instance == null) {
			instance = this;
		}
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}
	
	/// <summary>
	/// Relies on the prefab's Awake registering the instance during Instantiate; the player itself
	/// is still null until StartYielded has run.
	/// </summary>
	static void CheckCreateFromPrefab()
	{
		if (instance == null) {
			// instantiate prefab
			Instantiate(Resources.Load("INPUT/ControllerInput"));
		}
	}
	
	void Start()
	{
		StartCoroutine (StartYielded ());
	}

	IEnumerator StartYielded ()
	{
		// Two frames pass before the Rewired player and ControlMapper are fetched, and IsCreated
		// stays false until then.
		for (int i = 0; i < 2; i++) {
			yield return null;
		}
		rplayer = ReInput.players.GetPlayer(playerId);
		
		ControlMapper[] objs = GameObject.FindObjectsOfType<ControlMapper>();
		if (objs != null && objs.Length > 0) {
			controlMapper = objs[0];
		}

		UpdateLocalization ();

		// Desktop builds and the editor allow mouse steering; mobile and console builds outside
		// the editor also drop keyboard and mouse from the player, so only joysticks map.
		if ((!Platform.mobile && !Platform.console) || Platform.editor) {
			useMouseInput = true;
		} else {
			useMouseInput = false;
			if (rplayer != null) {
				rplayer.controllers.hasKeyboard = false;
				rplayer.controllers.hasMouse = false;
			}
		}
	}
	
	/// <summary>
	/// Returns early without a ControlMapper, which also skips the action-name translation further
	/// down.
	/// </summary>
	void UpdateLocalization ()
	{
		if (controlMapper == null) {
			return;
		}
		// translate ControlMapper
		{
			if (langDataOrg == null) {
				langDataOrg = controlMapper.language;
			}
			// Translates a clone, so the original asset in langDataOrg keeps its source strings.
			LanguageData langData = (LanguageData)Instantiate(langDataOrg);
			
			Type argDataType = typeof(LanguageData);
			FieldInfo[]	fieldInfos = argDataType.GetFields (BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo fieldInfo in fieldInfos) {
				// string field
				if (fieldInfo.FieldType == typeof(string)) {
					// Every private string field of LanguageData is looked up under "tRI" plus its
					// field name, and fields without a translation keep the cloned value.
					string fname = "tRI" + fieldInfo.Name;
					if (Trl.Has(fname)) {
						fieldInfo.SetValue(langData, Trl.Get(fname));
					}
				}
			}

			controlMapper.language = langData;
		}
		// translate Rewired actions 
		Type inputActionType = typeof(Rewired.InputAction);
		// These private Rewired fields are found by name, and if any of the three is missing, no
		// action name is translated.
		FieldInfo da_field = inputActionType.GetField ("_descriptiveName", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo dap_field = inputActionType.GetField ("_positiveDescriptiveName", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo dan_field = inputActionType.GetField ("_negativeDescriptiveName", BindingFlags.NonPublic | BindingFlags.Instance);
		if (da_field != null && dap_field != null && dan_field != null) {
			foreach (eAction action in Enum.GetValues(typeof(eAction))) {
				InputAction ia = ReInput.mapping.GetAction(action.ToString());
				if (ia != null) {
					string itemName = "tAI_" + action.ToString();
					if (Trl.Has(itemName)) {
						da_field.SetValue(ia, Trl.Get(itemName));
					}
					// Positive and negative names are replaced only when the action already has
					// one, for example the _Pos and _Neg halves of an axis.
					if (ia.positiveDescriptiveName.Length > 0) {
						itemName = "tAI_" + action.ToString() + "_Pos";
						if (Trl.Has(itemName)) {
							dap_field.SetValue(ia, Trl.Get(itemName));
						}
					}
					if (ia.negativeDescriptiveName.Length > 0) {
						itemName = "tAI_" + action.ToString() + "_Neg";
						if (Trl.Has(itemName)) {
							dan_field.SetValue(ia, Trl.Get(itemName));
						}
					}
				}
			}
		}
	}
	
	public static void OnChangedLanguage ()
	{
		if (instance != null) {
			instance.UpdateLocalization();
		}
	}
	
	/// <summary>
	/// True only after the start coroutine has obtained the Rewired player.
	/// </summary>
	public static bool IsCreated()
	{
		if (instance != null && instance.rplayer != null) {
			return true;
		} else {
			return false;
		}
	}
	
	public static void SetEnabled(bool enabled)
	{
		CheckCreateFromPrefab();
		if (instance == null) {
			return;
		}
		instance.isEnabled = enabled;
	}
	
	public static void ForceCreate()
	{
		CheckCreateFromPrefab();
	}

	public static bool HaveAttachedMouse()
	{
		CheckCreateFromPrefab();
		if (instance == null || instance.isEnabled == false || instance.rplayer == null) {
			return false;
		}
		if (instance.rplayer.controllers.hasMouse == false) {
			return false;
		}
		return true;
	}
	
	public static bool HaveAttachedMouseWithMappedFlySteering()
	{
		CheckCreateFromPrefab();
		if (instance == null || instance.isEnabled == false || instance.rplayer == null) {
			return false;
		}
		if (instance.rplayer.controllers.hasMouse == false) {
			return false;
		}
		// A mouse counts only if an enabled axis map binds at least one of the two fly axes.
		if ((instance.rplayer.controllers.maps.GetFirstAxisMapWithAction(ControllerType.Mouse, eAction.FlyHorizontal.ToString(), true) != null)
		    || (instance.rplayer.controllers.maps.GetFirstAxisMapWithAction(ControllerType.Mouse, eAction.FlyVertical.ToString(), true) != null)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Unlike most queries here, this one does not create the prefab, so it returns false before an
	/// instance exists.
	/// </summary>
	public static bool HaveAttachedJoystick()
	{
		if (instance == null || instance.isEnabled == false || instance.rplayer == null) {
			return false;
		}
		if (instance.rplayer.controllers.joystickCount == 0) {
			return false;
		}
		return true;
	}
	
	public static bool HaveAttachedJoystickWithMappedFlySteering()
	{
		if (HaveAttachedJoystick() == false) {
			return false;
		}
		if ((instance.rplayer.controllers.maps.GetFirstAxisMapWithAction(ControllerType.Joystick, eAction.FlyHorizontal.ToString(), true) != null)
		    || (instance.rplayer.controllers.maps.GetFirstAxisMapWithAction(ControllerType.Joystick, eAction.FlyVertical.ToString(), true) != null)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only the first joystick is checked, matching the motor lookup in StartVibration.
	/// </summary>
	public static bool HaveAttachedJoystickSupportingVibration()
	{
		if (HaveAttachedJoystick() == false) {
			return false;
		}
		if (instance.rplayer.controllers.Joysticks[0].supportsVibration == false) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns the label of the binding for an action, or an empty string when nothing is bound or
	/// the ControlMapper is absent.
	/// </summary>
	public static string GetActionControlText(eAction action)
	{
		CheckCreateFromPrefab();
		if (instance == null || instance.isEnabled == false || instance.controlMapper == null) {
			return string.Empty;
		}
		
		// use controller with higher attachment priority
		ActionElementMap aem = null;
		// Joystick ranks above mouse, and mouse above keyboard; unknown types rank like the
		// keyboard. Because the comparison is strict, the first map found wins a tie.
		int maxPriority = -1;
		foreach (ActionElementMap map in instance.rplayer.controllers.maps.ElementMapsWithAction(action.ToString(), true)) {
			int p;
			switch (map.controllerMap.controllerType) {
			case ControllerType.Keyboard:
				p = 0;
				break;
			case ControllerType.Mouse:
				p = 1;
				break;
			case ControllerType.Joystick:
				p = 2;
				break;
			default:
				p = 0;
				break;
			}
			if (p > maxPriority) {
				maxPriority = p;
				aem = map;
			}
		}
		
		if (aem == null) {
			return string.Empty;
		}
		
		if (aem.elementIdentifierName.Length == 0) {
			return string.Empty;
		}
		
		string s = TranslateControlKeyName(aem.elementIdentifierName);
		return s;
	}
	
	/// <summary>
	/// Translates each '+'-separated part of a binding name through "tKeyName_" keys and keeps
	/// untranslated parts as they are. For example, "Left Shift + A" splits into "Left Shift " and
	/// " A", which are looked up as tKeyName_LeftShift and tKeyName_A.
	/// </summary>
	public static string TranslateControlKeyName (string keyname)
	{
		if (keyname.Length == 0) {
			return keyname;
		}
		
		string ret;
		
		string[] keyComponents = keyname.Split(new char[] {'+'});
		int keyCompCount = keyComponents.Length;
		// A trailing empty part means the key itself is '+'. For example, "Ctrl++" splits into
		// "Ctrl", "" and "", and is rejoined as "Ctrl" and "+"; a bare "+" stays "+".
		if (keyCompCount > 1 && keyComponents[keyCompCount - 1] == string.Empty) {
			keyComponents[keyCompCount - 2] += '+';
			keyCompCount -= 1;
		}
		
		ret = string.Empty;
		for (int i = 0; i < keyCompCount; i++) {
			if (ret.Length > 0) {
				ret += "+";
			}
			
			string itemName = "tKeyName_" + keyComponents[i].Replace(" ", String.Empty);
			// The length test also keeps the indexing below from running on an empty part.
			if (keyComponents[i].Length > 0 && Trl.Has(itemName)) {
				
				string s = Trl.Get(itemName);
				// Spaces around the source part are put back around the translation, so " A" stays
				// separated from the '+' before it.
				if (keyComponents[i][0] == ' ') {
					s = " " + s;
				}
				if (keyComponents[i][keyComponents[i].Length-1] == ' ') {
					s += " ";
				}
				
				ret += s;
			} else {
				ret += keyComponents[i];
			}
		}
		
		return ret;
	}
	/// <summary>
	/// Returns false when the setup screen cannot open. Otherwise it stores the callback to run
	/// once when the screen closes.
	/// </summary>
	public static bool OpenControlsSetup (System.Action callbackAfterClosed)
	{
		CheckCreateFromPrefab();
		if (instance == null || instance.isEnabled == false || instance.controlMapper == null) {
			return false;
		}

		// Outside the editor, mobile and console builds hide the keyboard and mouse pages,
		// matching the controllers that StartYielded removed.
		if (Platform.mobile || Platform.console) {
			if (!Platform.editor) {
				instance.controlMapper.showKeyboard = false;
				instance.controlMapper.showMouse = false;
			}
		}

		instance.callbackAfterClosed = callbackAfterClosed;
		// The handler unsubscribes itself on close, so each open adds exactly one subscription.
		instance.controlMapper.onScreenClosed += instance.onControlMapperScreenClosed;
		instance.controlMapper.Open ();
		return true;
	}

	protected void onControlMapperScreenClosed ()
	{
		instance.controlMapper.onScreenClosed -= onControlMapperScreenClosed;
		if (callbackAfterClosed != null) {
			callbackAfterClosed();
			callbackAfterClosed = null;
		}
	}
	
	/// <summary>
	/// Returns the horizontal and vertical fly axes. When mouse input is active, an unbound or idle
	/// axis is replaced by the mouse position relative to the screen centre.
	/// </summary>
	public static Vector2 GetFlyVector()
	{
		CheckCreateFromPrefab();
		if (instance == null || instance.isEnabled == false || instance.rplayer == null) {
			return new Vector2(0f, 0f);
		}
		
		float h = instance.rplayer.GetAxis(eAction.FlyHorizontal.ToString());
		float v = instance.rplayer.GetAxis(eAction.FlyVertical.ToString());
		
		if (instance.useMouseInput) {
			// Any nonzero axis that comes from a joystick turns mouse steering off and starts the
			// one-second recheck timer.
			if ((h != 0f && instance.rplayer.IsCurrentInputSource(eAction.FlyHorizontal.ToString(), ControllerType.Joystick))
			    || (v != 0f && instance.rplayer.IsCurrentInputSource(eAction.FlyVertical.ToString(), ControllerType.Joystick))) {
				instance.useMouseInput = false;
				instance.nextCheckRevertMouseInput = Time.unscaledTime + 1f;
			}
		}
		
		// While the timer is in the future, each call moves it one second ahead. Mouse steering
		// returns once no joystick has a fly axis mapped.
		if (instance.nextCheckRevertMouseInput > Time.unscaledTime) {
			instance.nextCheckRevertMouseInput = Time.unscaledTime + 1f;
			if (HaveAttachedJoystickWithMappedFlySteering() == false) {
				instance.useMouseInput = true;
			}
		}
		
		if (instance.useMouseInput) {
			bool flyHnAct = (instance.rplayer.controllers.maps.GetFirstAxisMapWithAction(ControllerType.Mouse, eAction.FlyHorizontal.ToString(), true) != null);
			bool flyVnAct = (instance.rplayer.controllers.maps.GetFirstAxisMapWithAction(ControllerType.Mouse, eAction.FlyVertical.ToString(), true) != null);
			float aspect = Screen.width * 1f / Screen.height;
			// Scales by screen height, so vertical spans -1 to 1 and horizontal spans ±aspect
			// before clamping. For example, on 1920x1080 the centre pixel (960,540) gives (0,0),
			// and x=1920 gives 1.78, which is clamped to 1.
			Vector3 mui = Input.mousePosition * 2f / Screen.height + new Vector3(-aspect, -1f, 0);
			if (flyHnAct && h == 0f) {
				h = Mathf.Clamp(mui.x, -1f, 1f);
			}
			if (flyVnAct && v == 0f) {
				v = Mathf.Clamp(mui.y, -1f, 1f);
			}
		}
		
		return new Vector2(h, v);
	}
	
	/// <summary>
	/// Reports true on every frame the button is held, which is used for continuous actions such as
	/// firing.
	/// </summary>
	protected static bool GetActionButtonHold (eAction action)
	{
		CheckCreateFromPrefab();
		if (instance == null || instance.isEnabled == false || instance.rplayer == null) {
			return false;
		}
		return instance.rplayer.GetButton(action.ToString());
	}
	
	/// <summary>
	/// Reports true only on the frame the button is pressed, which is used for one-shot actions
	/// such as switching or launching.
	/// </summary>
	protected static bool GetActionButtonDown (eAction action)
	{
		CheckCreateFromPrefab();
		if (instance == null || instance.isEnabled == false || instance.rplayer == null) {
			return false;
		}
		return instance.rplayer.GetButtonDown(action.ToString());
	}
	
	public static bool GetAccelerate()
	{
		return GetActionButtonHold (eAction.Accelerate);
	}
	
	public static bool GetLookBack()
	{
		return GetActionButtonHold (eAction.LookBack);
	}

	public static bool GetAim()
	{
		return GetActionButtonHold (eAction.Aim);
	}

	public static bool GetShootPrimary()
	{
		return GetActionButtonHold (eAction.ShootPrimary);
	}

	public static bool GetShoot20mm ()
	{
		return GetActionButtonHold (eAction.Shoot20mm);
	}

	public static bool GetSwitchGunBomb()
	{
		return GetActionButtonDown (eAction.SwitchGunBomb);
	}

	public static bool GetLaunchRocket()
	{
		return GetActionButtonDown (eAction.LaunchRocket);
	}

	public static bool GetDropTorpedo()
	{
		return GetActionButtonDown (eAction.DropTorpedo);
	}
	
	public static bool GetMissileView()
	{
		return GetActionButtonDown (eAction.MissileView);
	}

	public static bool GetPlanesList()
	{
		return GetActionButtonDown (eAction.PlanesList);
	}

	public static bool GetNextPlane()
	{
		return GetActionButtonDown (eAction.NextPlane);
	}
	
	public static bool GetPause()
	{
		return GetActionButtonDown(eAction.Pause);
	}

	public static bool GetMenu ()
	{
		return GetActionButtonDown (eAction.Menu);
	}
	
	/// <summary>
	/// Does nothing if vibration feedback is off, the level is zero or below, or the first joystick
	/// cannot vibrate.
	/// </summary>
	protected static void StartVibration (int motorIndex, float level, float time)
	{
		if (MUI_data.Get(eCheck.VibrationFeedback) == false) {
			return;
		}
		if (level <= 0f) {
			return;
		}
		if (HaveAttachedJoystickSupportingVibration() == false) {
			return;
		}
		// Clamps to the last motor. For example, index 1 on a joystick with one motor becomes 0.
		motorIndex = Mathf.Min (motorIndex, instance.rplayer.controllers.Joysticks[0].vibrationMotorCount - 1);
		instance.rplayer.SetVibration (motorIndex, level, time, false);
	}
	
	/// <summary>
	/// Per-event rumble settings; each group gives the motor index, the strength and the duration
	/// in seconds passed to SetVibration.
	/// </summary>
	static float hitVibrationLevel = 0.8f;
	static int hitVibrationMotorIndex = 0;
	static float hitVibrationTime = 0.2f;
	public static void OnPlaneHit ()
	{
		StartVibration (hitVibrationMotorIndex, hitVibrationLevel, hitVibrationTime);
	}

	public static void OnPlaneShoot ()
	{
	}

	static float shoot20mmVibrationLevel = 0.5f;
	static int shoot20mmVibrationMotorIndex = 1;
	static float shoot20mmVibrationTime = 0.1f;
	public static void OnPlaneShoot20mm ()
	{
		StartVibration (shoot20mmVibrationMotorIndex, shoot20mmVibrationLevel, shoot20mmVibrationTime);
	}

	static float bombVibrationLevel = 1f;
	static int bombVibrationMotorIndex = 1;
	static float bombVibrationTime = 0.2f;
	public static void OnPlaneDropBomb ()
	{
		StartVibration (bombVibrationMotorIndex, bombVibrationLevel, bombVibrationTime);
	}
	
	static float rocketVibrationLevel = 1f;
	static int rocketVibrationMotorIndex = 1;
	static float rocketVibrationTime = 0.2f;
	public static void OnPlaneLaunchRocket ()
	{
		StartVibration (rocketVibrationMotorIndex, rocketVibrationLevel, rocketVibrationTime);
	}

	static float torpedoVibrationLevel = 1f;
	static int torpedoVibrationMotorIndex = 1;
	static float torpedoVibrationTime = 0.2f;
	public static void OnPlaneDropTorpedo ()
	{
		StartVibration (torpedoVibrationMotorIndex, torpedoVibrationLevel, torpedoVibrationTime);
	}
}
