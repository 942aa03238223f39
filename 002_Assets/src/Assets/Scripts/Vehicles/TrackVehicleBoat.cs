/*
 * Steers a boat around a TrackBoat loop like TrackVehicle, aiming at each node plus a fixed random
 * horizontal offset so that boats spread out. Without an assigned track it picks a route flagged
 * neither own nor enemy, or removes itself.
 */
using UnityEngine;

public class TrackVehicleBoat : MonoBehaviour 
{
	public TrackBoat track;
	public Transform node;	
	public float moveSpeed = 10f;
	public float turnSpeed = 90f;
	public Vector3 offset;
	
	// Use this for initialization
	public void Start () 
	{
		// The offset is up to 50 units long after its height is dropped.
		offset = Random.onUnitSphere*50f;
		offset.y = 0f;
		if( track == null )
		{
			TrackBoat[] list = (TrackBoat[])FindObjectsOfType(typeof(TrackBoat));
			if( list != null && list.Length > 0)
			{
				// When several routes qualify, the last one listed wins.
				foreach( TrackBoat t in list )
				{
					if (!t.ourShip && !t.enemyShip)
						track = t;
				}
				
			}
			if( track == null )
			{
				Destroy( this );
				return;
			}
		}
		node = track.GetNextNode( track.FindNearestNode(transform) );
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if( node == null )
			return;

		Vector3 dir = node.position - transform.position + offset;
		dir.y = 0f;
		float dist = dir.magnitude;
		// A wide 80-unit arrival radius, measured to the offset target.
		if( dist < 80f )
		{
			node = track.GetNextNode( node );
			dir = node.position - transform.position + offset;
			dir.y = 0f;
			dist = dir.magnitude;
		}
		
		dir = dir/dist;
		float dot = Vector3.Dot( dir, transform.right );
		// A target nearly straight behind gives almost no sideways component, so the boat is
		// forced into a full-rate turn. Mathf.Sign(0) is 1, so an exact zero turns right.
		if( Mathf.Abs( dot ) < 0.1f )
		{
			if( Vector3.Dot( dir, transform.forward ) < 0f )
				dot = Mathf.Sign( dot );
		}
		dot = dot * turnSpeed * Time.deltaTime;
		
		transform.Rotate(0f, dot, 0f);
		transform.position += transform.forward * moveSpeed * Time.deltaTime;
	}
}
