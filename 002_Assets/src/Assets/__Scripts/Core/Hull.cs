using UnityEngine;

public class HullManager : MonoBehaviour
{
	public static Hull [] data;
	public static int num;

	public static void Add(Hull newP)
	{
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
			if(data[i] == h){num--;data[i] = data[num];data[num] = null;return;}
		}
	}

	public static Hull GetEnemyHull(Hull myHull)
	{
		if(data == null || myHull == null)return null;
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
		for(int i = 1; i < num; i++)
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
		if(myHull.party == eParty.friend)
			ep = eParty.enemy;
		else
			ep = eParty.friend;
		Vector3 pos = myHull.transform.position;
		Vector3 dir = myHull.transform.forward;
		Hull foundHull = null;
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
			RaycastHit hit = new RaycastHit();
			Vector3 startRayPos = PlaneSteering.GetPlane().transform.position;

			Vector3 dirFound = foundHull.transform.position - PlaneSteering.GetPlane().transform.position;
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
		range *= range;
		for(int i = 0; i < num; i++)
		{
			Hull h = data[i];
			if(h != null && h != hull)
			{
				float rd = (pos - h.transform.position).sqrMagnitude;
				if(rd < range)
				{
					rd /= range;
					h.Hit((1 - rd * rd * rd) * damage);
				}
			}
		}
	}
}
