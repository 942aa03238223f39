/*
 * Tracks hit points, armor and death for a damageable object, and keeps each live hull in a static
 * registry that target searches read. Awake fills hp and calls HullManager.Add, and Die and
 * OnDestroy call HullManager.Remove. Hit subtracts armor, then Damage lowers hp and either starts
 * smoke on a damaged plane or calls Die. Die runs a plane death coroutine, adds a SinkingShip, or
 * destroys the object, and it notifies any registered callback object. HullManager's queries scan
 * slots 0 to num-1 to pick targets by party, kind, distance, aim cone or attacker count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Hull : MonoBehaviour
{
	public eHull type;
	public eParty party;
	public eRadarType radarType;
	public bool isObjective;
	public int maxHP = 100;
	public int armor;
	public int flakAdd;
	public bool immune;
	public eFX explosion; // effect when a hull that is not a plane is destroyed

	float hp;
	bool dead;
	bool smoking;
	GameObject destroyCallback;
	List<AIPilot> attackers = new List<AIPilot>();
	PlaneBody plane;
	AIPilot aiPilot;

	/// <summary>
	/// Walks up from t through its parents and returns the first Hull found, so a hit on a child
	/// collider resolves to its owner. Returns null when there is none.
	/// </summary>
	public static Hull Get(Transform t)
	{
		while(t != null)
		{
			Hull h = t.GetComponent<Hull>();
			if(h != null)return h;
			t = t.parent;
		}
		return null;
	}

	void Awake()
	{
		hp = maxHP;
		plane = GetComponent<PlaneBody>();
		aiPilot = GetComponent<AIPilot>();
		HullManager.Add(this);
	}

	IEnumerator Start()
	{
		// Waiting one frame lets the party and objective values set right after spawning be used
		// when the radar entry is made.
		yield return null; // parties and objectives are sent right after spawning
		if(Mission.on)AddToRadar();
	}

	void OnDestroy()
	{
		HullManager.Remove(this);
		attackers.Clear();
	}

	public void SetParty(eParty p)
	{
		party = p;
	}

	public void SetObjective(bool b)
	{
		isObjective = b;
	}

	public void ResetPartyIfEnemy()
	{
		if(party == eParty.enemy)party = eParty.friend;
	}

	public void SetDestroyCallback(GameObject go)
	{
		destroyCallback = go;
	}

	public void AddToRadar()
	{
		if(dead || radarType == eRadarType.none)return;
		// A RadarSymbol under this object means the hull is already on radar, so repeated calls
		// add no second symbol.
		if(GetComponentInChildren<RadarSymbol>() != null)return; // already shown
		Radar.Add(transform, party, radarType, isObjective);
	}

	public bool IsAlive()
	{
		return !dead;
	}

	public int GetHP()
	{
		// Rounds up, so a hull with any hp left never reports 0. For example, hp 12.3 gives 13 and
		// hp 0.2 gives 1.
		int v = (int)hp;
		if(v < hp)v++;
		return v;
	}

	public void SetHP(int newHP)
	{
		// Only hp changes here; the dead and smoking flags stay as they were.
		hp = Mathf.Clamp(newHP, 0, maxHP);
	}

	public float GetDamage()
	{
		if(maxHP <= 0)return 0;
		// Returns the fraction of maxHP lost, so hp 25 of 100 gives 0.75. A maxHP of zero or less
		// reports no damage.
		return Mathf.Clamp01(1 - hp / maxHP);
	}

	public void RepairHull()
	{
		hp = maxHP;
		smoking = false;
	}

	public void Hit(int damage)
	{
		Hit((float)damage);
	}

	public void Hit(float damage)
	{
		// Armor is a flat reduction: Hit(10) with armor 4 deals 6. A hit that is not above armor
		// does nothing, because Damage ignores values of zero or less.
		Damage(damage - armor);
	}

	public void HitNoArmor(int damage)
	{
		Damage(damage);
	}

	void Damage(float damage)
	{
		if(dead || immune || damage <= 0)return;
		// When the testing helper has immortal set, the player's hull takes no damage.
		if(TestingHelper.instance != null && TestingHelper.instance.immortal && PlaneSteering.IsPlayer(this))return;

		hp -= damage;
		if(PlaneSteering.GetHull() == this)ControllerInput.OnPlaneHit();
		if(hp <= 0)
		{
			hp = 0;
			Die();
			return;
		}
		if(aiPilot != null)aiPilot.WasHit();
		// Smoke starts once per life, when more than half of maxHP is gone. RepairHull clears the
		// flag so smoke can start again.
		if(plane != null && !smoking && GetDamage() > 0.5f)
		{
			smoking = true;
			plane.Smoke();
		}
	}

	void Die()
	{
		dead = true;
		// Removing the hull here drops it from target searches at once, so the later OnDestroy
		// call finds nothing to remove.
		HullManager.Remove(this);
		attackers.Clear();
		if(party == eParty.enemy)
		{
			Premium.HullDestroyed(this);
			if(type == eHull.plane)Tutorial.destroyedEnemyPlanesCount++;
		}
		// Calls Destroyed on the registered object if it has that method, as Killwater does to
		// stop its wake.
		if(destroyCallback != null)destroyCallback.SendMessage("Destroyed", SendMessageOptions.DontRequireReceiver);

		// Planes run their own death coroutine and skip the explosion. Ships explode and get a
		// SinkingShip instead of being destroyed here. Every other kind explodes and is destroyed.
		if(plane != null)
		{
			plane.StartCoroutine(plane.Dead());
			return;
		}
		FX_Manager.Get(explosion, transform.position);
		if(type == eHull.ship)
		{
			gameObject.AddComponent<SinkingShip>();
			return;
		}
		Destroy(gameObject);
	}

	public bool IsPlane()
	{
		return type == eHull.plane;
	}

	public bool IsVehicle()
	{
		return type == eHull.vehicle;
	}

	public bool IsShip()
	{
		return type == eHull.ship;
	}

	public bool IsBuilding()
	{
		return type == eHull.building || type == eHull.bridge;
	}

	public bool IsBuildingOrShip()
	{
		return IsBuilding() || IsShip();
	}

	public bool IsOnGround()
	{
		// Everything except planes and balloons counts as ground, including ships and bridges.
		return type != eHull.plane && type != eHull.baloon;
	}

	public void AddAttacker(AIPilot p)
	{
		if(p != null && !attackers.Contains(p))attackers.Add(p);
	}

	public void RemoveAttacker(AIPilot p)
	{
		attackers.Remove(p);
	}

	public int GetAttackersCnt()
	{
		int n = 0;
		// Destroyed AIPilot objects compare equal to null in Unity, so they stay in the list but
		// are not counted.
		for(int i = 0; i < attackers.Count; i++)
		{
			if(attackers[i] != null)n++;
		}
		return n;
	}
}

/// <summary>
/// Hull registry: live entries stay packed in slots 0 to num-1, because Add fills the first empty
/// slot and Remove moves the last entry into the gap.
/// </summary>
public class HullManager : MonoBehaviour
{
	public static Hull [] data;
	public static int num;

	public static void Add(Hull newP)
	{
		// The array is created on the first Add with room for 256 hulls. Adds past that are logged
		// and dropped.
		if(data == null){data = new Hull[256];num = 0;}

		if(num >= data.Length)
		{
			Debug.LogError("Too many hulls?");
			return;
		}
		for(int i = 0; i < data.Length; i++)
		{
			if(data[i] == null)
			{
				data[i] = newP;
				num++;
				return;
			}
		}
	}

	public static void Remove(Hull h)
	{
		for(int i = 0; i < num; i++)
		{
			// Swap-remove: with three hulls, removing slot 0 copies slot 2 into slot 0 and clears
			// slot 2, so order is not kept.
			if(data[i] == h){num--;data[i] = data[num];data[num] = null;return;}
		}
	}

	public static Hull GetEnemyHull(Hull myHull)
	{
		if(data == null || myHull == null)return null;
		// Starting at a random slot and wrapping with % num spreads picks among equally valid
		// hulls. With num 0 the loop does not run and null is returned.
		int rndIdx = Random.Range(0, num);
		Hull h = null;
		for(int i = 0; i < num; i++)
		{
			h = data[(rndIdx + i) % num];
			if(h != null && h.party != myHull.party)return h;
		}
		return null;
	}

	public static Hull GetEnemyGroundHull(Hull myHull)
	{
		if(data == null || myHull == null)return null;
		int rndIdx = Random.Range(0, num);
		Hull h = null;
		for(int i = 0; i < num; i++)
		{
			h = data[(rndIdx + i) % num];
			// Only hulls whose party value is above zero qualify.
			if(h != null && h.party > 0 && h.party != myHull.party && h.IsOnGround())return h;
		}
		return null;
	}

	public static Hull GetEnemyHullForAI(Hull myHull, bool attackPlanes, bool attackVehicles, bool attackBuildings)
	{
		if(data == null || myHull == null)return null;
		Vector3 myPos = myHull.transform.position;
		int rndIdx = Random.Range(0, num);
		Hull targ = null;
		int myAttackersCnt = int.MaxValue;

		for(int i = 0; i < num; i++)
		{
			Hull h = data[(rndIdx + i) % num];
			if(h != null && h.party > 0 && h.party != myHull.party && (attackPlanes && h.IsPlane() || attackVehicles && h.IsVehicle() || attackBuildings && h.IsBuildingOrShip()))
			{
				float dist = (myPos - h.transform.position).magnitude;
				// The score grows by one per 600 units of distance and by two per current
				// attacker. A hull 1500 units away with two attackers scores 2 + 4 = 6. The lowest
				// score wins, and ties keep the hull met first.
				int hMy = (int)(dist / 600) + h.GetAttackersCnt() * 2;
				if(targ == null || hMy < myAttackersCnt)
				{
					targ = h;
					myAttackersCnt = hMy;
				}
			}
		}
		return targ;
	}

	public static Hull GetEnemyPlane(Hull myHull, eRadarType rType)
	{
		if(data == null || myHull == null)return null;
		Vector3 myPos = myHull.transform.position;
		int rndIdx = Random.Range(0, num);
		Hull targ = null;
		int myAttackersCnt = int.MaxValue;

		for(int i = 0; i < num; i++)
		{
			Hull h = data[(rndIdx + i) % num];
			// Uses the same scoring, limited to planes whose radar type equals rType.
			if(h != null && h.party > 0 && h.party != myHull.party && h.IsPlane() && h.radarType == rType)
			{
				float dist = (myPos - h.transform.position).magnitude;
				int hMy = (int)(dist / 600) + h.GetAttackersCnt() * 2;
				if(targ == null || hMy < myAttackersCnt)
				{
					targ = h;
					myAttackersCnt = hMy;
				}
			}
		}
		return targ;
	}

	public static int GetEnemyBaloonsCount(Hull myHull)
	{
		if(data == null || myHull == null)return 0;
		int res = 0;
		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h.party != myHull.party && h.type == eHull.baloon)
				res++;
		}
		return res;
	}

	public static Hull GetNearestEnemyHull(Hull myHull)
	{
		if(data == null || myHull == null)return null;
		Vector3 myPos = myHull.transform.position;
		Hull bh = null;
		// Only hulls with a squared distance under this bound, that is nearer than 10000 units,
		// can win. Stored distances are truncated to int.
		int minVal = 100000000;
		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h.party != myHull.party)
			{
				float obh = (myPos - h.transform.position).sqrMagnitude;
				if(minVal > obh)
				{
					minVal = (int)obh;
					bh = h;
				}
			}
		}
		return bh;
	}

	public static int CountEnemy()
	{
		if(data == null)return 0;

		int res = 0;
		foreach(Hull h in data)
		{
			if(h != null && h.party == eParty.enemy && h.IsAlive())res++;
		}
		return res;
	}

	public static int CountNonObjectiveEnemy()
	{
		if(data == null)return 0;

		int res = 0;
		foreach(Hull h in data)
		{
			if(h != null && h.party == eParty.enemy && h.isObjective == false)res++;
		}
		return res;
	}

	public static Hull GetNearestEnemyAirHull(Hull myHull)
	{
		if(data == null || myHull == null)return null;
		Vector3 myPos = myHull.transform.position;
		Hull bh = null;
		int minVal = 100000000;
		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h.party != myHull.party && !h.IsOnGround())
			{
				float obh = (myPos - h.transform.position).sqrMagnitude;
				if(minVal > obh)
				{
					minVal = (int)obh;
					bh = h;
				}
			}
		}
		return bh;
	}

	public static float GetNearestEnemyAirHullDistSqr(Hull myHull)
	{
		// When there is no candidate, this value (20000 squared) is returned as the distance.
		float minVal = 400000000;
		if(data == null || myHull == null)return minVal;
		Vector3 myPos = myHull.transform.position;
		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h.party != myHull.party && !h.IsOnGround())
			{
				float obh = (myPos - h.transform.position).sqrMagnitude;
				if(minVal > obh)
				{
					minVal = (int)obh;
				}
			}
		}
		return minVal;
	}

	public static Hull GetNearestEnemyGroundHull(Hull myHull)
	{
		if(data == null || myHull == null)return null;
		Vector3 myPos = myHull.transform.position;
		Hull bh = null;
		int minVal = 100000000;
		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h.party != myHull.party && h.IsOnGround())
			{
				float obh = (myPos - h.transform.position).sqrMagnitude;
				if(minVal > obh)
				{
					minVal = (int)obh;
					bh = h;
				}
			}
		}
		return bh;
	}

	public static Hull GetEnemyHullInFront(Hull myHull, float range)
	{
		if(data == null || myHull == null)return null;
		eParty ep;
		// The target party is enemy for a friend caller and friend for any other party.
		if(myHull.party == eParty.friend)
			ep = eParty.enemy;
		else
			ep = eParty.friend;
		Vector3 pos = myHull.transform.position;
		Vector3 dir = myHull.transform.forward;
		Hull foundHull = null;
		// 0.86 is about cos 30.7°, so only enemies in range and within roughly 30° of forward
		// count. The best-aligned one wins.
		float minDot = 0.86f; // cos(30) + deg

		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h.party == ep)
			{
				Vector3 hDir = h.transform.position - pos;
				if(Vector3.Dot(hDir, dir) < 0)continue;
				float dst = hDir.magnitude;
				if(dst > range)continue;
				float tdd = Vector3.Dot(hDir / dst, dir);
				if(minDot < tdd)
				{
					minDot = tdd;
					foundHull = h;
				}
			}
		}
		return foundHull;
	}

	public static Hull GetEnemyNearScreenCenter(float range)
	{
		if(data == null)return null;
		Vector3 pos = PlaneCamera.t.position;
		Vector3 dir = PlaneCamera.t.forward;
		Hull foundHull = null;
		float minDot = 0.86f;
		// Players with fewer than five finished missions get a wider cone (0.7, about 45°) and
		// twice the range.
		if(Player.finishedMissions < 5)
		{
			minDot = 0.7f;
			range *= 2;
		}
		float foundHullDist = 0;

		Hull bestHull = null;
		float bestHullDot = 0;

		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h.party == eParty.enemy && h.type != eHull.building)
			{
				Vector3 hDir = h.transform.position - pos;
				if(Vector3.Dot(hDir, dir) < 0)continue;
				float dst = hDir.magnitude;
				if(dst > range)continue;
				float tdd = Vector3.Dot(hDir / dst, dir);
				if(minDot < tdd)
				{
					// When a better-aligned hull takes over, the displaced hull and the threshold
					// it beat are kept as a fallback for the line-of-sight test.
					bestHullDot = minDot;
					bestHull = foundHull;
					foundHullDist = dst;
					minDot = tdd;
					foundHull = h;
				}
			}
		}

		// Check if we did not find something big and such on the way

		if(foundHull != null && minDot - bestHullDot < 0.2f && PlaneSteering.GetPlane())
		{
			// This test runs when the winner's alignment beats the displaced threshold by less
			// than 0.2. With only one candidate that threshold is 0.86, so the test always runs.
			RaycastHit hit = new RaycastHit();
			Vector3 startRayPos = PlaneSteering.GetPlane().transform.position;

			Vector3 dirFound = foundHull.transform.position - PlaneSteering.GetPlane().transform.position;
			// The choice is dropped when a ray from the player's plane first hits another object
			// within the hull's distance plus 10. The displaced hull is used instead only if its
			// own ray reaches it.
			if(Physics.Raycast(startRayPos, dirFound, out hit, foundHullDist + 100f, foundHull.IsOnGround() ? AIPilot.hullGroundLayerMask : AIPilot.groundLayerMask) 
				&& (Hull.Get(hit.transform) != foundHull && hit.distance < foundHullDist + 10f))
			{
				if(bestHull != null)
				{
					dirFound = bestHull.transform.position - PlaneSteering.GetPlane().transform.position;
					if(Physics.Raycast(startRayPos, dirFound, out hit, foundHullDist + 200f, bestHull.IsOnGround() ? AIPilot.hullGroundLayerMask : AIPilot.groundLayerMask) && Hull.Get(hit.transform) == bestHull)
					{
						foundHull = bestHull;
					}
					else
					{
						foundHull = null;
					}
				}
				else
				{
					foundHull = null;
				}
			}
		}
		return foundHull;
	}

	public static void HitAllInRange(Vector3 pos, float damage, float range, Hull hull)
	{
		if(data == null)return;
		// Squared distances avoid square roots. rd then becomes squared distance over squared
		// range, from 0 to 1.
		range *= range;
		// Walks backwards because a fatal Hit moves the last entry into the current slot, and that
		// entry has already been visited.
		for(int i = num - 1; i >= 0; i--)
		{
			Hull h = data[i];
			if(h != null && h != hull)
			{
				float rd = (pos - h.transform.position).sqrMagnitude;
				if(rd < range)
				{
					rd /= range;
					// Damage falls off as 1 - rd³. At half range rd is 0.25 and about 98% applies;
					// at 0.9 of range rd is 0.81 and about 47% applies. Armor still applies
					// through Hit.
					h.Hit((1 - rd * rd * rd) * damage);
				}
			}
		}
	}
}
