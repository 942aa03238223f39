using UnityEngine;

// A place on a location where squadrons of one kind (ground, road, water) are spawned.
public class SpawnArea : MonoBehaviour
{
	public eSpawnArea type;

	static SpawnArea[] areas = new SpawnArea[(int)eSpawnArea.num];

	public void Awake()
	{
		if (type >= 0 && type < eSpawnArea.num) areas[(int)type] = this;
	}

	public void OnDestroy()
	{
		if (type >= 0 && type < eSpawnArea.num && areas[(int)type] == this) areas[(int)type] = null;
	}

	// the area of that kind, or null
	public static SpawnArea Get(eSpawnArea a)
	{
		if (a < 0 || a >= eSpawnArea.num) return null;
		if (areas[(int)a] == null) return null;
		return areas[(int)a];
	}
}
