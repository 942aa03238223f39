/*
 * Spawns a convoy of car prefabs along the road nearest to this object. Each car is told its
 * party, its objective flag and this object as its destroy callback. The static counters are
 * shared by all convoys, and each Start resets them to its own car count.
 */
using UnityEngine;

public class ConvoySetup : MonoBehaviour {

	public GameObject[]		cars;
	public static int		maxCars = 1;
	public static int		currentCars = 1;
	private Road			road;
	private Vector3[]		vertices;
	private eParty		party;
	public bool			isObjective = false;
	
	public void Destroyed () {
		// Decremented once per call, so callers must report each car only once.
		currentCars--;
	}

	// Use this for initialization
	public void Start () {
		road = RoadManager.FindRoad(transform.position);
		if (road == null) {
			// Removes only this component when no road or vertices are found.
			Destroy(this);
			return;
		}

		vertices = road.GetVertices();
		if (vertices == null || vertices.Length == 0) {
			Destroy(this);
			return;
		}

		int vertexIndex;
		// The convoy starts either 87 vertices from the end or at vertex 89, and then steps 4
		// vertices toward the middle. For example, 300 vertices give 213 with −4, or 89 with +4.
		if (Random.Range(0, 2) < 1) {
			vertexIndex = vertices.Length - 88 + 1;
		} else {
			vertexIndex = 89;
		}

		int vertexStep;
		if (vertexIndex > vertices.Length / 2) {
			vertexStep = -4;
		} else {
			vertexStep = 4;
		}

		maxCars = cars.Length;
		currentCars = maxCars;
		for (int i = 0; i < cars.Length; i++) {
			Vector3 v;
			if (vertexIndex >= 0 && vertexIndex < vertices.Length) {
				v = vertices[vertexIndex];
			} else {
				// If the index falls off the road, the fallback is every fourth vertex from the
				// start, capped at the last one.
				v = vertices[Mathf.Min(i*4, vertices.Length-1)];
			}

			GameObject car = Instantiate(cars[i], v, transform.rotation);
			car.SendMessage("SetParty", party);
			car.SendMessage("SetObjective", isObjective);
			car.SendMessage("SetDestroyCallback", this.gameObject);
			
			vertexIndex+=vertexStep;
		}
	}

	public void SetObjective ( bool b ) {
		isObjective = b;
	}
	
	public void SetParty ( eParty p ) {
		party = p;
	}
}
