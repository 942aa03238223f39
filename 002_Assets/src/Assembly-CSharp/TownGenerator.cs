/*
 * Builds a town around this object's position. SetSize writes the town's world rectangle into the
 * shared static area, which the static InsideTown and GetH read; Awake zeroes it and OnDisable
 * restores the default. Generate runs once and reads the town type from MissionGenerator: an
 * airfield, coal mine or headquarters becomes one randomly rotated prefab, and any other type
 * becomes a grid of blocks from GenerateTown. Two frames later it applies the stored block
 * rotations, then waits four more frames and sends MergeMeshNow.
 */
using UnityEngine;
using System.Collections;

public class TownGenerator : MonoBehaviour
{
	public bool generateOnStart;

	public GameObject[] prefabHi;
	public GameObject[] prefabLo;
	public GameObject[] prefabSide;
	public GameObject[] prefabFactory;
	public GameObject[] prefabAirfield;
	public GameObject[] prefabStorage;
	public GameObject[] prefabFuelTank;
	public GameObject[] prefabHQ;
	public GameObject[] prefabRefinery;
	public GameObject[] prefabCoalMine;
	public GameObject[] prefabTownAA;

	public static eParty party = eParty.enemy;
	/// <summary>
	/// The layout is (minX, minZ, maxX, maxZ). The default collapses it to the single point (20000,
	/// 20000), so positions near the origin test as outside.
	/// </summary>
	static Vector4 area = new Vector4(20000, 20000, 20000, 20000); // xz - plane of object

	public Vector2 size = new Vector2(3.0f, 3.0f);

	bool factory;
	bool airfield;
	bool coalMine;
	bool camp;
	bool ready;
	int blockSize = 300;
	int[] rotation;
	Transform[] parts;

	public void Awake()
	{
		area = Vector4.zero;
	}

	public void Start()
	{
		if(generateOnStart) StartCoroutine(Generate());
	}

	public void OnDisable()
	{
		area = new Vector4(20000, 20000, 20000, 20000);
	}

	public void SetSize(Vector2 s)
	{
		generateOnStart = false;
		Debug.Log ("TownType=" + MissionGenerator.GetTownType () );
		if( MissionGenerator.GetTownType() == eqType.airfield)
		{
			s = new Vector2(2, 2);
		}
		size = s;
		
		// Each size unit spans 300 world units, 150 on each side, matching blockSize. For example,
		// size 3 at x = 1000 gives x from 550 to 1450.
		area.x = transform.position.x - s.x * 150;
		area.y = transform.position.z - s.y * 150;
		area.z = transform.position.x + s.x * 150;
		area.w = transform.position.z + s.y * 150;
	}

	public static bool InsideTown(Vector3 pos)
	{
		return InsideTown(pos, 100);
	}

	public static bool InsideTown(Vector3 pos, float margin)
	{
		// This is a rectangle test widened by margin on every side.
		return !(pos.x + margin < area.x || pos.x - margin > area.z || pos.z + margin < area.y || pos.z - margin > area.w);
	}

	public static float GetH(Vector3 pos, float h)
	{
		// Inside the exact town rectangle, the requested height is replaced by the fixed 19.5.
		if(InsideTown(pos, 0))
		{
			return 19.5f;
		}
		return h;
	}

	public IEnumerator Generate()
	{
		// The ready flag makes every call after the first return at once.
		if(ready) yield break;
		ready = true;

		airfield = false;
		factory = false;
		coalMine = false;
		camp = false;
		eqType townType = MissionGenerator.GetTownType();
		switch (townType) {
		case eqType.airfield:
			airfield = true;
			break;
		case eqType.coalMine:
			coalMine = true;
			break;
		case eqType.headquaters:
			camp = true;
			break;
		default:
			// Every remaining type ends with factory set, so GenerateTown places one type-specific
			// building.
			if(townType == eqType.airfield) airfield = true; else factory = true;
			break;

		}

		GameObject town = null;
		if( airfield == true )
		{
			town = Instantiate(prefabAirfield[Random.Range(0, prefabAirfield.Length)], transform.position, transform.rotation) as GameObject;
			town.transform.Rotate(0, Random.Range(0, 360), 0);
		}
		else if( coalMine == true )
		{
			town = Instantiate(prefabCoalMine[Random.Range(0, prefabCoalMine.Length)], transform.position, transform.rotation) as GameObject;
			town.transform.Rotate(0, Random.Range(0, 360), 0);
		}
		else if( camp == true )
		{
			town = Instantiate(prefabHQ[Random.Range(0, prefabHQ.Length)], transform.position, transform.rotation) as GameObject;
			town.transform.Rotate(0, Random.Range(0, 360), 0);
		}
		else
		{
			GenerateTown();
		}

		yield return 1;
		yield return 1;
		if(parts != null) for(int i = 0; i < parts.Length; i++)
		{
			if(parts[i] != null &&  rotation[i] != 0)
				parts[i].Rotate(0, rotation[i], 0);
		}
		yield return 1;
		yield return 1;
		yield return 1;
		yield return 1;
		
		gameObject.SendMessage("MergeMeshNow");
	}

