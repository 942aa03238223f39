/*
 * Waypoint loop for boats, like Track, with flags marking it as an own or enemy ship route. Start
 * hides the points, and the nearest and next node lookups wrap around. The editor gizmo is colored
 * by route type and draws an arrow on the first segment to show the travel direction.
 */
using UnityEngine;

public class TrackBoat : MonoBehaviour 
{
	public bool	ourShip;
	public bool	enemyShip;	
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
		// The squared limit 81,000,000 means points farther than 9000 units are never found.
		int minDist = 81000000;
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
		// Needs at least two points because the arrow uses point[1].
		if( point == null || point.Length < 2 )
			return;
		Gizmos.color = Color.blue;
		if( ourShip )
			Gizmos.color = new Color( 0f, 0.6f, 1f, 1f );
		// The enemyShip color overrides ourShip when both flags are set.
		if( enemyShip )
			Gizmos.color = new Color( 0.5f,0f,1f, 1f );
		int i=0;
		for( i=0; i < point.Length-1; i++ )
		{
			Gizmos.DrawLine( point[i].position, point[i+1].position );
		}
		Gizmos.DrawLine( point[i].position, point[0].position );
		// The arrowhead sits at the midpoint of the first segment. sh is v turned 90 degrees in
		// the horizontal plane, so the two lines p-v±sh form a chevron pointing toward point[1].
		Vector3 p = ( point[0].position + point[1].position) /2f;
		Vector3 v = (point[1].position - point[0].position)/10f;
		Vector3 sh = new Vector3( v.z, v.y, -v.x );
		Gizmos.DrawLine( p, p-v+sh );
		Gizmos.DrawLine( p, p-v-sh );
	}
	
}
