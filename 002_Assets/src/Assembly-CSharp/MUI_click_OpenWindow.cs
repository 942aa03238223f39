using UnityEngine;

// A base menu button: a click opens its window and closes the base's other windows
public class MUI_click_OpenWindow : MonoBehaviour
{
	public GameObject window;

	public void Click()
	{
		if (BaseMenu.instance != null)
		{
			foreach (GameObject w in BaseMenu.instance.baseWindows)
			{
				if (w != null && w != window)
					w.SetActive(false);
			}
		}
		if (window != null)
			window.SetActive(true);
	}
}
