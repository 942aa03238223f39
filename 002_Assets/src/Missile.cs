using UnityEngine;

public class Missile : MonoBehaviour
{
	public eMissile type;
	/// <summary>
	/// Missile speed /// </summary>
	public float speed = 200f;

	/// <summary>
	/// Activation time limit /// </summary>
	public float range = 600f;

	/// <summary>
	/// Party to wich the owner of the missiles belongs /// </summary>
	eParty party;

	/// <summary>
	/// Speed of missile /// </summary>
	Vector3 vSpeed;

	/// <summary>
	/// Damage to inflict /// </summary>
	public float damage = 100f;

	public int bullets = 1;

	/// <summary>
	/// Effect created when the missile hits something /// </summary>
	public eFX expl;

	public eFX explTimeOut;

	public eFX explGround;

	public eFX explWater;

	/// <summary>
	/// Explosion range /// </summary>
	public float hitRange;

	/// <summary>
	/// Time limit for this missile /// </summary>
	float time = 0.5f;

	/// <summary>
	/// Flag true for a bomb, checks collision on ground while dropped /// </summary>
	public bool bomb;

	public bool torpedo;
	public GameObject dummy;
	public GameObject smoke;

	/// <summary>
	/// The target. /// </summary>
	Transform target;

	/// <summary>
	/// The plane that owns this (it shouldn'b be hit by the missile) /// </summary>
	GameObject myPlane;

	/// <summary>
	/// If true bomb forward is faster than fall down
	/// </summary>
	private bool flyForward;

	/// <summary>
	/// If torpedo in water
	/// </summary>
	private bool inWater;

	public int radius;

	public bool Hidden()
	{
		return !gameObject.activeSelf;
	}

	/// <summary>
	/// Setup the specified pos, rot, vel and p. /// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="rot">Rotation.</param>
	/// <param name="vel">Relative speed.</param>
	/// <param name="p">Party of the plane that fired this missile /// </param>
	public void Setup(Vector3 pos, Quaternion rot, Vector3 vel, eParty p)
	{
		gameObject.SetActive(true);

		party = p;
		transform.rotation = rot;
		transform.position = pos;

		vSpeed = transform.forward * speed;
		// Range is converted to a lifetime. Example: 600 / 200 gives 3 seconds, whatever launcher
		// velocity is added below.
		time = Time.time + range / speed;

		// this new velocity is for F-104 that have different speeds at each launcher
		vSpeed += vel;

		// Pooled missiles are reused, so per-flight state is reset on every Setup.
		target = null;

		if ( dummy != null )
			dummy.SetActive(true);
	}

	public void SetTarget(Transform t)
	{
		target = t;
	}

	public void SetupBomb(Vector3 pos, Quaternion rot, Vector3 vel, eParty p, GameObject mp, bool iFlyForward)
	{
		flyForward = iFlyForward;
		myPlane = mp;
		gameObject.SetActive(true);

		party = p;
		transform.rotation = rot;
		transform.position = pos;

		vSpeed = vel;
		// 1000 seconds means bombs effectively never time out; they end on impact.
		time = Time.time + 1000;

		target = null;

		if ( dummy != null )
			dummy.SetActive(true);
	}

