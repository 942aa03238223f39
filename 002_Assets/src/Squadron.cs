/*
 * Spawns waves of planes from a prefab in a fixed formation and reports how many are still to be
 * dealt with. StartSquadron resets the wave counters, optionally repositions the spawner, and
 * starts CheckNextWave, which deploys the first wave and then each further one only after every
 * plane of the previous wave is gone. GetCount and GetFlyingCount read the planes array that
 * Deploy fills.
 */
using UnityEngine;
using System.Collections;

public class Squadron : MonoBehaviour {
	public int ID;
	
	public eParty party = eParty.enemy;
	public GameObject prefab;
	public int numInWaveStart = 3;
	public int wavesStart = 1;
	public int numInWave = 3;
	public int waves = 1;
	
	public eFormation formation;
	public bool randomXY;
	public bool randomR;
	public bool onRoad;
	public bool isObjective;
	public Vector3 spread = new Vector3(40,0,60);
	public eSpawnArea spawnInArea = eSpawnArea.num;
	public eObjective objective;
	public GameObject conditionGO;
	public eRadio radioMsg;
	public bool ace;
	
	GameObject[] planes;
	Squadron[] squadrons;
	Coroutine startSquadron;

	/// <summary>
	/// Restores the configured counts; clearing planes makes the next Deploy allocate a new array
	/// and skip the radio message.
	/// </summary>
	public void Refresh() {
		numInWave = numInWaveStart;
		waves = wavesStart;
		
		planes = null;
	}

	public void StartSquadron() {
		Refresh();
		
		Renderer r = GetComponent<Renderer>();
		if(r != null)
			r.enabled = false;
		
		// eSpawnArea.num means no area. With an area, the spawner is placed 200 units behind it
		// along its own forward, keeping its original height.
		if(spawnInArea != eSpawnArea.num) {
			SpawnArea a = SpawnArea.Get(spawnInArea);
			float y = transform.position.y;
			if(a != null)
				transform.position = a.transform.position - transform.forward * 200;
			Vector3 v = transform.position;
			v.y = y;
			transform.position = v;
		}
		
		// Stopping the previous run keeps a restart from running two wave loops at once.
		if(startSquadron != null)
			StopCoroutine(startSquadron);
		startSquadron = StartCoroutine(CheckNextWave());
	}
	
	public IEnumerator CheckNextWave() {
		yield return new WaitForSeconds(3);
		Deploy();
		yield return new WaitForSeconds(3);
		// Polls every 3 seconds until no plane of the last wave exists, deploys again, then waits
		// 10 seconds; the loop ends when waves reaches 0.
		while(waves > 0) {
			while(GetFlyingCount() >= 1) {
				yield return new WaitForSeconds(3);
			}
			
			Deploy();
			yield return new WaitForSeconds(10);
		}
	}
	
	void Deploy() {
		if(waves < 1)
			return;
		
		// The array is made only for the first wave, sized by numInWave, and reused later; the
		// radio message is sent only for later waves.
		if(planes == null) {
			planes = new GameObject[numInWave];
		}else{
			if(radioMsg != eRadio.none) {
				Radio.Message(radioMsg);
			}
		}
		
		if(numInWave > aFormation[(int)formation].Length / 2) {
			Debug.LogError("numInWave " + numInWave + " too big");
		}
		// Each formation row holds 9 (right, forward) offset pairs. A plane past the ninth keeps
		// the last pair and adds 2 per extra plane to both offsets: i = 9 gives 19 - 17 = 2, i =
		// 10 gives 4.
		for(int i = 0;i < numInWave;i++) {
			int x = 0;
			int z = 0;
			int j = i;
			if(i * 2 + 1 >= aFormation[(int)formation].Length) {
				x += i * 2 + 1 - (aFormation[(int)formation].Length - 1);
				z += i * 2 + 1 - (aFormation[(int)formation].Length - 1);
				j = aFormation[(int)formation].Length / 2 - 1;
			}
			x += aFormation[(int)formation][j * 2 + 1];
			z += aFormation[(int)formation][j * 2];

			// Offsets are scaled by spread: right by spread.x, forward by spread.z, plus a random
			// height within plus or minus spread.y.
			planes[i] = Instantiate(
				prefab,
				transform.position + Vector3.up * Random.Range(-1f,1f) * spread.y + transform.forward * x * spread.z + transform.right * z * spread.x,
				transform.rotation
			) as GameObject;
			// These three messages use the default option, so Unity logs an error if no component
			// on the plane receives them.
			planes[i].SendMessage("SetParty", party);
			planes[i].SendMessage("SetObjective", isObjective);
			if(ace)
				planes[i].SendMessage("SetAce");
				
			if(!onRoad)
				planes[i].SendMessage("DestroyRoadVechicle", SendMessageOptions.DontRequireReceiver);
			if(randomXY)
				planes[i].transform.position += new Vector3(Random.Range(-0.7f,0.7f) * spread.x, 0, Random.Range(-0.7f, 0.7f) * spread.z);
			// Yaw is a random multiple of 10 degrees from 0 to 350.
			if(randomR)
				planes[i].transform.Rotate(0, Random.Range(0,36) * 10, 0);

		}
		
		waves--;
	}
	
	/// <summary>
	/// Indexed by the formation value as an int: line abreast, single column behind, a wedge
	/// trailing back, and a block three wide.
	/// </summary>
	public static int[][] aFormation = new int[][]{
		new int[]{0,0, 1,0,  -1,0,  2,0, -2,0, 3,0, -3,0, 4,0, -4,0},
		new int[]{0,0, 0,-1, 0,-2,  0,-3, 0,-4, 0,-5, 0,-6, 0,-7, 0,-8},
		new int[]{0,0, 1,-1, -1,-1, 2,-2, -2,-2, 3,-3, -3,-3, 4,-4, -4,-4},
		new int[]{0,0, 1,0,  0,1,   1,1,  -1,0,  -1,1, 0,2,  1,2,  -1,2}
	};
	
	/// <summary>
	/// Counts entries that still exist; Unity's null comparison also treats destroyed planes as
	/// null.
	/// </summary>
	public int GetFlyingCount() {
		if(planes != null) {
			int x = 0;
			foreach(GameObject p in planes) {
				if(p != null)
					x++;
			}
			return x;
		}
		return 0;
	}
	
	/// <summary>
	/// Planes not yet spawned plus those alive. Example: 3 per wave, 2 waves left and 1 alive gives
	/// 7.
	/// </summary>
	public int GetCount() {
		return numInWave * waves + GetFlyingCount();
	}
}
