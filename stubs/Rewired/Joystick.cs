// Replacement for Rewired's Joystick: the vibration capabilities ControllerInput asks about. No joystick is
// ever attached here (a device: not rebuilt), so no instance is made.
namespace Rewired
{
	public class Joystick
	{
		internal Joystick() { }

		public bool supportsVibration { get { return false; } }

		public int vibrationMotorCount { get { return 0; } }
	}
}
