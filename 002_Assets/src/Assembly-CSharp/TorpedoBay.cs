/*
 * Manages a plane's torpedo load. Start waits two frames, then Fill records the starting count as
 * the reload maximum and hangs dummy models under the slots. DropTorpedo launches one real missile
 * per call, no more often than delay allows. Reload restores the count that Fill recorded, so
 * Reload and NeedReload only make sense after Fill has run.
 */
using UnityEngine;
using System.Collections;

public class TorpedoBay : MonoBehaviour
{
	public Transform[] slots;
	public eMissile rocketType = eMissile.torpedo;
	public int torpedos = 1;
	public float delay = 1f;

	float time;
	PlaneBody plane;
	Hull hull;
	GameObject[] dummies;
	int maxTorp;

	public IEnumerator Start()
	{
		yield return 1;
		yield return 1;
		Fill();
	}

	public void Reload()
	{
		torpedos = maxTorp;
	}

	public bool NeedReload()
	{
		return torpedos == 0 && maxTorp > 0;
	}

	public void Fill()
	{
		maxTorp = torpedos;
		
		Debug.Log(gameObject.name + "  TorpedoBay.Fill " + torpedos);
		if(dummies != null)
		{
			foreach(GameObject dummy in dummies)
			{
				if(dummy != null) Destroy(dummy);
			}
		}
		dummies = new GameObject[slots.Length];

		GameObject go = MissileManager.GetDummy(rocketType);
		// A negative count leaves the dummy array empty. With 2 torpedoes and 4 slots, only the
		// first two non-null slots get a dummy, placed half a unit below the slot and parented to
		// it.
		if(go == null || torpedos < 0) return;
		int i = 0;
		foreach(Transform slot in slots)
		{
			if(slot != null && i < torpedos)
			{
				dummies[i] = Instantiate(go, slot.position - new Vector3(0, 0.5f, 0), slot.rotation) as GameObject;
				dummies[i].transform.parent = slot;
				i++;
			}
		}
	}

	public bool HasTorpedo()
	{
		return torpedos > 0;
	}

	public bool DropTorpedo()
	{
		if(hull == null) hull = Hull.Get(transform);
		if(plane == null) plane = GetComponent<PlaneBody>();
		
		// time holds the earliest moment the next drop is allowed, and it is set only when a
		// missile is actually obtained.
		if(plane == null || torpedos < 1 || time > Time.time) return false;
		Missile t = MissileManager.Get(rocketType);
		if(t != null)
		{
			time = Time.time + delay;
			torpedos--;
			
			Transform slot = null;
				// The count is decremented first, so the last filled slot empties first: with 2
				// torpedoes, the first drop uses slots[1]. Hiding that slot also hides its child
				// dummy. A count beyond the array wraps with modulo, and with no slots the bay's
				// own transform is the launch point.
				if(slots != null && torpedos < slots.Length && slots[torpedos] != null)
				{
					slot = slots[torpedos];
					slots[torpedos].gameObject.SetActive(false);
				} else if(slots != null && slots.Length > 0 && slots[torpedos % slots.Length] != null)
				{
					slot = slots[torpedos % slots.Length];
				}
				else
				{
					slot = transform;
				}
			t.SetupTorpedo(slot.position, slot.rotation, slot.forward * plane.speed, hull.party, gameObject);
			SoundManager.Play(eSoundFX.bomb_spawn, t.gameObject);
			if(plane == PlaneSteering.GetPlane())
			{
				PlaneCamera.SetMissile(t);
				Radio.Message(eRadio.torpedoDropped);
			}
			return true;
		}
		return false;
	}
}
