/*
 * Handles the start-game message. On mobile, before any mission is finished, it swaps the main
 * screen for the joystick screen. Otherwise it fades out for one second, then loads Intro if no
 * mission is finished yet, or base if one is.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class ShowJoystickMenu : MonoBehaviour
{
    public GameObject mainScreen;
    public GameObject joysticScreen;
    /// <summary>
    /// Set once loading begins, so repeated start messages cannot run a second fade and scene load.
    /// </summary>
    bool loading;

	void Start () 
    {
        loading = false;
	}

    void OnStartGame()
    {
        if (loading) return;
        if (Platform.mobile && Player.finishedMissions < 1)
        {
            mainScreen.SetActive(false);
            joysticScreen.SetActive(true);
        }
        else StartCoroutine(OnStartGameYielded());
    }

    IEnumerator OnStartGameYielded()
    {
        if (!loading)
        {
            loading = true;
            Fade.Out(1.0f);
            yield return new WaitForSeconds(1.0f);
            
            if (Player.finishedMissions < 1)
                SceneManager.LoadScene("Intro");
            else SceneManager.LoadScene("base");
        }
    }
}
