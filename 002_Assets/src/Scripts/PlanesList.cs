/*
 * Builds the in-flight list of the player's planes from PlaneSteering.GetPlanes, then sizes the
 * scroll area to fit. Each non-null plane gets a cloned planeTag row, stacked 2.2 × MUI_data.scale
 * apart. Building starts after ten Update frames following Start; OnEnable calls before then only
 * send the radio message. Later rebuilds destroy the old rows first.
 */
using UnityEngine;

public class PlanesList : MonoBehaviour {
	public GameObject planeTag;
	private bool ready;
	private int stepsToBeReady;
	private GameObject[] buttons;
	
	public void Start () {
		planeTag.SetActive (false);
		ready = false;
		stepsToBeReady = 10;
	}
	
	private void Update () {
		if (stepsToBeReady>0) {
			stepsToBeReady--;
			if (stepsToBeReady==0) {
				ready = true;
				BuildButtons ();
			}
		}
	}
	
	public void OnEnable () {
		Radio.Message (eRadio.readyForOrders);
		BuildButtons ();
	}
	
	public void BuildButtons () {
	  if (!ready) return;
	  if (buttons != null) {
	    foreach (GameObject button in buttons) {
	      if (button != null) Destroy (button);
	    }
	  }
    PlaneBody[] pb = PlaneSteering.GetPlanes ();
    buttons = new GameObject[pb.Length];

		// The template is switched on so the clones start active, and switched off again at the
		// end.
		planeTag.SetActive (true);
    int i = 0, j=0;
    for (i = 0; i<pb.Length; i++) {
      PlaneBody plane = pb[i];
      // A null plane leaves an empty slot and does not advance j, so the visible rows stay
      // contiguous.
      if (plane == null) { continue; }
      buttons[i] = Instantiate (planeTag, planeTag.transform.position + new Vector3 (0,-j,0)*2.2f*MUI_data.scale,
                                planeTag.transform.rotation);
      j++;
      Vector3 scale = buttons[i].transform.localScale;
      buttons[i].transform.parent = planeTag.transform.parent;
      buttons[i].transform.localScale = scale;
      buttons[i].SendMessage ("SetPlane", plane);
    }
    // Four rows fit without scrolling, and each extra row adds 2.5. For example, six planes give a
    // size of 5.
    float size = Mathf.Max (0, j-4)*2.5f;
    MUI_Scroll sc = GetComponentInChildren<MUI_Scroll> ();
    if (sc != null) {
      sc.SetSize (new Vector2 (0, size));
      sc.SetOffset (new Vector2 (0, size/2f));
      sc.ResetScroll ();
    }
		planeTag.SetActive (false);
	}
}
