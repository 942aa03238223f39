/*
 * Every 1.213 seconds, copies the menucamera slider value into the global shader float
 * _buttonAlpha for as long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class ButtonsAlpha : MonoBehaviour {

	// Use this for initialization
	public void Start () {
	
		StartCoroutine(Idle());
		
	}
	
	public IEnumerator Idle()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.213f);
			
			Shader.SetGlobalFloat("_buttonAlpha", MUI_data.GetFloat(eSlider.menucamera));
		}
	}
}
