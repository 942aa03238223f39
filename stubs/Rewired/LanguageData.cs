// Replacement for Rewired's ControlMapper LanguageData: the texts of the controls setup screen in private string
// fields (ControllerInput instantiates a copy and overwrites them by reflection with its tRI<field> translations).
namespace Rewired.UI.ControlMapper
{
	public class LanguageData : UnityEngine.Object
	{
		private string _actionColumnLabel = "Actions";
		private string _keyboardColumnLabel = "Keyboard";
		private string _mouseColumnLabel = "Mouse";
		private string _controllerColumnLabel = "Controller";

		public LanguageData()
		{
			name = "LanguageData";
		}

		internal string actionColumnLabel { get { return _actionColumnLabel; } }

		internal string keyboardColumnLabel { get { return _keyboardColumnLabel; } }

		internal string mouseColumnLabel { get { return _mouseColumnLabel; } }

		internal string controllerColumnLabel { get { return _controllerColumnLabel; } }
	}
}
