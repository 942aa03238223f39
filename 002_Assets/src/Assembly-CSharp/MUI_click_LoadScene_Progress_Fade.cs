using UnityEngine;

/// <summary>
/// Loads a scene after a fade out.
/// </summary>

public class MUI_click_LoadScene_Progress_Fade : MonoBehaviour {
	public string sceneName = "";
	public float fadeTime = 1f;
	
	/// <summary>
	/// Uses the shared loader, so a click while a load is pending does nothing.
	/// </summary>
	public void Click() {
		MUI_click_LoadScene_Fade.LoadScene(sceneName, fadeTime);
	}
}
