/*
 * Keeps a static table of up to 32 planes and finds one ahead of a given plane.
 */
using UnityEngine;

public class PlaneManager : MonoBehaviour
{
	public static PlaneBody[] planes;
	
	public static void Add(PlaneBody newP)
	{
		Debug.Log("+++ PlaneManager.Add : " + newP.myName);
		
		// Created on the first Add; once every slot is full, further planes are not stored.
		if (planes == null)
			planes = new PlaneBody[32];
		
		for (int i = 0; i < planes.Length; i++)
			if (planes[i] == null) {
				planes[i] = newP;
				return;
			}
	}
	
	public static PlaneBody GetPlaneInFront(PlaneBody myPlane, float range)
	{
		if (planes == null || myPlane == null)
			return null;
		
		Vector3 myForward = myPlane.transform.forward;
		Vector3 myPos = myPlane.transform.position;
		
		foreach (PlaneBody p in planes) {
			if (p == null || p == myPlane)
				continue;
			
			Vector3 target = p.transform.position - myPos;
			
			if (Vector3.Dot(target, myForward) < 0.0f)
				continue;
			
			float d = target.magnitude;
			
			if (d > range)
				continue;
			
			// Returns the first match in array order inside range and within about 21.6 degrees of
			// forward, not necessarily the nearest.
			if (Vector3.Dot (target / d, myForward) > 0.93f)
				return p;
		}
		
		return null;
	}
}
