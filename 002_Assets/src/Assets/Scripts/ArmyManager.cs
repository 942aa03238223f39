/*
 * Creates one persistent instance from the _PARAMETERS/ArmyManager resource prefab, then answers
 * lookups by nation and equipment type against the EquipmentList components on its direct
 * children. Each static query calls Init when no instance exists, scans data in child order and
 * uses the first match.
 */
using UnityEngine;

public class ArmyManager : MonoBehaviour
{
	public EquipmentList[] data;
	public static ArmyManager instance;
	static bool destroyed;

	public void OnDestroy()
	{
	}

	public static void Init()
	{
		if (instance != null) return;
		if (destroyed) { Debug.LogError("ArmyManager.Init called after destroyed"); return; }
		GameObject go = (GameObject)Instantiate(Resources.Load("_PARAMETERS/ArmyManager"));
		DontDestroyOnLoad(go);
		instance = go.GetComponent<ArmyManager>();
		instance.InitLocal();
	}

	void InitLocal()
	{
		// The first pass counts children that carry an EquipmentList to size the array. The second
		// pass fills it in the same order and skips children without one.
		int c = 0;
		foreach (Transform t in transform)
		{
			if (t.GetComponent<EquipmentList>() != null)
				c++;
		}
		if (c == 0) Debug.LogError("Missing EquipmentList children in ArmyManager object");
		data = new EquipmentList[c];
		c = 0;
		foreach (Transform t in transform)
		{
			if (t.GetComponent<EquipmentList>() != null)
			{
				data[c] = t.GetComponent<EquipmentList>();
				c++;
			}
		}
	}

	public static bool HasNation(eNation nation)
	{
		if (instance == null)
			Init();
		foreach (EquipmentList el in instance.data)
		{
			if (el != null && el.nation == nation) return true;
		}
		return false;
	}

	public static bool Has(eNation nation, eqType type)
	{
		if (instance == null)
			Init();
		foreach (EquipmentList el in instance.data)
		{
			if (el != null && el.Fit(nation,type)) return true;
		}
		return false;
	}

	public static GameObject Get(eNation nation, eqType type)
	{
		if (instance == null)
			Init();
		foreach (EquipmentList el in instance.data)
		{
			if (el != null && el.Fit(nation,type)) return el.Get();
		}
		// When nothing matches, it logs, notifies MissionGenerator and returns null, so callers
		// must handle null.
		Debug.LogError("ArmyManager.NotFound " + nation + " " + type);
		MissionGenerator.MissingObjectForMission();
		return null;
	}
}