	void GenerateTown()
	{
		eqType type = MissionGenerator.GetTownType();
		eParty missionTownParty = MissionGenerator.GetTownParty();
		int v = Random.Range(0, 10); // Version

		// A 1x2 grid is turned into 2x1, a 2x1 grid is kept, and any other size is raised to at
		// least 3 on each axis.
		if(size.x == 1 && size.y == 2)
		{
			size.x = 2;
			size.y = 1;
		}
		else if(size.x == 2 && size.y == 1)
		{
		}
		else
		{
			size.x = Mathf.Max(3, size.x);
			size.y = Mathf.Max(3, size.y);
		}

		// pos is the centre of block (0,0), which centres the grid on the transform. A 3x3 grid
		// starts 300 units back on both x and z.
		Vector3 pos = transform.position  - new Vector3(size.x - 1, 0, size.y - 1) * 0.5f * blockSize;

		parts = new Transform[(int)(size.x * size.y)];
		rotation = new int[(int)(size.x * size.y)];
		int j = 0;

		int side = 1;
		// side counts down over the border cells that are not corners. For 4x4 there are 16 - 4 -
		// 4 = 8 such cells, so side is 1 to 8 after truncation.
		if(factory && size.x > 2 && size.y > 2) side = (int) (1 + Random.Range(0, size.x * size.y - 4 - (size.x - 2) * (size.y - 2)));
		for(int x = 0; x < size.x; x++)
		{
			for(int y = 0; y < size.y; y++)
			{
				bool add = true;
				int xy = x + y;
			
				// The four corner cells are skipped only when both sides exceed 1, so a 2x1 grid
				// keeps both of its cells.
				if(size.x > 1 && size.y > 1 &&  (xy == 0 || xy == size.x + size.y - 2 || (x == 0 && y == size.y - 1) || (y == 0 && x == size.x - 1))) continue;

				GameObject[] lib = null;
				// The outer ring uses side prefabs, the second ring uses low prefabs, and the
				// interior uses high prefabs.
				if(x == 0 || y == 0 || x == size.x - 1 || y == size.y - 1 )
				{
					lib = prefabSide;
					// The border cell where side reaches 1 is the chosen one. For a factory it
					// takes the type's prefab. In every case it is left unparented from this
					// object.
					if(side-- == 1)
					{
						if(factory)
						{
							switch(type)
							{
							case eqType.refinery: lib = prefabRefinery; break;
							case eqType.storage: lib = prefabStorage; break;
							case eqType.fuelTank: lib = prefabFuelTank; break;
							case eqType.headquaters: lib = prefabHQ; break;
							case eqType.factory: lib = prefabFactory; break;
							case eqType.townAA: lib = prefabTownAA; break;
							}
						}
						add = false;
						Debug.Log(lib);
					}
				}
				else
				if(x == 1 || y == 1 || x == size.x - 2 || y == size.y - 2 )
				{
					lib = prefabLo;
				}
				else
				{
					lib = prefabHi;
				}

				Vector3 p = pos + new Vector3(x, 0, y) * blockSize;

				// v starts at 0 to 9 and grows by 1 or 2 per block, so neighbouring blocks usually
				// pick different variants.
				GameObject prefab = lib[v % lib.Length];
				v += Random.Range(1, 3);
				GameObject go = Instantiate(prefab, p, prefab.transform.rotation) as GameObject;
				parts[j] = go.transform;

				// Border blocks get a fixed angle for their edge, while inner blocks get a random
				// multiple of 90.
				if(x == 0)
				{
					rotation[j] = 180;
				} else
				if(x == size.x - 1)
				{
					rotation[j] = 0;
				} else
				if(y == 0)
				{
					rotation[j] = 90;
				} else
				if(y == size.y - 1)
				{
					rotation[j] = 270;
				} else
				{
					rotation[j] = 90 * Random.Range(0, 4);
				}
				j++;

				if(add) go.transform.parent = transform;
				go.SetActive(true);
				// In friendly towns that are not airfields, every direct child of each block is
				// asked to reset an enemy party.
				if(type != eqType.airfield && missionTownParty == eParty.friend)
				{
					foreach(Transform t in go.transform)
					{
						t.gameObject.SendMessage("ResetPartyIfEnemy", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
