/*
 * Fires rockets one at a time from a hull, with a cooldown between launches, and shows a dummy
 * rocket model on each loaded slot. FillRockets takes the current count as the reload maximum.
 */
using UnityEngine;
using System.Collections;

public class RocketBay : MonoBehaviour
{
	public Transform[] slots;
	public eMissile rocketType = eMissile.rocket;
	public int rockets = 4;
	public float delay = 0.25f;

	float time;
	PlaneBody plane;
	Hull hull;
	GameObject[] dummies;
	int maxRockets;

	public IEnumerator Start()
	{
		// Waiting two frames lets a rocket count set in the meantime, for example by
		// BombBay.LoadBombs, become maxRockets.
		yield return 1;
		yield return 1;
		FillRockets();
	}

	public void Reload()
	{
		// Until FillRockets has run, maxRockets is 0, so a reload then empties the bay.
		rockets = maxRockets;
	}

	public bool NeedReload()
	{
		return rockets == 0 && maxRockets > 0;
	}

	public void FillRockets()
	{
		maxRockets = rockets;

		if(dummies != null)
		{
			foreach(GameObject dummy in dummies)
			{
				if(dummy != null) Destroy(dummy);
			}
		}
		if(slots == null) return;
		dummies = new GameObject[slots.Length];

		GameObject go = MissileManager.GetDummy(rocketType);
		if(go == null || rockets < 1) return;
		for(int i = 0; i < slots.Length && i < rockets; i++)
		{
			if(slots[i] != null)
			{
				dummies[i] = Instantiate(go, slots[i].position, slots[i].rotation) as GameObject;
				dummies[i].transform.parent = slots[i];
			}
		}
	}

	public bool HasRocket()
	{
		return rockets > 0;
	}

	public void LaunchRocketAI(Vector3 aimPos)
	{
		LaunchRocket(aimPos);
	}

	public bool LaunchRocket(Vector3 aimPos)
	{
		if(hull == null) hull = Hull.Get(transform);
		if(plane == null) plane = GetComponent<PlaneBody>();

		if(hull == null || rockets < 1 || time > Time.time) return false;
		Missile m = MissileManager.Get(rocketType);
		if(m == null) return false;

		time = Time.time + delay;
		rockets--;

		Transform slot = transform;
		if(slots != null && slots.Length > 0 && slots[rockets % slots.Length] != null)
		{
			slot = slots[rockets % slots.Length];
		}
		// Dummies disappear from the highest loaded slot down: with 4 rockets and 4 slots, the
		// first launch uses and clears slot 3.
		if(dummies != null && rockets < dummies.Length && dummies[rockets] != null)
		{
			Destroy(dummies[rockets]);
			dummies[rockets] = null;
		}

		Quaternion q;
		// An aimPos.y of -10 or below fires along the plane's heading instead of at aimPos.
		if(aimPos.y > -10)
			q = Quaternion.LookRotation(aimPos - slot.position, transform.up);
		else
			q = transform.rotation;
		m.Setup(slot.position, q, Vector3.zero, hull.party);
		// The rocket is set up with no velocity, then moved 5 units ahead of the slot.
		m.transform.position += m.transform.forward * 5;
		SoundManager.Play(eSoundFX.rocket_launch, m.gameObject);
		if(plane != null && plane == PlaneSteering.GetPlane())
		{
			Radio.Message(eRadio.rocketDropped);
		}
		return true;
	}
}
