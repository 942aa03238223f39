// Replacement for Rewired's InputAction: an action of the game with its descriptive names, kept in the private
// fields ControllerInput overwrites by reflection with translated texts.
namespace Rewired
{
	public class InputAction
	{
		private string _name;
		private string _descriptiveName;
		private string _positiveDescriptiveName;
		private string _negativeDescriptiveName;

		internal InputAction(string name, string descriptiveName, string positiveDescriptiveName, string negativeDescriptiveName)
		{
			_name = name;
			_descriptiveName = descriptiveName;
			_positiveDescriptiveName = positiveDescriptiveName;
			_negativeDescriptiveName = negativeDescriptiveName;
		}

		internal string name { get { return _name; } }

		public string positiveDescriptiveName { get { return _positiveDescriptiveName; } }

		public string negativeDescriptiveName { get { return _negativeDescriptiveName; } }
	}
}
