using UnityEngine;

// The barracks: a row a pilot of the profile (PilotTag, built from its row template), the recruit buttons and the
// seat button, which puts the picked pilot (TrainButton.pilot) into the hangar's current plane.
public class PilotsList : MonoBehaviour {
	public GameObject pilotTag;
	private GameObject[] buttons;

	public void OnEnable () {
		BuildButtons ();
	}

	public void BuildButtons () {
		if (buttons != null) {
			foreach (GameObject button in buttons) {
				if (button != null) Destroy (button);
			}
		}
		buttons = new GameObject[Player.GetPilotsCount ()];

		pilotTag.SetActive (true);
		for (int i = 0; i < buttons.Length; i++) {
			buttons[i] = Instantiate (pilotTag, pilotTag.transform.position + new Vector3 (0,-i,0)*2.2f*MUI_data.scale,
			                          pilotTag.transform.rotation);
			Vector3 scale = buttons[i].transform.localScale;
			buttons[i].transform.parent = pilotTag.transform.parent;
			buttons[i].transform.localScale = scale;
			buttons[i].GetComponent<PilotTag> ().SetPilot (Player.GetPilot (i));
		}
		float size = Mathf.Max (0, buttons.Length-4)*2.5f;
		MUI_Scroll sc = GetComponentInChildren<MUI_Scroll> ();
		if (sc != null) {
			sc.SetSize (new Vector2 (0, size));
			sc.SetOffset (new Vector2 (0, size/2f));
			sc.ResetScroll ();
		}
		pilotTag.SetActive (false);
	}

	// a recruit button: its parameter is the skill (ePilotSkill) of the new pilot
	public void Recruit (int skill) {
		if (Player.GetPilotsCount () >= Player.pilotsInBarrack * Player.structures[(int)eBuilding.barracks]) {
			MessageBox.Show (Trl.Get ("t_NotEnoughBarracks"));
			return;
		}
		Pilot p = new Pilot ();
		p.Init ((ePilotSkill)skill);
		if (Player.GetSilver () < p.RecruitPrice ()) {
			Radio.MessageBase ("NoSilver");
			MessageBox.Show (Trl.Get ("t_NoSilver"));
			return;
		}
		Player.AddSilver (-p.RecruitPrice ());
		Player.AddPilot (p);
		Radio.Message (eRadio.pilotRecruited);
		Player.Save ();
		BuildButtons ();
	}

	// the seat button: the picked pilot, if not wounded, leaves its plane for the first empty seat of the hangar's plane
	public void Seat () {
		Pilot p = TrainButton.pilot;
		PlayerPlane plane = PlayerPlanes.playerPlane;
		if (p == null || p.IsWounded ()) return;
		int seat = plane.GetPilotIndex (-1);
		if (seat < 0) return;
		p.RemoveFromPlane ();
		plane.SetPilot (seat, Player.GetPilotIndex (p));
		Player.Save ();
		BuildButtons ();
	}
}
