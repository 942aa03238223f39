using UnityEngine;

public class UI_Transparency : MonoBehaviour {

private void OnEnable()
	{
		const float param = 0.8f;
		UnityEngine.Shader.SetGlobalFloat("_buttonAlpha", param);
	}


}
