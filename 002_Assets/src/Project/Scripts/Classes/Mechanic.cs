using UnityEngine;

// The base mechanic: looks after the player's damaged planes.
public static class Mechanic {

	/// <summary>
	/// A plane counts as damaged by its state or by IsDamaged(). Player.FixAll uses the same test,
	/// so after FixAll this returns 0.
	/// </summary>
	public static int GetDamagedPlanesCount() {
		int count = 0;
		foreach (PlayerPlane pp in Player.planes) {
			if (pp != null && (pp.state == (int)ePlaneState.damaged || pp.IsDamaged())) {
				count++;
			}
		}
		return count;
	}

	// At the end of a won mission: when no plane of the player comes back damaged (the same test as
	// PlaneSteering.ApplyPlanesHP, which then gives Player.expForNotDamagedPlanes), the mechanic says so.
	public static void ShowNoDamagedPlanesText() {
		if (!Tutorial.IsFinished()) {
			return;
		}
		PlaneBody[] planes = PlaneSteering.GetPlanes();
		if (planes != null) {
			for (int i = 0; i < planes.Length; i++) {
				if (planes[i] == null || planes[i].GetPlayerPlane() == null) {
					continue;
				}
				Hull h = planes[i].GetComponent<Hull>();
				// The hull test covers only the planes of the finished flight; planes left damaged
				// in the base are checked next.
				if (h != null && h.GetDamage() > 0.25f) {
					return;
				}
			}
		}
		// Any damaged plane in the base also keeps the mechanic quiet.
		if (GetDamagedPlanesCount() > 0) {
			return;
		}
		Debug.Log("Mechanic: no damaged planes");
		MessageBox.ShowMechanic(Trl.Get("t_MechanicNoDamagedPlanesToRepair"));
	}
}
