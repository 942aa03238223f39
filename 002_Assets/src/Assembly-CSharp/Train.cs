/*
 * Moves a train along a road's vertex list. After sixteen frames the locomotive snaps to the
 * nearest road point. Each Update then advances it by speed unless a raycast sees a hull ahead,
 * and hands the distance moved down a chain of wagons through MoveWagon. Each car aims at the
 * midpoint of vertices vIndex and vIndex + 1, and steps vIndex by four when it reaches that point.
 * The extension restarts a trail by zeroing its time for one frame.
 */
using UnityEngine;
using System.Collections;

public static class TrainRendererExtensions {

    public static void Reset(this TrailRenderer trail, MonoBehaviour instance) {
        instance.StartCoroutine ( ResetTrail(trail) );
    }

    static IEnumerator ResetTrail(TrailRenderer trail) {
        float time = trail.time;
        trail.time = 0;
        yield return 0;
        trail.time = time;
    }
}


public class Train : MonoBehaviour
{
	public bool    showOnRadar;
	public bool    locomotive;
	public float   speed = 10;
	public float   length = 14;

	eRVstate       state = eRVstate.moveForward;
	Train          wagon;
	Road           road;
	int            vIndex = 1;
	float          dist;
	Vector3[]      vertices;
	bool           ready;
	int            obstacle;

	public void DestroyRoadVechicle()
	{
		state = eRVstate.stop;
		Destroy(this);
	}

	public void Start()
	{
		StartCoroutine(StartYielded());
	}

	public IEnumerator StartYielded()
	{
		if(state == eRVstate.stop)
		{
			Destroy(this);
			yield break;
		}

		yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;
		yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;	yield return 1;
		road = RoadManager.FindRoad(transform.position);
		if(road == null)
		{
			Destroy(this);
		}
		else
		{
			vertices = road.GetVertices();

			if(locomotive)
			{
				vIndex = FindNearestVertice(transform.position);
				// Cars in the first half of the array move toward higher indices and the rest move
				// toward lower ones, so each one heads for the farther end.
				if(vIndex > vertices.Length/2)
				{
					state = eRVstate.moveBack;
				}
				else
				{
					state = eRVstate.moveForward;
				}
				transform.position = FindPosition();
				dist = 0;

				ready = true;
				yield return 1;
				// The wagon sits half the sum of both lengths behind; two cars of 14 give 14
				// units. SetPosition then recurses down the chain.
				if(locomotive && wagon != null) wagon.SetPosition(transform.position - transform.forward * (length + wagon.length)/2, vIndex, transform.rotation);
			}
		}
	}

	public void SetWagon(GameObject go)
	{
		wagon = go.GetComponent<Train>();
	}
	
	public void SetPosition(Vector3 p, int i, Quaternion r)
	{
		transform.position = p;
		vIndex = i;
		if(vIndex > vertices.Length/2)
		{
			state = eRVstate.moveBack;
		}
		else
		{
			state = eRVstate.moveForward;
		}
		transform.rotation = r;
		dist = DistToNextPoint();
		if(wagon != null) wagon.SetPosition(transform.position - transform.forward * (length + wagon.length)/2, vIndex, r);
	}
	
	public Vector3 FindPosition()
	{
		return (vertices[vIndex] + vertices[vIndex+1]) * 0.5f;
	}

	public float DistToNextPoint()
	{
		return  (transform.position - FindPosition()).magnitude;
	}

	public void MoveIndex()
	{
		if(state == eRVstate.moveForward)
		{
			// A step of four keeps vIndex on the 1, 5, 9, … sequence that FindNearestVertice
			// returns.
			vIndex += 4;
		}
		else
		if(state == eRVstate.moveBack)
		{
			vIndex -= 4;
		}
		
		if(vIndex < 0)
		{
			state = eRVstate.stop;
		}
		if(vIndex >= vertices.Length)
		{
			state = eRVstate.stop;
		}

	}

	public void Rotate()
	{
		transform.LookAt(FindPosition());
	}

	public float FollowTheRoad(float dt)
	{
		// obstacle is a countdown. A hull within 55 units gives 60, which holds the train for
		// about 59 frames before the next check. A clear path gives -30, which is rechecked after
		// about 29 frames.
		if(obstacle < 0)
		{
			obstacle ++;
		}
		else
		{
			obstacle --;
		}
		if(Mathf.Abs(obstacle) < 2) // recalculate
		{
			obstacle = GetObstacle();	// -30, +60
		}
		if(obstacle > 0) return 0;
			
		dist -= dt * speed;
		// On reaching the target, the index advances, the car turns toward the new midpoint and
		// dist is reset. A stop returns 0, so the wagons stay put.
		if(dist <= 0)
		{
			MoveIndex();
			if(state == eRVstate.stop) return 0;
			Rotate();
			dist = DistToNextPoint();
		}
		transform.position = transform.position + transform.forward * dt * speed;
		return dt*speed;
	}

	public void MoveWagon(float d)
	{
		dist -= d;
		if(dist <= 0)
		{
			MoveIndex();
			if(state == eRVstate.stop) return;
			Rotate();
			dist = DistToNextPoint();
		}
		transform.position = transform.position + transform.forward * d;
		if(wagon != null) wagon.MoveWagon(d);
	}

	public int FindNearestVertice(Vector3 pos)
	{
		// 81,000,000 is 9000 squared, so only vertices within 9000 horizontal units qualify. If
		// none does, index is -1, and -1/4*4+1 gives 1.
		int best = 81000000;
		int index = -1;
		pos.y = 0;
		for(int i = 1; i < vertices.Length; i+= 4)
		{
			Vector3 v = vertices[i];
			v.y = 0;
			float d = (pos - v).sqrMagnitude;
			if(best > d)
			{
				best = (int)d;
				index = i;
			}
		}
		return index/4*4+1;
	}

	public int GetObstacle()
	{
		RaycastHit ray = new RaycastHit();
		if(Physics.Raycast(transform.position + Vector3.up, transform.forward, out ray, 55, AIPilot.hullLayerMask))
			return 60;

		return -30;
	}

	public void Update()
	{
		if(!ready || !locomotive || state == eRVstate.stop) return;
		
		float d = FollowTheRoad(Time.deltaTime);
		if(d > 0 && wagon != null) wagon.MoveWagon(d);

		
		Vector3 p = transform.position; p.y = 0;
		// The train stops once it is more than 2900 units from the origin on the xz plane.
		if(p.sqrMagnitude > 2900.0f * 2900.0f)
		{
			state = eRVstate.stop;
		}
	}
}
