using UnityEngine;

// Use this script to make GUI Controls respond when the Android back button is pressed
// Attach this script to GUI Buttons (in 3D space) that you want to respond to Android back button.
// The script will send a normal Click message to the specific button.

public class MUI_backButton : MonoBehaviour {
	public int soundNum;
	
	/// <summary>
	/// Shared by all instances, so each key press is handled only by the first instance whose
	/// Update runs in that frame.
	/// </summary>
	protected static float handledBackTime=0f;
	
	void Update ()
	{
		if (MUI_Input.backKeyCode != KeyCode.None)
		{
			// get Android back button press
			if (Input.GetKeyDown(MUI_Input.backKeyCode))
			{
				// in case this is the second MUI_backButton that is responding, return if already active
				if (handledBackTime == Time.unscaledTime) return;
				
				handledBackTime = Time.unscaledTime;
				
				// get a list of all back button script on level. search for frontmost gameObject (lowest z value)
				MUI_backButton[] bbList = FindObjectsOfType(typeof(MUI_backButton)) as MUI_backButton[];
				// Buttons at z 10000 or beyond are never chosen.
				float zMin = 10000;
				
				MUI_backButton bbActive = null;
				for (int i = 0; i < bbList.Length ; i++)
				{
					if (bbList[i].gameObject.activeInHierarchy)
					{
						if (bbList[i].gameObject.transform.position.z < zMin)
						{
							zMin = bbList[i].gameObject.transform.position.z;
							bbActive = bbList[i];
						}
					}
				}
				
				// send the Click message to the back button
				if (bbActive != null)
				{
					// A soundNum of -1 or lower plays no sound.
					if (bbActive.soundNum>-1) MUI_Sound.Play(bbActive.soundNum);
					
					// SendMessage requires a receiver, so a button without a Click method logs an
					// error.
					bbActive.gameObject.SendMessage("Click");
				}
			}
		}
	}
}
