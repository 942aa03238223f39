using UnityEngine;

// One child of the _PARAMETERS/ArmyManager prefab: the prefabs a nation fields for one kind of equipment.
public class EquipmentList : MonoBehaviour
{
	public eNation nation;
	public eqType type;
	public GameObject[] prefabs;

	public bool Fit(eNation n, eqType t)
	{
		if (n != nation || t != type) return false;
		if (prefabs == null) return false;
		foreach (GameObject go in prefabs)
			if (go != null) return true;
		return false;
	}

	// a random prefab of the list
	public GameObject Get()
	{
		if (prefabs == null || prefabs.Length == 0) return null;
		int start = Random.Range(0, prefabs.Length);
		for (int i = 0; i < prefabs.Length; i++)
		{
			GameObject go = prefabs[(start + i) % prefabs.Length];
			if (go != null) return go;
		}
		return null;
	}
}
