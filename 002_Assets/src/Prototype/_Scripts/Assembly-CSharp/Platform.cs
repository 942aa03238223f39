/*
 * Every property is evaluated again on each read. Mobile combines android and iOS, and
 * keyboardAvailable, useIAP and google derive from those two, so in the editor, where
 * Application.platform reports an editor value, mobile is false and a keyboard counts as
 * available.
 */
using UnityEngine;

// Build flags: this is the Android (Google Play) build, so the flags follow Application.platform.
public static class Platform
{
	/// <summary>
	/// The Unicode no-break space character.
	/// </summary>
	public static string str0xA0 = "\u00A0";

	public static bool android { get { return Application.platform == RuntimePlatform.Android; } }
	public static bool iOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
	public static bool mobile { get { return android || iOS; } }
	public static bool editor { get { return Application.isEditor; } }
	public static bool webGL { get { return Application.platform == RuntimePlatform.WebGLPlayer; } }
	public static bool macOsStandalone { get { return Application.platform == RuntimePlatform.OSXPlayer; } }
	public static bool winStandalone { get { return Application.platform == RuntimePlatform.WindowsPlayer; } }
	public static bool linuxStandalone { get { return Application.platform == RuntimePlatform.LinuxPlayer; } }
	/// <summary>
	/// Only the x86 Windows Store player value matches here.
	/// </summary>
	public static bool winStore { get { return Application.platform == RuntimePlatform.WSAPlayerX86; } }
	public static bool nintendoSwitch { get { return Application.platform == RuntimePlatform.Switch; } }
	public static bool console { get { return nintendoSwitch; } }
	public static bool winPhone { get { return false; } }
	public static bool keyboardAvailable { get { return !mobile; } }

	// Store of this build
	public static bool google { get { return android; } }
	/// <summary>
	/// From here on, the store flags other than useIAP are fixed constants rather than platform
	/// checks.
	/// </summary>
	public static bool amazonAppstore { get { return false; } }
	public static bool amazonUnderground { get { return false; } }
	public static bool steam { get { return false; } }
	public static bool facebook { get { return false; } }
	public static bool useIAP { get { return mobile; } }
	public static bool paidGame { get { return false; } }
	public static bool testVersionWithoutSaves { get { return false; } }
}
