using UnityEngine;
using System.Collections.Generic;

// The roads of the current map
public static class RoadManager
{
	private static List<Road> roads = new List<Road>();

	public static void Add(Road r)
	{
		if (!roads.Contains(r))
			roads.Add(r);
	}

	public static void Remove(Road r)
	{
		roads.Remove(r);
	}

	// the road with a vertex nearest to pos, or null if there is no road
	public static Road FindRoad(Vector3 pos)
	{
		Road best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < roads.Count; i++)
		{
			if (roads[i] == null)
				continue;
			Vector3[] v = roads[i].GetVertices();
			for (int j = 0; j < v.Length; j++)
			{
				float d = (v[j] - pos).sqrMagnitude;
				if (d < bestDist)
				{
					bestDist = d;
					best = roads[i];
				}
			}
		}
		return best;
	}
}
