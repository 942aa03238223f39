/*
 * Applies a nation color scheme for area type type to the player's plane and saves.
 */
using UnityEngine;

public class ColorSchemeButton : MonoBehaviour {
	
	public int type;

	void Start () {
	}

	void Click () {
		int colorID = ChangeMaterial.GetNationAreaColor((eNation)Player.GetNation(), type);
		PlayerPlanes.playerPlane.colorID = colorID;
		// Clearing colorSetup lets the new colorID take effect.
		PlayerPlanes.playerPlane.colorSetup = null;
		PlayerPlanes.currentPlane.SendMessage("SetColorID", PlayerPlanes.playerPlane.colorID);
		
		Player.Save();
	}
}
