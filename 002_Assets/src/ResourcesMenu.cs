using UnityEngine;

// The resources window of the base: isOpen while it is shown (the tutorial waits on it).
public class ResourcesMenu : MonoBehaviour {

	public static bool isOpen = false;

	public void OnEnable ()
	{
		isOpen = true;
	}
	
	public void OnDisable ()
	{
		isOpen = false;
	}
}
