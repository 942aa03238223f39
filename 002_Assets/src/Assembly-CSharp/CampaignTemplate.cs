using UnityEngine;

// A campaign (MISSIONS/CAMPAIGNS/Campaign_* prefab): its missions are the child MissionTemplates.
// On MissionGenerator's object the flags say what the current mission needs from a location.
public class CampaignTemplate : MonoBehaviour
{
	public bool ourBase;
	public bool town;
	public bool tanks;
	public bool road;
	public bool boats;
	public bool ships;
	public bool bridge;

	public int MissionsNum()
	{
		int n = 0;
		foreach (Transform t in transform)
			if (t.GetComponent<MissionTemplate>() != null) n++;
		return n;
	}

	public MissionTemplate GetMission(int i)
	{
		int n = 0;
		foreach (Transform t in transform)
		{
			MissionTemplate m = t.GetComponent<MissionTemplate>();
			if (m == null) continue;
			if (n == i)
			{
				if (m.tasks == null || m.tasks.Length == 0) m.LoadTasks();
				return m;
			}
			n++;
		}
		return null;
	}

	// a location fits if it has everything the mission needs (base missions use the base location instead)
	public bool IsLocationOK(Location loc)
	{
		if (loc == null) return false;
		if (town && !loc.town) return false;
		if (tanks && !loc.tanks) return false;
		if (road && !loc.road) return false;
		if (boats && !loc.boats) return false;
		if (ships && !loc.ships) return false;
		if (bridge && !loc.bridge) return false;
		return true;
	}

	public void Clear()
	{
		ourBase = false;
		town = false;
		tanks = false;
		road = false;
		boats = false;
		ships = false;
		bridge = false;
	}
}
