// Replacement for Rewired's InputAction: an action of the game with its descriptive names, kept in the private
// fields ControllerInput overwrites by reflection with translated texts.
namespace Rewired
{
	public class InputAction
	{
		private int _id;
		private string _name;
		private bool _isAxis;
		private string _descriptiveName;
		private string _positiveDescriptiveName;
		private string _negativeDescriptiveName;

		internal InputAction(int id, string name, bool isAxis, string descriptiveName, string positiveDescriptiveName, string negativeDescriptiveName)
		{
			_id = id;
			_name = name;
			_isAxis = isAxis;
			_descriptiveName = descriptiveName;
			_positiveDescriptiveName = positiveDescriptiveName;
			_negativeDescriptiveName = negativeDescriptiveName;
		}

		internal int id { get { return _id; } }

		internal string name { get { return _name; } }

		internal bool isAxis { get { return _isAxis; } }

		internal string descriptiveName { get { return _descriptiveName; } }

		public string positiveDescriptiveName { get { return _positiveDescriptiveName; } }

		public string negativeDescriptiveName { get { return _negativeDescriptiveName; } }
	}
}
