/*
 * Moves one debris piece thrown off a wreck. Setup gives it a starting velocity, a random spin and
 * a trigger collider. Update applies gravity and drag, and Bum explodes and destroys it on contact
 * or when it drops below height 3.
 */
using UnityEngine;

public class PlanePart : MonoBehaviour {
	private Vector3 speedV;
	private Vector3 rotateV;

	public eFX explGround = eFX.planeGroundExplosion;

	public void Setup (Vector3 sV) {
		speedV = sV;
		// The integer Random.Range(-3,3) yields -3 to 2, so each axis spins at up to 600 degrees
		// per second.
		rotateV = new Vector3 (Random.Range (-3,3),
		                       Random.Range (-3,3),
		                       Random.Range (-3,3)) * 200;
		transform.parent = null;
		gameObject.SetActive (true);
		gameObject.layer = 8; // colliders disabled
		SphereCollider coll = gameObject.AddComponent<SphereCollider>();
		coll.isTrigger = true;
		coll.radius = 1f / transform.localScale.x;

		Rigidbody rf = gameObject.AddComponent<Rigidbody>();
		rf.isKinematic = true;
		rf.useGravity = false;
	}

	public void OnTriggerEnter (Collider other) {
		if (other.gameObject.layer == 9 ||
		    other.gameObject.layer == 8) return; // PLANE
		Bum ();
	}

	public void Bum () {
		if (transform.position.y<15f) {
			Vector3 st = transform.position;
			st.y = 0;
			FX_Manager.Get (eFX.waterBigExplosion, st);
		}else
		if (explGround!=eFX.none) FX_Manager.Get (explGround, transform.position);
		Destroy (gameObject);
	}

	public void Update () {
		transform.Rotate ( rotateV * Time.deltaTime);

		// Falls at 50 units/s² until the downward speed reaches 50. Horizontal speed loses about
		// 30% per second.
		if (speedV.y>-50f) speedV.y-=50f*Time.deltaTime;
		speedV.x -= 0.3f*speedV.x*Time.deltaTime;
		speedV.z -= 0.3f*speedV.z*Time.deltaTime;
		transform.position += speedV*Time.deltaTime;

		if (transform.position.y<3f) Bum ();
	}
}
