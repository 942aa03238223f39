/*
 * Groups each side's ships into a formation that follows that party's TrackBoat loop. Register
 * creates one formation per side on first use from the SHIPS/Formation resource. Init snaps the
 * formation to the nearest track node, turns it toward the next node and records the node loop.
 * RegisterInt then moves each ship to the next free slot in pos and gives it a copy of the loop
 * shifted sideways to that slot's distance. Speed is scaled by path length so that ships on wider
 * or narrower paths keep pace.
 */
using UnityEngine;

//--------------------------------
public class ShipFormation : MonoBehaviour
{
	//--------------------------------
	public float moveSpeed = 20;
	public float turnSpeed = 3;
	public Transform[] pos;

	static ShipFormation instanceFriend;
	static ShipFormation instanceEnemy;
	static ShipFormation instance;
	TrackBoat track;
	int shipsNum;
	Vector3[] trackPos;
	float trackLength;
	
	//--------------------------------------
	public void Init (eParty party)
	{
		// The slot transforms only mark positions; each one is destroyed once a ship takes it.
		foreach (Transform p in pos)
		    p.gameObject.SetActive(false);
		
		TrackBoat[] ts = (TrackBoat[]) FindObjectsOfType(typeof(TrackBoat));
		if (ts != null  &&  ts.Length > 0)
		{
			foreach (TrackBoat t in ts)
			{
				// Takes the first TrackBoat flagged for this side; any party other than enemy uses
				// the ourShip track.
				if (t.enemyShip && party == eParty.enemy)
				{
					track = t;
					break;
				}
				if (t.ourShip && party != eParty.enemy)
				{
					track = t;
					break;
				}
			}
		}
		if (track == null)
			return;
			
		// Center position on nearest track node and orient towards next node
		Transform trackNode = track.FindNearestNode(transform);
	    Vector3 nodePos = trackNode.transform.position; nodePos.y = 0;
	    transform.position = nodePos;
	    trackNode = track.GetNextNode(trackNode);
	    transform.LookAt(trackNode); 
	    
	    // The array starts at the node the formation sits on, so the segment from trackPos[0] to
	    // trackPos[1] matches its facing.
	    trackPos = GetTrackNodesPos();
	    trackLength = GetTrackLength(trackPos);
	}

	//--------------------------------------
	public Vector3[] GetTrackNodesPos ()
	{
		if (track == null)
			return new Vector3[0];
			
		Vector3[] res = new Vector3[track.point.Length];
		Transform trackNode = track.FindNearestNode(transform);
		for (int i = 0; i < track.point.Length; i++)
		{
			res[i] = trackNode.position;
			trackNode = track.GetNextNode(trackNode);
		}
			
		return res;
	}

	//--------------------------------------
	public float GetTrackLength (Vector3[] pos)
	{
		float res = 0;
		// Includes the closing segment from the last node back to the first. For example, a square
		// with 100-unit sides gives 400; an empty array gives 0.
		for (int i = 0; i < pos.Length; i++)
			res += (pos[i] - pos[(i+1)%pos.Length]).magnitude;
		return res;
	}
	
	//--------------------------------------
	// build a copy of trackPos: offset inside or outside trackPos path, depanding on shipPos
	public Vector3[] GetOffsetedTrackNodesPos (Vector3 shipPos)
	{
		Vector3[] res = new Vector3[trackPos.Length];
		
		// project shipPos to the first line of trackPos 
		Vector3 trackAxis = (trackPos[1] - trackPos[0]);
		trackAxis.Normalize();
		Vector3 dir = shipPos - trackPos[0];
		float projShipOnTrack = Vector3.Dot(dir, trackAxis);
		Vector3 projPoint = trackPos[0] + trackAxis*projShipOnTrack;
		// compute distance from this projected point to deal with shipPos
		float distToTrack = (projPoint - shipPos).magnitude;
		// The sign is positive when the ship lies to the right of the first segment. With the axis
		// along +Z, a ship 50 units toward +X gives +50.
		distToTrack *= Mathf.Sign(Vector3.Dot(Vector3.Cross(trackAxis, dir), Vector3.up));
		
		for (int i = 0; i < trackPos.Length; i++)
		{
			Vector3 a = trackPos[i==0? trackPos.Length-1: i-1];
			Vector3 c = trackPos[i];
			Vector3 b = trackPos[i==trackPos.Length-1? 0: i+1];
			Vector3 from = (a-c).normalized;
			Vector3 to = (b-c).normalized;
			// Bisector of the directions to the two neighbouring nodes, pointing into the corner.
			// On a straight run it is zero, so that node is not moved.
			Vector3 avg = (from + to).normalized;
			res[i] = c + avg*distToTrack;
		}
		
		return res;
	}

	//--------------------------------------
	public void RegisterInt (Ship ship)
	{
		// Ships beyond the number of slots are neither placed nor given a track.
		if (shipsNum >= pos.Length)
			return;
		ship.transform.position = pos[shipsNum].position;
		ship.transform.rotation = pos[shipsNum].rotation;
		Destroy(pos[shipsNum].gameObject);
		if (track != null)
		{
			Vector3[] offsetedTrackPos = GetOffsetedTrackNodesPos(ship.transform.position);
			// For example, a base loop of 400 and an offset loop of 440 give a ratio of 1.1, so
			// speed 20 becomes 22 and the ship laps in the same time.
			float lengthRatio = GetTrackLength(offsetedTrackPos) / trackLength;
			ship.InitTrack(offsetedTrackPos, moveSpeed * lengthRatio, turnSpeed);
		}
		
		shipsNum++;
	}
	
	//--------------------------------------
	static void InitInstance (Ship ship)
	{
		if (ship.GetHull().party == eParty.enemy  &&  instanceEnemy == null)
		{
			// The formation is placed at the first ship that registers, so the nearest node is
			// chosen relative to that ship.
			instanceEnemy = GameObject.Instantiate(Resources.Load("SHIPS/Formation") as GameObject).GetComponent<ShipFormation>();
			instanceEnemy.transform.position = ship.transform.position;
			instanceEnemy.Init(eParty.enemy);
		}
		if (ship.GetHull().party != eParty.enemy  &&  instanceFriend == null)
		{
			instanceFriend = GameObject.Instantiate(Resources.Load("SHIPS/Formation") as GameObject).GetComponent<ShipFormation>();
			instanceFriend.transform.position = ship.transform.position;
			instanceFriend.Init(eParty.friend);
		}
		
		if (ship.GetHull().party == eParty.enemy)
			instance = instanceEnemy;
		else
			instance = instanceFriend;
	}
	
	//--------------------------------------
	static public void Register (Ship ship)
	{
		InitInstance(ship);
		if (instance != null)
			instance.RegisterInt(ship);
	}
}
