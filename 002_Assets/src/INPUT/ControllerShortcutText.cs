/*
 * Shows the key or button bound to an action as a TextMesh label. The text refreshes one frame
 * after the object is enabled. If ControllerInput is not ready, the label creates it and retries
 * five frames later. The label is hidden when touch controls are off, or on mobile without a
 * joystick.
 */
using UnityEngine;

public class ControllerShortcutText : MonoBehaviour
{
	public ControllerInput.eAction		action;
	public bool							forSwitchedSide = false;
	
	protected int						delayedUpdate = 0;
	
	void Awake ()
	{
		TextMesh tm = GetComponent<TextMesh> ();
		if (tm == null) {
			return;
		}
		// clear when only created
		tm.text = string.Empty;
		GetComponent<Renderer>().enabled = false;
	}
	
	void OnEnable ()
	{
		delayedUpdate = 1;
	}

	void Update ()
	{
		if (delayedUpdate > 0) {
			delayedUpdate--;
			if (delayedUpdate == 0) {
				UpdateText ();
			}
		}
	}

	public void	UpdateText ()
	{
		TextMesh tm = GetComponent<TextMesh> ();
		if (tm == null) {
			return;
		}

		Renderer renderer = GetComponent<Renderer> ();
		if (MUI_data.Get (eCheck.TouchControls) == false
		    || (Platform.mobile && !Platform.editor && !ControllerInput.HaveAttachedJoystick ())
		   ) {
			tm.text = string.Empty;
			renderer.enabled = false;
		} else if (ControllerInput.IsCreated () == false) {
			ControllerInput.ForceCreate ();
			delayedUpdate = 5;
		} else {
			tm.text = ControllerInput.GetActionControlText (action);
			// Visible only on the side layout that matches the TouchLeft setting.
			renderer.enabled = forSwitchedSide == MUI_data.Get (eCheck.TouchLeft);
		}
	}
}
