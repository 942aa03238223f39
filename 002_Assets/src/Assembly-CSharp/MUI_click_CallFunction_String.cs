using UnityEngine;

// Calls a function with a string parameter on the target object when the button is clicked (e.g. a language
// button of the main menu calls SetLanguage("de")). "SetParam" sets the parameter of a button made in code.
public class MUI_click_CallFunction_String : MonoBehaviour
{
	public GameObject target;
	public string functionName = "";
	public string param = "";

	public void SetParam(string p)
	{
		param = p;
	}

	public void Click()
	{
		target.SendMessage(functionName, param);
	}
}
