using UnityEngine;

// On the bridge prefabs (BRIDGES/Bridge_*). Mission sets party and isObjective from the mission's bridge task
// before the bridge is built; each bridge takes them on. count = bridges standing (Task's bridge tasks).
// In a mission without a town the bridges standing let the TownVehicles spawn their units until the last one falls
// (MissionGenerator.townBridge; a town's MergeMesh sets it once the town is built).
public class Bridge : MonoBehaviour
{
	public static eParty party = eParty.none;
	public static bool isObjective = false;
	public static int count = 0;

	public void Awake()
	{
		// Counting happens in Awake, so every bridge built is included before any Start or
		// OnDestroy runs.
		count++;
	}

	public void Start()
	{
		// DontRequireReceiver lets bridge parts without SetParty or SetObjective ignore these
		// messages.
		gameObject.SendMessage("SetParty", party, SendMessageOptions.DontRequireReceiver);
		gameObject.SendMessage("SetObjective", isObjective, SendMessageOptions.DontRequireReceiver);
		if (MissionGenerator.GetTownParty() == eParty.none)
			MissionGenerator.townBridge = true;
	}

	public void OnDestroy()
	{
		count--;
		// Only the last bridge falling clears townBridge, and only in a mission without a town.
		if (count == 0 && MissionGenerator.GetTownParty() == eParty.none)
			MissionGenerator.townBridge = false;
	}
}
