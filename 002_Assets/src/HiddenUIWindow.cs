using UnityEngine;
using System.Collections.Generic;

// A window shown while the in-game UI is hidden (menus opened over a paused mission)
public class HiddenUIWindow : MonoBehaviour
{
	static List<HiddenUIWindow> shown = new List<HiddenUIWindow>();

	public void OnEnable()
	{
		if(!shown.Contains(this))
			shown.Add(this);
	}

	public void OnDisable()
	{
		shown.Remove(this);
	}

	public static bool IsVisible()
	{
		for(int i = shown.Count - 1; i >= 0; i--)
		{
			if(shown[i] == null)
				shown.RemoveAt(i);
			else if(shown[i].gameObject.activeInHierarchy)
				return true;
		}
		return false;
	}
}
