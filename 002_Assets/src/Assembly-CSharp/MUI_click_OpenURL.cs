using UnityEngine;

// A link: the button opens its URL in the browser when clicked. "SetUrl" sets the URL of a link filled in code.
public class MUI_click_OpenURL : MonoBehaviour
{
	public string url = "";

	public void SetUrl(string newUrl)
	{
		url = newUrl;
	}

	public void Click()
	{
		if (url.Length > 0)
			Application.OpenURL(url);
	}
}
