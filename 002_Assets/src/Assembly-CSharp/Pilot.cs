/*
 * Holds one pilot's look seed, wounded state and four skill levels, and saves them to and loads
 * them from a pipe-separated string. Hurt records the pilot's plane index and seat index from
 * Player, so that Heal can put the pilot back into that seat if it is still empty. textureID seeds
 * the portrait lookup, the generated face (whose parts are picked from its decimal digits) and the
 * name given by PilotNames. The getters call Init when skills is null, so a pilot that was never
 * set up becomes a fighter pilot.
 */
using UnityEngine;

/// <summary>
/// This class keeps player pilots.
/// It is used in planes a base for commanders and in campaigns as rausable asset.
/// It records skills and health status 
/// </summary>

[System.Serializable]
public class Pilot  {

	public int textureID;
	
	int state = 0; // 2=wounded
	public int[] skills;
	
	public void Init(ePilotSkill s)
	{
		// Random.Range with ints excludes the upper bound, so textureID falls in 0..999999.
		textureID = Random.Range (0, 1000000);
		state = 0;
		int i = 4;
		skills = new int[i];
		while (i-- > 0) 
			skills[i] = 0;
		// The chosen skill starts at level 1 and all the others at 0, so s must cast to 0..3.
		skills [(int)s] = 1;
	}

	public void Heal()
	{
		state = 0;

		//restore original status
		if (planeBeforeHurtIdx >= 0 && planeBeforeHurtIdx < Player.GetPlanesCount ()) {
			PlayerPlane source = Player.GetPlayerPlane(planeBeforeHurtIdx);
			// The seat is restored only if the plane still has that seat index and the seat holds
			// no pilot, which shows as a negative value.
			if(source != null && pilotBeforeHurtIdx >=0 && pilotBeforeHurtIdx < source.GetPilotTypes().Length
			&& source.GetPilotAtIndex(pilotBeforeHurtIdx) < 0){
				source.SetPilot (pilotBeforeHurtIdx, Player.GetPilotIndex (this));
			}
		}
		planeBeforeHurtIdx = -1;
		pilotBeforeHurtIdx = -1;
	}

	int planeBeforeHurtIdx = -1;
	int pilotBeforeHurtIdx = -1;

	public void Hurt()
	{
		PlayerPlane plane = Player.GetPlayerPlaneWithPilot (this);
		
		if (plane != null) {
			planeBeforeHurtIdx = Player.GetPlaneIndex (plane);
			// This is the seat index inside the plane, found from the pilot's index in the Player
			// roster.
			pilotBeforeHurtIdx = plane.GetPilotIndex(Player.GetPilotIndex(this));
		} else {
			planeBeforeHurtIdx = -1;
			pilotBeforeHurtIdx = -1;
		}
		state = (int)ePilotState.wounded;
	}
	
	public bool IsWounded()
	{
		return state == (int)ePilotState.wounded;
	}

	public ePilotState GetState()
	{
		if (state == (int)ePilotState.wounded) 
			return (ePilotState)state;
		
		if (Player.GetPlayerPlaneWithPilot (this) != null) 
			return ePilotState.inPlane;
		return ePilotState.ready;
	}
	
	public int RecruitPrice()
	{
		// Example: skills {1,0,0,2} cost 1*25 + 2*20 = 65.
		return skills [0] * 25 + skills [1] * 30 + skills [2] * 15 + skills [3] * 20;
	}

	public void AddSkill (int i)
	{
		// Skill levels stop at 5, and i must be 0..3.
		if (skills [i] < 5)
			skills [i]++;
	}

	public int GetSkill (int i)
	{
		return skills [i];
	}
	
	public string GetName()
	{
		if(skills == null) Init(ePilotSkill.fighterPilot);
		int rank = 0;
		int i = 4;
		while(i-- > 0)
		{
			// The rank is the highest skill level; for example {1,3,0,0} gives tRank_3.
			rank = Mathf.Max(rank, skills[i]);
		}
		return Trl.Get("tRank_"+rank) + " " + PilotNames.GetName(textureID);
	}

	Texture2D texture;

