/*
 * Boot script: Awake logs a line of build flags, initializes AntiCheat, sets the target frame rate
 * and disables screen sleep; Start waits one frame and then loads the menu scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;

public class StartApplication : MonoBehaviour
{
	public GameObject loadingText;
	public GameObject steamNotInitializedWindow;
	
	void Awake()
	{
		string buildSettings = string.Empty;
		buildSettings += " DISABLE_INAPPS=false";
		buildSettings += " DISABLE_ADS=false";
		buildSettings += " DISABLE_ANALYTICS=false";
		
		buildSettings += " UnityEngine.Analytics.PerformanceReporting.enabled=" + PerformanceReporting.enabled;
		
		Debug.Log(buildSettings);
		
		AntiCheat.Initialize();
		
		// WebGL keeps the default rate; desktop and Windows Store builds aim for 60 fps, all
		// others 30.
		if(Platform.webGL)
		{
			//do nothing
		}
		else if(Platform.winStore || Platform.winStandalone || Platform.macOsStandalone || Platform.linuxStandalone)
		{
			Application.targetFrameRate = 60;
		}
		else
		{
			Application.targetFrameRate = 30;
		}
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Start()
	{
		StartCoroutine(StartYielded());
	}
	
	public IEnumerator StartYielded()
	{
		yield return null;
		
		SceneManager.LoadScene("menu");
	}
	
	/// <summary>
	/// Application.Quit has no effect when running in the editor.
	/// </summary>
	public void OnClickConfirmSteamNotInitialized()
	{
		Application.Quit();
	}
}
