/*
 * Three frames after start, places the object at ground height: boats go to y 0, anything else is
 * moved onto the ground hit by a downward ray.
 */
using UnityEngine;
using System.Collections;

public class StickToGround : MonoBehaviour {
	public bool boat;
	
	public void Start() {
		StartCoroutine(StartYielded());
	}

	public IEnumerator StartYielded() {
		yield return null;
		yield return null;
		yield return null;
		if(boat) {
			Vector3 v = transform.position;
			v.y = 0;
			transform.position = v;
		} else {
			Stick();
		}
	}
	
	public void Stick() {
		Vector3 p = transform.position;
		Vector3 p2 = transform.position;
		p2.y = -100;
		
		// Parking at y -100 keeps the object below the ray, which runs from y 990 down to y -10;
		// it stays there if nothing is hit.
		transform.position = p2;
		
		p.y = 990;
		
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(p, -Vector3.up, out hit, 1000, AIPilot.groundLayerMask)) {
			Vector3 v = transform.position;
			v.y = hit.point.y;
			transform.position = v;
		}
	}
}