	public Texture2D GetTexture()
	{
		if(skills == null) Init (ePilotSkill.fighterPilot);
		if (texture == null)
			texture = Resources.Load ("PILOTS/Pilot_"+textureID) as Texture2D;
		return texture;
	}

	Material material;

	public Material GetMaterial()
	{
		if(skills == null) Init (ePilotSkill.fighterPilot);

		if (material == null) {
			material = new Material (Resources.Load ("PILOTS/Generator/Pilot") as Material);
		}

		string nationStr = Player.GetNationID();

		// Each face part uses one decimal digit of textureID, wrapped to that part's variant
		// count; for 123456 this gives eyes 6%8=6, nose 5%6=5, mouth 4%5=4 and beard 3%7=3.
		material.SetTexture ("_MainTex2", Resources.Load ("PILOTS/Generator/Eyes_0" + textureID % 10 % 8) as Texture2D);
		material.SetTexture ("_MainTex3", Resources.Load ("PILOTS/Generator/Nose_0" + textureID / 10 % 10 % 6) as Texture2D);
		material.SetTexture ("_MainTex4", Resources.Load ("PILOTS/Generator/Mouth_0" + textureID / 100 % 10 % 5) as Texture2D);
		material.SetTexture ("_MainTex5", Resources.Load ("PILOTS/Generator/Beard_0" + textureID / 1000 % 10 % 7) as Texture2D);
		
		// Headgear and jacket share the ten-thousands digit; wounded takes priority over bomber,
		// and bomber over fighter.
		if(IsWounded()) {
			material.SetTexture ("_MainTex6", Resources.Load ("PILOTS/Generator/Bandage_0"+textureID / 10000 % 10 % 3) as Texture2D);
		}else if (skills [(int)ePilotSkill.bomberPilot] > 0) {
			material.SetTexture ("_MainTex6", Resources.Load ("PILOTS/Generator/Hat_"+nationStr+"_0" + textureID / 10000 % 10 % 4) as Texture2D);
		} else if (skills [(int)ePilotSkill.fighterPilot] > 0) {
			material.SetTexture ("_MainTex6", Resources.Load ("PILOTS/Generator/Helmet_"+nationStr+"_0" + textureID / 10000 % 10 % 6) as Texture2D);
		} else {
			material.SetTexture ("_MainTex6", Resources.Load ("PILOTS/Generator/Hair_0"+textureID / 10000 % 10 % 10) as Texture2D);
		}
		
		if(IsWounded()) {
			material.SetTexture ("_MainTex7", Resources.Load ("PILOTS/Generator/Hospital_pyjamas_00") as Texture2D);
		}else
			material.SetTexture ("_MainTex7", Resources.Load ("PILOTS/Generator/Jacket_"+nationStr+"_0" + textureID / 10000 % 10 % 8) as Texture2D);
		return material;
	}
	
	public string GetSaveString()
	{
		// The format is textureID|state|s0|s1|s2|s3|plane|seat| and ends with a separator.
		string s = textureID + "|" + state + "|";
		for (int i = 0; i < skills.Length; i++) s += skills [i] + "|";
		s+=planeBeforeHurtIdx+"|";
		s+=pilotBeforeHurtIdx+"|";
		return s;
	}
		
	public void LoadFromString(string s)
	{
		string[] ss = s.Split ('|');
		int i = 0;
		textureID = int.Parse (ss [i++]);
		state = int.Parse (ss [i++]);
		skills =new int[4];
		for (int j = 0; j<4; j++)
            skills [j] = int.Parse (ss [i++]);

		planeBeforeHurtIdx = -1;
		pilotBeforeHurtIdx = -1;

		// A string without the index fields leaves both indices at -1, and TryParse turns a
		// non-numeric field into 0.
		if (i >= ss.Length) return;
		int.TryParse (ss [i++], out planeBeforeHurtIdx);
		if (i >= ss.Length) return;
		int.TryParse (ss [i++], out pilotBeforeHurtIdx);
		

	}
	
	
	public void RemoveFromPlane()
	{
		PlayerPlane plane = Player.GetPlayerPlaneWithPilot (this);
		if (plane != null) {
			plane.RemovePilot(Player.GetPilotIndex (this));
		}
	}
	
}
