using UnityEngine;

// A row of the barracks' pilots list (PilotsList): the pilot's name, portrait and state. A click picks the pilot:
// the training panel shows and trains it, the barracks' seat button seats it.
public class PilotTag : MonoBehaviour {
	public TextMesh tName;
	public TextMesh tState;
	public Renderer portrait;
	public GameObject training;
	private Pilot pilot;

	public void SetPilot (Pilot p) {
		pilot = p;
		tName.text = p.GetName ();
		tState.text = Trl.Get ("tPilotState_" + (int)p.GetState ());
		portrait.material = p.GetMaterial ();
	}

	public void Click () {
		TrainButton.pilot = pilot;
		training.SetActive (true);
		foreach (TrainButton button in training.GetComponentsInChildren<TrainButton> ()) {
			button.Print ();
		}
	}
}
