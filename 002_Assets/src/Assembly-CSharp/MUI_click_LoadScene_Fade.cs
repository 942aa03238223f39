using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads a scene after a fade out.
/// 
/// Requirements:
/// - Button with click event that handles activation of this script
/// 
/// Varivables:
/// - fadeTime - duration of the fade out before the scene is loaded
/// 
/// Dependent Objects:
/// - fadeLoad - a duplicate script that carries the loading activities
/// 
/// Dependent Code:
/// - Fade.cs
/// </summary>

public class MUI_click_LoadScene_Fade : MonoBehaviour {

	public string 	sceneName = "";
	public float 	fadeTime = 1f;

	/// <summary>
	/// The loader currently in flight. While it is set, LoadScene refuses new requests, so only one
	/// scene load runs at a time.
	/// </summary>
	static MUI_click_LoadScene_Fade fadeLoad;

	bool load = false;
	float startTime = 0;

	public static bool IsLoading() {
		if (fadeLoad) {
			return true;
		}
		return false;
	}

	public static bool LoadScene(string _sceneName, float _fadeTime) {
		if (IsLoading()) {
			return false;
		}
		// Time must run, or Time.time never passes startTime + fadeTime and the scene never loads.
		PauseManager.SetTimeScale (1f);
		GameObject go = new GameObject("Loading scene " + _sceneName);
		fadeLoad = go.AddComponent<MUI_click_LoadScene_Fade>();
		fadeLoad.sceneName = _sceneName;
		fadeLoad.fadeTime = _fadeTime;
		fadeLoad.load = true;
		return true;
	}

	public void Click() {
		LoadScene(sceneName, fadeTime);
	}

	void Start() {
		startTime = Time.time;
		if (load) {
			Fade.Out(fadeTime);
		}
	}

	void OnDestroy() {
		// Only the active loader clears the slot, so destroying a button's own instance leaves
		// another pending load in place.
		if (fadeLoad == this) {
			fadeLoad = null;
		}
	}
	
	void Update() {
		if (load) {
            if(Time.timeScale == 0)
            {
                PauseManager.SetTimeScale(1);
            }
            
			// The scene loads once fadeTime seconds have passed since Start. For example, started
			// at 10 with a fade of 1, it loads on the first frame after 11.
			if (startTime + fadeTime < Time.time) {
				SceneManager.LoadScene(sceneName);
			}
		}
	}

}
