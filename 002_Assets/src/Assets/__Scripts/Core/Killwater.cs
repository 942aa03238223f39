/*
 * Drives a ship's wake particles from its speed. Start waits a frame, then registers this object
 * as the hull's destroy callback and mirrors the right-side emitters to the left. It then starts
 * Idle, which sets emission rates from Ship.GetSpeed every frame. When Hull.Die sends Destroyed,
 * emission stops and the object is removed 25 seconds later.
 */
using UnityEngine;
using System.Collections;

public class Killwater : MonoBehaviour
{
	public ParticleSystem bowRight;
	public ParticleSystem bowLeft;
	public ParticleSystem center;
	public ParticleSystem right;
	public ParticleSystem rightEnd;
	private ParticleSystem left;
	private ParticleSystem leftEnd;
	private Ship ship;
	private Hull hull;
	public float rate = 0.1f;

	//-------------------------------------------------
	public IEnumerator Start()
	{
		yield return null;
		hull = Hull.Get(transform);
		hull.SetDestroyCallback(gameObject);
		ship = transform.parent.GetComponent<Ship>();
		Vector3 pos = Vector3.zero;
		GameObject go = null;
		ParticleSystem.MainModule mm;
		if(ship == null)
		{
			// Without a Ship on the parent, the wake removes itself and Idle never starts.
			Destroy(gameObject);
		}
		else
		{
			if(right != null)
			{
				// The left emitter is a clone of the right one with local x and start speed
				// negated, so its particles move out to the other side.
				go = Instantiate(right.gameObject, right.transform.position, right.transform.rotation) as GameObject;
				go.transform.parent = transform;
				pos = go.transform.localPosition;
				pos.x *= -1;
				go.transform.localPosition = pos;
				left = go.GetComponent<ParticleSystem>();
				mm = left.main;
				mm.startSpeedMultiplier *= -1;
			}
			if(rightEnd != null)
			{
				go = Instantiate(rightEnd.gameObject, rightEnd.transform.position, rightEnd.transform.rotation) as GameObject;
				go.transform.parent = transform;
				pos = go.transform.localPosition;
				pos.x *= -1;
				go.transform.localPosition = pos;
				leftEnd = go.GetComponent<ParticleSystem>();
				mm = leftEnd.main;
				mm.startSpeedMultiplier *= -1;
			}
			StartCoroutine(Idle());
		};
	}

	//--------------------------------------------------------
	public IEnumerator Idle()
	{
		while(true)
		{
			float speed;
			if(ship != null)
			{
				speed = ship.GetSpeed();
			}
			else speed = 0;
			// Speeds below 0.4 count as stopped, so a barely moving ship leaves no wake.
			if(speed < 0.4f)
			{
				speed = 0;
			}
			else speed *= 1;

			float angle = Mathf.Deg2Rad * transform.eulerAngles.y;
			ParticleSystem.MainModule mm;
			ParticleSystem.EmissionModule em;
			if(right != null)
			{
				mm = right.main;
				// startRotation takes radians, so the ship's yaw is converted; the left side adds
				// π to face the opposite way.
				mm.startRotation = angle;
				mm = left.main;
				mm.startRotation = angle + Mathf.PI;
				em = right.emission;
				em.rateOverTime = speed * rate;
				em = left.emission;
				em.rateOverTime = speed * rate;
			}
			if(rightEnd != null)
			{
				mm = rightEnd.main;
				mm.startRotation = angle;
				mm = leftEnd.main;
				mm.startRotation = angle + Mathf.PI;
				em = rightEnd.emission;
				em.rateOverTime = speed * rate;
				em = leftEnd.emission;
				em.rateOverTime = speed * rate;
			}

			em = center.emission;
			em.rateOverTime = speed * rate;
			em = bowRight.emission;
			// Bow spray uses a fixed factor of 2 instead of rate.
			em.rateOverTime = speed * 2;
			em = bowLeft.emission;
			em.rateOverTime = speed * 2;

			yield return null;
		};
	}
	//--------------------------------------
	public void Destroyed()
	{
		// Detaching keeps the wake from moving or being destroyed with its former parent. The
		// 25-second delay lets existing particles fade out.
		transform.parent = null;
		ship = null;
		hull = null;
		ParticleSystem.EmissionModule em;
		if(right != null)
		{
			em = right.emission;
			em.rateOverTime = 0;
			em = left.emission;
			em.rateOverTime = 0;
		}
		if(rightEnd != null)
		{
			em = rightEnd.emission;
			em.rateOverTime = 0;
			em = leftEnd.emission;
			em.rateOverTime = 0;
		}
		em = center.emission;
		em.rateOverTime = 0;
		em = bowRight.emission;
		em.rateOverTime = 0;
		em = bowLeft.emission;
		em.rateOverTime = 0;
		Destroy(gameObject, 25);
	}
}
