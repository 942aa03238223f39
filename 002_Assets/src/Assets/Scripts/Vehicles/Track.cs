/*
 * Closed loop of waypoints for vehicles. Start hides the point objects. FindNearestNode and
 * GetNextNode let a follower pick its entry point and then step around the loop, wrapping from the
 * last point back to the first.
 */
using UnityEngine;

public class Track : MonoBehaviour 
{
	public Transform[] point;
	
	// Use this for initialization
	public void Start () 
	{
		foreach( Transform t in point )
			t.gameObject.SetActive(false);
	}
	
	public Transform FindNearestNode( Transform t0 )
	{
		Transform ret = null;
		// Only points with squared distance under 1,000,000 (1000 units) can be returned;
		// otherwise the result is null.
		int minDist = 1000000;
		foreach( Transform t in point )
		{
			float sqrMag = (t.position - t0.position).sqrMagnitude;
			if( sqrMag < minDist )
			{
				ret = t;
				minDist = (int)sqrMag;
			}
		}
		return ret;
	}
	
	public Transform GetNextNode( Transform t0 )
	{
		// Returns null when t0 is not one of the points.
		for( int i=0; i < point.Length; i++ )
			if( point[i] == t0 )
			{
				if( i == point.Length-1 )
					return point[0];
				return point[i+1];
			}
		return null;
	}
	public void OnDrawGizmos()
	{
		if( point == null || point.Length == 0 )
			return;
		Gizmos.color = Color.yellow;
		int i=0;
		for( i=0; i < point.Length-1; i++ )
		{
			Gizmos.DrawLine( point[i].position, point[i+1].position );
		}
		// After the loop, i is the last index, so this closes the loop back to the first point.
		Gizmos.DrawLine( point[i].position, point[0].position );
	}
	
}