	public void SetupTorpedo(Vector3 pos, Quaternion rot, Vector3 vel, eParty p, GameObject mp)
	{
		myPlane = mp;
		gameObject.SetActive(true);

		party = p;
		transform.rotation = rot;
		transform.position = pos;

		vSpeed = vel;
		time = Time.time + 1000;

		target = null;
		// Reset for reuse; MoveTorpedo sets it once the torpedo reaches water.
		inWater = false;

		if ( dummy != null )
			dummy.SetActive(true);

		if ( smoke != null )
			smoke.SetActive(false);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Colliders without a Hull are ignored, so the torpedo keeps running.
	/// </summary>
	public void HitTorpedo(Collider other)
	{
		Hull h = other.gameObject.GetComponent<Hull>();
		if ( h != null )
		{
			if ( h.party == party )
				return;// avoid friendly fire

			h.Hit(damage);

			Bum(null, h);
			Hide();
			return;
		}

		if ( inWater )
			return;
	}
	/// <summary>
	/// OnTriggerEnter. /// </summary>
	/// <param name="other">Collider.</param>
	public void Hit(Collider other)
	{
		// other is null when a missile falls below y -3 without a ray hit.
		if ( torpedo )
		{
			HitTorpedo(other);
			return;
		}

		Hull h = null;

		if ( other != null )
			h = other.gameObject.GetComponent<Hull>();

		// Area missiles finish here before the party check, and the direct hull is also passed to
		// HitAllInRange.
		if ( hitRange > 0 ) {
			if ( h != null )
				h.Hit(damage);
			HullManager.HitAllInRange(transform.position, damage, hitRange, h);

			Bum(null, null);
			Hide();
			return;
		}
		if ( h != null )
		{
			// A friendly hit returns without Hide, so the missile keeps flying.
			if ( h.party == party )
				return; // avoid friendly fire

			// bring bum to origin
			Transform t = null;
			if ( h.type == eHull.plane )
				t = h.transform;

			Bum(t, h);

			// plane hit
			int n = bullets;
			// Damage is applied once per bullet. Example: 3 bullets of 100 make three Hit calls,
			// 300 in all.
			while ( n-- > 0 )
				h.Hit(damage);
		}
		else
		{
			Bum(null, null);
		}
		Hide();
	}


	/// <summary>
	/// Create an effect on hit A small bang in the air or cinematic if near to a plane /// </summary>
	/// <param name="t">Transform.</param>
	public void Bum(Transform t, Hull hull)
	{
		// Effect priority: a hull hit, then layer 8, then water below y 5, then ground.
		if ( hull != null && expl != eFX.NULL )
		{
			PlaneBody pb = hull.GetComponent<PlaneBody>();
			FX_Effect efx = FX_Manager.Get(expl, transform.position);

			if ( pb != null && efx != null )
			{
				// setup effect
				efx.transform.position = pb.transform.position - transform.forward * 2.5f +
					transform.right * UnityEngine.Random.Range(-2f, 2f) +
					transform.up * UnityEngine.Random.Range(-2f, 2f);

				efx.transform.rotation = pb.transform.rotation;
				efx.Follow(t);
			}
		}
		else if ( transform.gameObject.layer == 8 && // bullet special cases
					expl != eFX.NULL )
		{
			FX_Manager.Get(expl, transform.position);
		}
		else if ( transform.position.y < 5 && explWater != eFX.NULL )
		{
			FX_Manager.Get(explWater, transform.position);
		}
		else if ( explGround != eFX.NULL )
		{
			FX_Manager.Get(explGround, transform.position);
		}
	}

	/// <summary>
	/// Move the missile and detect collisions against ground and other targets /// </summary>
	public void Update()
	{
		// While paused, neither movement nor hit tests run.
		if ( Time.deltaTime == 0f )
			return;

		if ( Time.time > time )
		{
			if ( explTimeOut != eFX.NULL )
				FX_Manager.Get(explTimeOut, transform.position);
			Hide();
			return;
		}

		if ( bomb )
		{
			if ( flyForward )
				vSpeed += vSpeed.normalized * Time.deltaTime * 200;
			else
				vSpeed.y -= Time.deltaTime * 200;
		}
		else if ( torpedo )
		{
			if ( MoveTorpedo() )
				return;
		}
		else
		{
			if ( target != null )
			{
				// Homing replaces the whole velocity, dropping any launcher velocity.
				vSpeed = (target.position - transform.position).normalized * speed;
				transform.LookAt(target);
			}
		}

		RaycastHit hit = new RaycastHit();

		if ( radius > 0 )
		{
			// The sphere cast starts one radius ahead, and its length uses speed rather than the
			// actual velocity.
			Vector3 center = transform.position + transform.forward * radius;
			if ( Physics.SphereCast(center, radius, transform.forward, out hit, speed * Time.deltaTime, AIPilot.hullGroundLayerMask) )
			{
				transform.position = hit.point;
				Hit(hit.collider);
			}
		}
		else
		{
			if ( torpedo && inWater )
				vSpeed.y = 0;

			float speedModule = vSpeed.magnitude;
			// The ray checks twice the step of this frame. Example: 200 units/s at 0.02 s checks 8
			// units ahead.
			if ( Physics.Raycast(transform.position, vSpeed / speedModule, out hit, speedModule * 2 * Time.deltaTime, AIPilot.hullGroundLayerMask) )
			{
				transform.position = hit.point;
				// A hit on the firing plane snaps the position but does not trigger Hit.
				if ( hit.collider.gameObject != myPlane )
					Hit(hit.collider);
			}
			else if ( transform.position.y < -3 )
			{
				Hit(null);
			}
		}

		// move missile
		transform.position += vSpeed * Time.deltaTime;
	}

	/// <summary>
	/// Move the missile and detect collisions against ground
	/// and not go down banking for a torpedo
	/// </summary>
	/// <returns><c>true</c>, if torpedo was moved, <c>false</c> otherwise.</returns>
	public bool MoveTorpedo()
	{
		// get ground h
		float h = GetGroundH();
		Vector3 pos = Vector3.zero;

		if ( !inWater )
		{
			// gravity
			vSpeed.y -= Time.deltaTime * 9.8f * 10;

			// check ground
			if ( transform.position.y < h )
			{
				if ( smoke != null )
					smoke.SetActive(true);

				// reposition in water
				pos = transform.position;
				pos.y = 0f;
				transform.position = pos;

				// no banking rotation in water
				Vector3 a = transform.localEulerAngles;
				a.x = 0;
				transform.localEulerAngles = a;

				// dive missile
				vSpeed = transform.forward * speed;
				inWater = true;
				// The lifetime restarts at 90 seconds once the torpedo is in water.
				time = Time.time + 90f;// time in water
			}
		}

		// check shore
		if ( inWater && h > 1f )
		{
			pos = transform.position;
			pos.y = h;
			transform.position = pos;
			Bum(null, null);
			Hide();
			return true;
		}
		return false;
	}

	float lastGetHTime;

	float lastGetH;

	/// <summary>
	/// Gets the ground h above this missile /// </summary>
	/// <returns>The ground h.</returns>
	public float GetGroundH()
	{
		if ( transform == null )
			return 0;

		// cache to release physics pressure on computer
		if ( Time.time - lastGetHTime < 0.5f )
			return lastGetH;

		lastGetHTime = Time.time;

		Vector3 v = transform.position;
		v.y = 2000f;
		RaycastHit hit = new RaycastHit();

		// The ray runs from y 2000 down to y 0, so only ground in that band is found; a miss gives
		// 0.
		if ( Physics.Raycast(v, -Vector3.up, out hit, 2000f, AIPilot.groundLayerMask) )
		{
			lastGetH = hit.point.y;
			return lastGetH;
		}
		lastGetH = 0;
		return 0;
	}

}
