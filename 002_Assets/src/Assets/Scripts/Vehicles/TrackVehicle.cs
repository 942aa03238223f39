/*
 * Drives a vehicle around a Track at constant speed, turning toward the current node each frame.
 * Without an assigned track it takes the first Track found or removes itself.
 */
using UnityEngine;

public class TrackVehicle : MonoBehaviour 
{
	public Track track;
	public Transform node;	
	public float speed = 10f;
	public float turnSpeed = 90f;
	
	// Use this for initialization
	public void Start () 
	{
		if( track == null )
		{
			Track[] list = (Track[])FindObjectsOfType(typeof(Track));
			if( list != null && list.Length > 0)
				track = list[0];
			else
			{
				Destroy( this );
				return;
			}
		}
		// Starts heading to the node after the nearest one.
		node = track.GetNextNode( track.FindNearestNode(transform) );
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if( node == null )
			return;

		Vector3 dir = node.position - transform.position;
		dir.y = 0f;
		float dist = dir.magnitude;
		// Within 7 units of the target, it switches to the next node.
		if( dist < 7f )
		{
			node = track.GetNextNode( node );
			dir = node.position - transform.position;
			dir.y = 0f;
			dist = dir.magnitude;
		}
		
		dir = dir/dist;
		// Yaw per frame is the sideways component times turnSpeed times deltaTime. A target
		// straight to the right turns at the full 90 degrees per second, while one dead ahead, or
		// dead behind, gives 0.
		float dot = Vector3.Dot( dir, transform.right ) * turnSpeed * Time.deltaTime;
		
		transform.Rotate(0f, dot, 0f);
		transform.position += transform.forward * speed * Time.deltaTime;
	}
}
