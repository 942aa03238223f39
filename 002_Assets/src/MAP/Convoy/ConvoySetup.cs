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
		currentCars--;
	}

	// Use this for initialization
	public void Start () {
		road = RoadManager.FindRoad(transform.position);
		if (road == null) {
			Destroy(this);
			return;
		}

		vertices = road.GetVertices();
		if (vertices == null || vertices.Length == 0) {
			Destroy(this);
			return;
		}

		int tr;
		if (Random.Range(0, 2) < 1) {
			tr = vertices.Length - 88 + 1;
		} else {
			tr = 89;
		}

		int trd;
		if (tr > vertices.Length / 2) {
			trd = -4;
		} else {
			trd = 4;
		}

		maxCars = cars.Length;
		currentCars = maxCars;
		for (int i = 0; i < cars.Length; i++) {
			GameObject go = cars[i];
			Vector3 v;
			if (tr >= 0 && tr < vertices.Length) {
				v = vertices[tr];
			} else {
				v = vertices[Mathf.Min(i*4, vertices.Length-1)];
			}

			GameObject lgo = (GameObject)Instantiate(go, v, transform.rotation);
			lgo.SendMessage("SetParty", party);
			lgo.SendMessage("SetObjective", isObjective);
			lgo.SendMessage("SetDestroyCallback", this.gameObject);
			
			tr+=trd;
		}
	}

	public void SetObjective ( bool b ) {
		isObjective = b;
	}
	
	public void SetParty ( eParty p ) {
		party = p;
	}
}
