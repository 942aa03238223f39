/*
 * Turns a shot-down plane into a falling wreck. SetupWreck finds the wreck object among the
 * plane's children or grandchildren and hands it to Setup. Setup detaches the wreck and throws
 * about half of its own children off as PlanePart debris. It then adds a trigger sphere and a
 * kinematic body. Update pitches it nose-down, spins it and pushes it forward until it drops below
 * zero height or touches something. Bum then spawns a water or ground explosion and destroys it.
 */
using UnityEngine;
using System.Collections;

public class PlaneDestroyed : MonoBehaviour {
	private float speed;
	private float pitch;
	private float heading;
	private float roll;
	private PlaneSmoke smoke;

	public eFX explGround = eFX.planeGroundExplosion;
	
	/// <summary>
	/// Searches only two levels deep and stops at the first match. It returns false for a null
	/// plane or when no PlaneDestroyed is found.
	/// </summary>
	public static bool SetupWreck (PlaneBody plane) {
		if (plane == null) return false;
		foreach (Transform t in plane.transform) {
			if (t != null && t.GetComponent<PlaneDestroyed> () != null) {
				t.GetComponent<PlaneDestroyed> ().Setup (plane);
				return true;
			}
			foreach (Transform d in t) {
				if (d != null && d.GetComponent<PlaneDestroyed> () != null) {
					d.GetComponent<PlaneDestroyed> ().Setup (plane);
					return true;
				}
			}
		}
		return false;
	}

	private bool Setup (PlaneBody plane) {
		speed = plane.speed;
		smoke = plane.smoke;
		transform.parent = null;
		pitch = transform.localEulerAngles.x;
		// Euler x comes back as 0..360, so it is mapped to -180..180. A nose-up 350 becomes -10,
		// and Update's climb toward 70 then works as intended.
		if (pitch>180) pitch-=360;
		heading = transform.localEulerAngles.y;
		roll = transform.localEulerAngles.z;

		gameObject.SetActive (true);
		foreach (Transform t in transform) {
			// The integer Random.Range(0,10) yields 0 to 9, so each child has a 50% chance of
			// breaking off.
			if (t != null && (Random.Range (0, 10) < 5)) {
				PlanePart pp = t.gameObject.AddComponent<PlanePart> ();
				Vector3 wind = (t.position-transform.position)*3f;
				// Each piece starts at 90% of the wreck's forward speed, plus three times its
				// offset from the wreck's centre.
				pp.Setup (transform.forward * speed * 0.9f + wind);
			}
		}

		if (smoke != null) smoke.Attach (transform);

		gameObject.layer = 8; // colliders disabled
		SphereCollider coll = gameObject.AddComponent<SphereCollider> ();
		coll.isTrigger = true;
		// The radius is divided by local scale, so with uniform scale the sphere is about one
		// world unit.
		coll.radius = 1f / transform.localScale.x;

		// The kinematic body without gravity lets trigger events fire while movement stays in
		// Update.
		Rigidbody rf = gameObject.AddComponent<Rigidbody> ();
		rf.isKinematic = true;
		rf.useGravity = false;
		if (Random.Range (0, 10) < 5) StartCoroutine (DelayedExplosion ());
		return true;
	}

	public IEnumerator DelayedExplosion () {
		yield return new WaitForSeconds (Random.Range (0.6f, 1f));
		FX_Effect ex = FX_Manager.Get (eFX.planeExplosion, transform.position,
		                               speed * transform.forward);
		ex.transform.rotation = transform.rotation;
	}

	public void OnTriggerEnter (Collider other) {
		// Contacts with layer 8, which this wreck and its parts use, and with layer 9 are ignored.
		if (other.gameObject.layer == 9 ||
		    other.gameObject.layer == 8) return; // DEAD_PLANE
		Bum ();
	}

	public void Bum () {
		// Below height 15 the explosion is a water explosion placed at sea level (y = 0).
		if (transform.position.y<15f) {
			Vector3 st = transform.position;
			st.y = 0;
			FX_Manager.Get (eFX.waterBigExplosion, st);
		}else
		if (explGround!=eFX.none) FX_Manager.Get (explGround, transform.position);
		if (smoke != null) smoke.StartCoroutine (smoke.Detatch ());
		Destroy (gameObject);
	}
	
	public void Update() {
		// Pitch rises 15 degrees per second until it passes 70, and roll turns 300 degrees per
		// second.
		if (pitch<70f) pitch+=Time.deltaTime*15f;
		roll+=Time.deltaTime*15f*20f;
		transform.localEulerAngles = new Vector3 (pitch, heading, roll);
		speed += 0.2f*Time.deltaTime;
		transform.position += transform.forward * speed * Time.deltaTime;

		if (transform.position.y<0) Bum ();
	}
}
