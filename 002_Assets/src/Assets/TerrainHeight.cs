using UnityEngine;

// Height scale of the height map's channels for the mission's terrain type: r = plains, g = hills, b = mountains
public static class TerrainHeight
{
	public static Vector3 InitHValues()
	{
		switch (MissionGenerator.hType)
		{
			case eTerrainH.lakes:
				return new Vector3(20f, 10f, 0f);
			case eTerrainH.plain:
				return new Vector3(40f, 10f, 0f);
			case eTerrainH.plainLake1:
			case eTerrainH.plainLake2:
				return new Vector3(30f, 10f, 0f);
			case eTerrainH.hills:
				return new Vector3(40f, 80f, 0f);
			case eTerrainH.hillsLake1:
			case eTerrainH.hillsLake2:
			case eTerrainH.hillsLakes:
				return new Vector3(30f, 80f, 0f);
			case eTerrainH.mountains:
				return new Vector3(40f, 80f, 250f);
			case eTerrainH.mountainsLake1:
			case eTerrainH.mountainsLake2:
				return new Vector3(30f, 80f, 250f);
		}
		return new Vector3(40f, 80f, 0f);
	}
}
