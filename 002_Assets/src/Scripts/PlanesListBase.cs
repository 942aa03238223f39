/*
 * Builds the base's plane shop grid as one cloned planeTag per shop plane that has a PlaneBody.
 * Each clone gets its owned PlayerPlane record through PlaneTagBase.SetPlane, and rows are three
 * wide. Building waits ten Update frames after Start, and later calls on enable destroy and
 * rebuild the grid.
 */
using UnityEngine;

public class PlanesListBase : MonoBehaviour {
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
		BuildButtons ();
	}
	
	public void BuildButtons () {
	  if (!ready) return;
	  if (buttons != null) {
	    foreach (GameObject button in buttons) {
	      if (button != null) Destroy (button);
	    }
	  }
    buttons = new GameObject[PlayerPlanes.GetShopPlanesCount ()];

		planeTag.SetActive (true);
		float y = 0;
		float x = 0;
    int i = 0;
		bool fromIAP = false;
		// Checks only the planes the player owns. fromIAP becomes true as soon as one of them came
		// from IAP.
		for (i = 0; i < Player.GetPlanesCount (); i++) { // bought only
		  PlayerPlane pp = Player.GetPlayerPlane (i);
		  if (pp != null && pp.fromIAP) { fromIAP = true; break; }
		}
    for (i = 0; i < buttons.Length; i++) {
      GameObject plane = PlayerPlanes.GetShopPlane (i);
      if (plane == null) { continue; }
      PlayerPlane playerPlane = Player.GetPlayerPlane (plane);
      // Unless Tutorial.ShowPlanesShop() is true or an IAP plane is owned, only the first two shop
      // entries are shown.
      if (!Tutorial.ShowPlanesShop () && i>1 && !fromIAP) break;
      PlaneBody pb = plane.GetComponent<PlaneBody> ();
      if (pb != null) {
        buttons[i] = Instantiate (planeTag, planeTag.transform.position + new Vector3 (x,-y,0)*MUI_data.scale,
                                  planeTag.transform.rotation);
        Vector3 scale = buttons[i].transform.localScale;
        buttons[i].transform.parent = planeTag.transform.parent;
        buttons[i].transform.localScale = scale;
        buttons[i].GetComponent<PlaneTagBase> ().SetPlane (playerPlane, plane);
        // copy box collider center/size !!!
        BoxCollider parentBox = planeTag.GetComponent<BoxCollider> ();
        BoxCollider bColl = buttons[i].GetComponent<BoxCollider> ();
        if (parentBox != null && bColl != null) {
          bColl.center = parentBox.center;
          bColl.size = parentBox.size;
        }
        // x steps through 0, 4.44 and 8.88; the next step, 13.32, exceeds 9 and wraps to a new row
        // 2.8 lower.
        x+=4.44f;
        if (x>9f) { x= 0; y+=2.8f; }
      }
    }
    // i is where the loop stopped, either the shop count or the tutorial cut-off. For example, 8
    // gives (8-3)/3 = 1 in integer division, so the size is 3.
    float size = Mathf.Max (0, (i-3)/3)*3f;
    // The scroll component is looked for on this object first, then on its children.
    MUI_Scroll sc = GetComponent<MUI_Scroll> ();
    if (sc == null) sc = GetComponentInChildren<MUI_Scroll> ();
    if (sc != null) {
      sc.SetSize (new Vector2 (0, size));
      sc.SetOffset (new Vector2 (0, size/2f));
      sc.ResetScroll ();
    }
		planeTag.SetActive (false);
	}
}
