/*
 * Placeholder that turns into a real vehicle once the mission's town bridge exists. The bridge's
 * party decides the nation to spawn from; no party just removes the placeholder. The spawned copy
 * gets its party and objective flag, optionally a Factory and a TrackVehicle on this track, and
 * the placeholder is always destroyed.
 */
using UnityEngine;
using System.Collections;

public class TownVehicle : MonoBehaviour 
{
	public eqType type;
	public Track track;
	public bool addFactory = false;
	
	// Use this for initialization
	
	public void Start()
	{
		StartCoroutine( StartYielded() );
	}
	
	public IEnumerator StartYielded()
	{
		// Polls each frame, waiting past end of frame and then one more frame, until
		// MissionGenerator.townBridge is set.
		while( !MissionGenerator.townBridge )
		{
			yield return new WaitForEndOfFrame();
			yield return null;
		}
		eParty party = MissionGenerator.GetTownBridgeParty();
		if( party == eParty.none )
		{
			Destroy( gameObject);	
			yield break;
		}
		GameObject go = null;
		// Any party other than enemy spawns from the player's nation and is set to friend.
		if (party == eParty.enemy)
		{
			go = ArmyManager.Get(MissionGenerator.enemyNation, type);  
		}
		else
		{
			go = ArmyManager.Get((eNation)Player.GetNation(), type);  
			party = eParty.friend;
		}
		
		// If ArmyManager returns nothing, no vehicle is created but the placeholder is still
		// removed.
		if (go != null)
		{
			GameObject newGO = (GameObject)Instantiate(go, transform.position, transform.rotation);
			newGO.SendMessage("SetParty", party);  
			if( addFactory == true )
			{
				newGO.SendMessage("SetObjective", true );  
				newGO.AddComponent<Factory>();
			}
			else
				newGO.SendMessage("SetObjective", false );  
			newGO.SendMessage("DestroyRoadVechicle", SendMessageOptions.DontRequireReceiver );  
			newGO.SendMessage("RestorePositionOnMission", SendMessageOptions.DontRequireReceiver );  
			if( track != null )
			{
				TrackVehicle tv = newGO.AddComponent<TrackVehicle>();
				tv.track = track;
			}
		}
		Destroy( gameObject);
		
	}
}
