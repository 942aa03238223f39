/*
 * While enabled, sets the static isOpen flag for other code to read. Enabling also asks for a
 * delayed full-screen ad and a silver-coin ad icon whose callback adds 500 silver.
 */
using UnityEngine;

public class StructuresMenu : MonoBehaviour {

	public static bool isOpen = false;

	public void OnEnable ()
	{
		Debug.Log("+++ StructuresMenu.OnEnable : ");
		AdVedioCallBack.Instance.ShowDelayFullScreen("13");

		AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.silverCoins);
		AdVedioCallBack.Instance.SetCallback(() =>
		{
			string msg = "Get 500 silver coins!";
			Adunion4Unity.Instance.Toast(msg);

			Player.AddSilver(500);
		});

		isOpen = true;
	}
	
	public void OnDisable ()
	{
		isOpen = false;
	}
}
