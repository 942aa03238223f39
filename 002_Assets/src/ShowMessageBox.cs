/*
 * Opens a message box, in the mechanic's style when mechanic is set. It shows either the
 * translated text key or, in plane mode, the current plane body's translated description.
 */
using UnityEngine;

public class ShowMessageBox : MonoBehaviour
{
	public bool	mechanic;
	public bool plane;
	public string text = string.Empty;
	public string radioText = string.Empty;

	public void Click () 
    {
		if(plane==true) {
			// This text is already translated, so it is shown as is and not passed through Trl
			// again.
			text = Trl.Get(PlayerPlanes.planeBody.myName+"_D");
			// Dive bombers get one more translated line after a newline.
			if(PlayerPlanes.planeBody.GetComponent<BombBay>()!=null && PlayerPlanes.planeBody.GetComponent<BombBay>().diveBomber) {
				text = text + "\n" + Trl.Get("tDiveBomberInfo");
			}
			if (mechanic)
				MessageBox.ShowMechanic(text);
			else MessageBox.Show(text);
			return;
		}
        if (mechanic)    
            MessageBox.ShowMechanic(Trl.Get(text));
        else MessageBox.Show(Trl.Get(text));
	}
}
