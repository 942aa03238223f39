/*
 * Sails a ship around a closed loop of waypoints by steering toward the next node and moving
 * forward at a fixed speed. Ships that are not boats join a ShipFormation in Start, which places
 * them and supplies the track through InitTrack. The component removes itself once its hull dies.
 */
using UnityEngine;

//--------------------------------------
public class Ship : MonoBehaviour
{
	public bool boat;
	float moveSpeed;
	float turnSpeed;
	Hull hull;
	Vector3[] track;
	int nodeIdx;

	public void Start ()
	{
		// Must run before Register, which reads this hull's party.
		hull = Hull.Get(transform);
		if (!boat)
		ShipFormation.Register(this);
	}
	
	//--------------------------------------
	public void InitTrack (Vector3[] _track, float _moveSpeed, float _turnSpeed)
	{
		// With fewer than two nodes the track stays null and Update skips all movement.
		if (_track.Length < 2)
			return;
		track = _track;
		moveSpeed = _moveSpeed;
		turnSpeed = _turnSpeed;
		// The ship starts near node 0, so it heads for node 1 first.
		nodeIdx = 1;
	}
	
	//--------------------------------------
	public Hull GetHull ()
	{
		return hull;
	}

	//--------------------------------------
	public float GetSpeed ()
	{
		return moveSpeed;
	}

	//--------------------------------------
	public void OnDrawGizmosSelected ()
	{
		if (track == null)
			return;
			
		Gizmos.color = new Color(0.8f, 0.8f, 0.8f, 1);
		int i = 0;
		for (i = 0; i < track.Length-1; i++)
			Gizmos.DrawLine(track[i], track[i+1]);
		
		Gizmos.DrawLine(track[i], track[0]);
		
		// Draws an arrow head at the midpoint of the first segment to show the direction of
		// travel; delta2 is delta turned 90 degrees in the XZ plane.
		Vector3 pos = (track[0]+track[1])/2;
		Vector3 delta = (track[1] - track[0])/10;
		Vector3 delta2 = new Vector3(delta.z, delta.y, -delta.x);
		Gizmos.DrawLine(pos, pos-delta+delta2);
		Gizmos.DrawLine(pos, pos-delta-delta2);
	}
	
	//--------------------------------------
	public void Update ()
	{
	    Debug.Log("++++ Ship.Update : " + hull.GetHP());
	    if (!hull.IsAlive())
	    {
		    // Removes only this component; the GameObject stays.
		    Destroy(this);
		    return;
	    }
	
		if (track == null)
			return;
	
		// find track direction
		Vector3 dir = track[nodeIdx] - transform.position;
		dir.y = 0;
		float dirMag = dir.magnitude;
		
		if (dirMag < 300)
		{
			// take next node on track
			nodeIdx = (nodeIdx+1) % track.Length;
			dir = track[nodeIdx] - transform.position;
			dir.y = 0;
			dirMag = dir.magnitude;
		}
		dir /= dirMag;
		
		float projRight = Vector3.Dot(dir, transform.right);
		// A target almost straight behind gives a near-zero sideways projection, so a full turn is
		// forced instead of a stall.
		if (Mathf.Abs(projRight) < 0.1f &&  Vector3.Dot(dir, transform.forward) < 0)
			projRight = Mathf.Sign(projRight);
		
		float rot = projRight * turnSpeed * Time.deltaTime;
		transform.Rotate(0, rot, 0);

		transform.position += transform.forward * moveSpeed * Time.deltaTime;
	}
	
	//--------------------------------------
}
