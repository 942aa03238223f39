using UnityEngine;

// Use this script to auto-rotate the screen.
// Attach the script to one of your parent gameObjects. It works with prefabs.
// The script is configured to rotate the screen to support landscape mode. Devices can rotate between landscape right and landscape left modes.
// Configure the public variables of the script to change which modes are allowed.

public class MUI_AutoRotation : MonoBehaviour {

	DeviceOrientation orientation;
	
	// if set to true, this mode will be allowed
	public bool portrait;
	// if set to true, this mode will be allowed
	public bool portraitUpsideDown;
	// if set to true, this mode will be allowed
	public bool landscapeRight = true;
	// if set to true, this mode will be allowed
	public bool landscapeLeft = true;
	
	public void  Start () {

		string name = gameObject.name;
		Transform t = transform.parent;
		
		while (t != null)
		{
			name = t.gameObject.name + "/" + name;
			
			t = t.parent;
		}
		
		// Logs the object's full hierarchy path, e.g. Root/Menu/Rotator.
		Debug.LogError("autoRotation on object " + name);
		
		// Survives scene loads, so the rotation keeps working across scenes.
		DontDestroyOnLoad(gameObject);
		
		AdjustOrientation();
	}
	
	public void Update ()  {
		
		// Acts only on a change. FaceUp, FaceDown and Unknown are remembered but switch nothing.
		if (orientation != Input.deviceOrientation)
		{
			AdjustOrientation();
		}		
	}
	
	public void AdjustOrientation()
	{
		orientation = Input.deviceOrientation;
		
		switch (orientation)
		{
			// A mode that is not allowed leaves the screen as it is.
			case DeviceOrientation.LandscapeLeft : if (landscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) Screen.orientation = ScreenOrientation.LandscapeLeft; break;
			case DeviceOrientation.LandscapeRight : if (landscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) Screen.orientation = ScreenOrientation.LandscapeRight; break;
			case DeviceOrientation.Portrait : if (portrait && Screen.orientation != ScreenOrientation.Portrait) Screen.orientation = ScreenOrientation.Portrait; break;
			case DeviceOrientation.PortraitUpsideDown : if (portraitUpsideDown && Screen.orientation != ScreenOrientation.PortraitUpsideDown) Screen.orientation = ScreenOrientation.PortraitUpsideDown; break;
		}
	}
}
