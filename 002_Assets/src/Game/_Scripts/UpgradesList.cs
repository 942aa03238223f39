/*
 * Keeps the upgrade list matched to the selected plane. On a change, the cannon buttons follow the
 * plane's weapons and every child UpgradeButton refreshes.
 */
using UnityEngine;
using Rewired;

public class UpgradesList : MonoBehaviour
{
	public GameObject button20mm;
	public GameObject buttonCannon;
	GameObject plane;
	
	// Update is called once per frame
	public void Update ()
	{
		#region Initialization
		// The work runs only on frames where the current plane differs from the cached one.
		if (plane == PlayerPlanes.currentPlane) {
			return;
		}
		plane = PlayerPlanes.currentPlane;
		
		#endregion
		
		button20mm.SetActive (plane.GetComponent<Cannon20mm> () != null);
		buttonCannon.SetActive (plane.GetComponent<PlaneBody> ().cannon != null);
		
		UpgradeButton [] buttons = gameObject.GetComponentsInChildren<UpgradeButton> ();
		foreach (UpgradeButton b in buttons) {
			b.UpdatePlane ();
		}
		return;
	}
}
