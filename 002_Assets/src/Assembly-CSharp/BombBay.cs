/*
 * Drops one bomb or torpedo at a time from a plane, with a cooldown between drops. A Loadout entry
 * sets the bomb count, the bomb type and the rockets of a RocketBay on the same object. maxBombs
 * is the count that Reload restores.
 */
using UnityEngine;

public class BombBay : MonoBehaviour
{
	[System.Serializable]
	public class Loadout
	{
		public int bombs;
		public int rockets;
		public eMissile bombType = eMissile.bombMed;
	}

	public Transform[] slots;
	public eMissile bombType = eMissile.bombMed;
	public int bombs = 2;
	public bool diveBomber;
	public float delay = 0.3f;
	public Loadout[] loadout = new Loadout[0];

	// weight of one bomb by eMissile: bombMed 250, torpedo 800, bombSmall 100, bombBig 500, bombHuge 1000
	static int[] bombKg = new int[] { 0, 0, 250, 0, 800, 0, 0, 0, 0, 0, 0, 0, 100, 0, 500, 1000, 0, 0, 0, 0, 0, 0 };

	float time;
	PlaneBody plane;
	Hull hull;
	/// <summary>
	/// -1 means unset: Start copies the inspector count only in that case, so a count set by an
	/// earlier LoadBombs is kept.
	/// </summary>
	int maxBombs = -1;

	public int kg
	{
		get
		{
			// An eMissile outside the table counts as 0 kg.
			if((int)bombType < 0 || (int)bombType >= bombKg.Length) return 0;
			return bombs * bombKg[(int)bombType];
		}
	}

	public void Start()
	{
		if(maxBombs < 0)
		{
			maxBombs = bombs;
		}
	}

	public void LoadBombs(int loadoutID)
	{
		if(loadout != null && loadoutID >= 0 && loadoutID < loadout.Length)
		{
			bombs = loadout[loadoutID].bombs;
			bombType = loadout[loadoutID].bombType;
			RocketBay rocketBay = GetComponent<RocketBay>();
			if(rocketBay != null)
			{
				rocketBay.rockets = loadout[loadoutID].rockets;
			}
		}
		else
		{
			Debug.Log(gameObject.name + " BombBay.LoadBombs: no loadout " + loadoutID);
		}
		// This also runs when the loadout is missing, so the current count becomes the reload
		// maximum.
		maxBombs = bombs;
	}

	public bool HasBombs()
	{
		return bombs > 0;
	}

	public bool HasMaxBombs()
	{
		return maxBombs > 0 && bombs >= maxBombs;
	}

	public bool NeedReload()
	{
		return bombs == 0 && maxBombs > 0;
	}

	public void Reload()
	{
		if(maxBombs > bombs)
		{
			bombs = maxBombs;
		}
	}

	public bool DropBomb(bool dive = false)
	{
		if(hull == null) hull = Hull.Get(transform);
		if(plane == null) plane = GetComponent<PlaneBody>();

		// time holds the earliest Time.time at which the next bomb can drop.
		if(plane == null || hull == null || bombs < 1 || time > Time.time) return false;
		Missile m = MissileManager.Get(bombType);
		if(m == null) return false;

		time = Time.time + delay;
		bombs--;

		// The slot index is taken after the decrement: with 2 bombs and 2 slots, the first drop
		// uses slot 1 and the next uses slot 0. Without a usable slot, the bomb starts 2 units
		// below the plane.
		Transform slot = transform;
		if(slots != null && slots.Length > 0 && slots[bombs % slots.Length] != null)
		{
			slot = slots[bombs % slots.Length];
		}
		Vector3 pos = slot.position;
		if(slot == transform)
		{
			pos -= transform.up * 2;
		}
		Vector3 vel = transform.forward * plane.speed;
		if(m.torpedo)
		{
			m.SetupTorpedo(pos, transform.rotation, vel, hull.party, gameObject);
		}
		else
		{
			m.SetupBomb(pos, transform.rotation, vel, hull.party, gameObject, dive);
		}
		SoundManager.Play(eSoundFX.bomb_spawn, m.gameObject);
		if(plane == PlaneSteering.GetPlane())
		{
			PlaneCamera.SetMissile(m);
			Radio.Message(eRadio.bombDropped);
		}
		return true;
	}
}
