/*
 * Fills one row of the in-flight plane list and turns presses on that row into orders. SetPlane
 * stores the plane and notes whether the player is steering it. It shows the plane's name, hull
 * damage and icon, then calls UpdateColors. UpdateColors picks the status text and which buttons
 * are visible. PressButton indexes 0 to 2 toggle attacks on planes, vehicles and structures, 3
 * sends the plane to reload, 4 gives the player control and 5 sends it home. Each press ends with
 * UpdateColors.
 */
using UnityEngine;

public class PlaneTag : MonoBehaviour {
	public TextMesh tn;
	public TextMesh ts;
	public GameObject[] buttons;
	public Renderer hp;
	public Renderer portrait;
	public Transform selector;
	private PlaneBody planeBody;
	private AIPilot aiPilot;
	private bool isPlayer;
	/// <summary>
	/// Green marks an attack toggle that is on, and grey one that is off.
	/// </summary>
	private static Color green = new Color (0.6f, 1f, 0.6f, 1f);
  private static Color grey = new Color (0.7f, 0.7f, 0.7f, 1f);
	
	public void SetPlane (PlaneBody pb) {
		planeBody = pb;
		isPlayer = PlaneSteering.GetPlane() == planeBody;
		tn.text = pb.GetPlaneName();
		if (isPlayer) tn.text += ' ' + Trl.Get ("tActivePlane");
		if (isPlayer) tn.color = Color.white;
		ts.text = string.Empty;

		Hull h = pb.gameObject.GetComponent<Hull>();
		if (h != null) {
		  hp.material.SetFloat("_progress", h.GetDamage ());
		}
		portrait.material.SetTexture("_MainTex", pb.icon);
		aiPilot = planeBody.gameObject.GetComponent<AIPilot>();

	  UpdateColors ();
	}

	public void UpdateColors () {
	  // Button 4 is dimmed grey on AI-flown rows and is white with zero alpha on the player's row.
	  buttons[4].GetComponent<Renderer>().material.SetColor ("_Color", 
	                !isPlayer? new Color (0.4f, 0.4f, 0.4f, 1f) : new Color (1f, 1f, 1f, 0f)
	                );
	  if (isPlayer) selector.position = buttons[4].transform.position + new Vector3 (0, 0, -0.2f);
    int i = 0;
	  // Reloading, flying home and being far out each show only status text and button 4. They
	  // return early so the ammo text and toggles are skipped.
	  if (aiPilot.flyReload) {
        // Seconds left, truncated. For example, if maxFlyReloadTime were 30 and reload began 12.4
        // s ago, it shows 17.
        int r = (int)(AIPilot.maxFlyReloadTime - (Time.time - aiPilot.flyReloadTime));
		    ts.text = Trl.GetFormat ("tFlyingToReload", string.Empty +r);
		    i = 0;
		    while (i<5) { buttons[i].SetActive (false); ++i; }
        buttons[6].SetActive (false);
        buttons[4].SetActive (true);
        return;
	  }
	  if (aiPilot.flyHome) {
		    ts.text = Trl.Get ("tHeadingBase");
		    i = 0;
		    while (i<5) { buttons[i].SetActive (false); ++i; }
        buttons[6].SetActive (false);
        buttons[4].SetActive (true);
        return;
	  }
    // Distance from the world origin. Past 4000, n is 1 + (d-4000)/1000, truncated, so 5500 gives
    // 2.
    float d = aiPilot.transform.position.magnitude;
    if (d > 4000f) {
      int n = (int)(1 + (d-4000)/1000);
		  ts.text = Trl.GetFormat ("tHeadingToMission", string.Empty +n);
		  i = 0;
		  while (i<5) { buttons[i].SetActive (false); ++i; }
      buttons[6].SetActive (false);
      buttons[4].SetActive (true);
      return;
    }
		ts.text = AmmoText ();
		i = 0;
		while (i<5) { buttons[i].SetActive (true); ++i; }
    // The structure toggle is only shown when HasMaxBombs is true.
    buttons[2].SetActive (aiPilot.HasMaxBombs ());
    buttons[3].SetActive (!isPlayer && aiPilot.CanReload ());
    // Button 6 appears only on AI-flown rows, and only after more than three finished missions or
    // a finished tutorial.
    buttons[6].SetActive (!isPlayer && (Player.finishedMissions>3 || Tutorial.IsFinished ()));
		buttons[0].GetComponent<Renderer>().material.SetColor("_Color", 
                                                          !aiPilot.attackPlanes? grey : green);
		buttons[1].GetComponent<Renderer>().material.SetColor("_Color", 
                                                          !aiPilot.attackVehicles? grey : green);
		buttons[2].GetComponent<Renderer>().material.SetColor("_Color", 
                                                          !aiPilot.attackStructures? grey : green);
	}

  /// <summary>
  /// Builds one line per weapon. The cannon is listed whenever present, but the others only with
  /// ammo above zero. The final newline is cut off, and it returns empty when nothing is listed.
  /// </summary>
  public string AmmoText () {
    string s = string.Empty;
    Cannon20mm c = planeBody.GetComponent<Cannon20mm>();
    RocketBay r = planeBody.GetComponent<RocketBay>();
    BombBay b = planeBody.GetComponent<BombBay>();
    TorpedoBay p = planeBody.GetComponent<TorpedoBay>();
    if (c!=null) s += Trl.GetFormat ("tShortCannon20mm", string.Empty +c.ammo) + "\n";
    if (r!=null && r.rockets>0) s += Trl.GetFormat ("tShortRocket", string.Empty +r.rockets) + "\n";
    if (b!=null && b.bombs>0) s += Trl.GetFormat ("tShortBomb", string.Empty +b.bombs) + "\n";
    if (p!=null && p.torpedos>0) s += Trl.GetFormat ("tShortTorpedo", string.Empty +p.torpedos) + "\n";
    if (s.Length<1) return string.Empty;
    return s.Substring (0, s.Length-1);
  }

	public void PressButton (int i) {
	  // Presses are ignored unless the pilot exists and CanBePlayedByPlayer(true) holds. Every
	  // accepted press clears the current target.
	  if (aiPilot == null || !aiPilot.CanBePlayedByPlayer (true)) return;
	  aiPilot.target = null;
		if (i==0) aiPilot.attackPlanes = !aiPilot.attackPlanes;
		if (i==1) aiPilot.attackVehicles = !aiPilot.attackVehicles;
		if (i==2) aiPilot.attackStructures = !aiPilot.attackStructures;
		if (i==3 && aiPilot.CanReload ()) aiPilot.FlyReload ();
		if (i==5) aiPilot.FlyHome ();
		if (i==4) {
			PlaneSteering.SetPlane (planeBody);
			// After control switches, buttons[5] is sent a Click message.
			buttons[5].SendMessage ("Click");
		}
		// Toggles and fly-home get a "roger" radio reply, while reload and taking control do not.
		if (i<3 || i == 5) {
			Radio.ResetDelay (eRadio.roger);
			Radio.Message (eRadio.roger);
		}
		UpdateColors ();
	}
}
