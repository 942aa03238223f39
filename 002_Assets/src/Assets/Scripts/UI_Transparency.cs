/*
 * Sets the global shader float _buttonAlpha to 0.8 on enable.
 */
using UnityEngine;

public class UI_Transparency : MonoBehaviour {

private void OnEnable()
	{
		Shader.SetGlobalFloat("_buttonAlpha", 0.8f);
	}


}
