using UnityEngine;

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
		
		ePilotSkill[] sa = p.GetPilotTypes();
		
		for(int i=0;i<sa.Length;i++)
		{
			bool allo = true;
			foreach(Pilot pi in Player.pilots)
			if(allo && pi!=null && pi.IsWounded() && pi.GetSkill((int)sa[i])>0)
			{
				pi.Heal();
				allo = false;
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
