using UnityEngine;

// The buildings of the base as scene objects: for each eBuilding a group object named "STRUCTURES_<building>"
// (e.g. STRUCTURES_aa) whose children are the places of that building, in building order. A building of
// level n shows its first n places; the number of places is the building's maximum level.
public static class BaseStructures
{
	const string groupPrefix = "STRUCTURES_";

	public static int GetTotalBuildingsCount(eBuilding type)
	{
		Transform group = FindGroup(type);
		if (group == null)
			return 0;
		return group.childCount;
	}

	public static void Apply()
	{
		for (int b = 0; b < (int)eBuilding.num; b++)
		{
			GameObject group = GameObject.Find(groupPrefix + (eBuilding)b);
			if (group == null)
				continue;
			int level = Player.structures[b];
			for (int i = 0; i < group.transform.childCount; i++)
			{
				group.transform.GetChild(i).gameObject.SetActive(i < level);
			}
		}
	}

	// The group in the scene, else in the nation's base location prefab.
	static Transform FindGroup(eBuilding type)
	{
		string name = groupPrefix + type;
		GameObject group = GameObject.Find(name);
		if (group != null)
			return group.transform;
		if (BaseLocation.instance == null || BaseLocation.instance.locationPrefab == null)
			return null;
		int nation = Player.GetNation();
		if (nation < 0 || nation >= BaseLocation.instance.locationPrefab.Length)
			return null;
		GameObject location = BaseLocation.instance.locationPrefab[nation];
		if (location == null)
			return null;
		return FindChild(location.transform, name);
	}

	static Transform FindChild(Transform t, string name)
	{
		if (t.name == name)
			return t;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform found = FindChild(t.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}
}
