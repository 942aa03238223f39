using UnityEngine;

/// <summary>
/// On start, makes sure one plane is usable and its crew can fly. It takes the first undamaged
/// plane; if none exists, it repairs the first damaged default plane, or else the first damaged
/// plane. For each pilot type of that plane, it heals the first wounded pilot with that skill.
/// </summary>
public class FixDeadlock : MonoBehaviour {

	void Start()
	{
		PlayerPlane p = GetPlane(false);
		if(p==null)
		{
			p = GetDefaultDamagedPlane(false);
			if(p==null)
			p = GetPlane(true);
			
			if(p==null)return;
			
			p.FinishRepair();
			Debug.Log("Plane fixed " +p.GetName());
		}
		
		ePilotSkill[] pilotTypes = p.GetPilotTypes();
		
		for(int i=0;i<pilotTypes.Length;i++)
		{
			bool needsHeal = true;
			foreach(Pilot pilot in Player.pilots)
			if(needsHeal && pilot!=null && pilot.IsWounded() && pilot.GetSkill((int)pilotTypes[i])>0)
			{
				pilot.Heal();
				needsHeal = false;
			}
		}
	}

	PlayerPlane GetDefaultDamagedPlane(bool damaged)
	{
		foreach(PlayerPlane pp in Player.planes)
		if(pp!=null)
		{
			if(pp.isDefaultPlane)
			if(pp.IsDamaged())
			{
				return pp;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the first non-null plane whose damaged state equals the flag, or null.
	/// </summary>
	PlayerPlane GetPlane(bool damaged)
	{
		foreach(PlayerPlane pp in Player.planes)
		if(pp!=null)
		{
			if(pp.IsDamaged())
			{
				if(damaged)return pp;
			}
			if(!pp.IsDamaged())
			{
				if(!damaged)return pp;
			}
		}
		
		return null;
	}
}
