using UnityEngine;

/// <summary>
/// Describes one country: its nations, which terrain types it allows, and localized place names.
/// Each name getter builds a key from a prefix in names and countryName, then returns one random
/// entry of the comma list that key translates to.
/// </summary>
[System.Serializable]
public class Country : MonoBehaviour {
	
	public int countryID = 0;
	public eCondition condition;
	
	public string countryName = "";
	public bool canal;
	
	public eNation[] nations;
	
	public bool
	land = true,
	river = true,
	delta = true,
	seashore = true,
	strait = true,
	island = true,
	islands = true,
	sea = true;
	
	public string GetTownName() { return GetAreaName (0); }
	public string GetRiverName() { return GetAreaName (1); }
	public string GetSeaName() { return GetAreaName (2); }
	public string GetStraitName() { return GetAreaName (3); }
	public string GetIslandName() { return GetAreaName (4); }
	public string GetArchipelagoName() { return GetAreaName (5); }
	public string GetCanalName() { return GetAreaName (6); }
	
	string GetAreaName(int i)
	{
		// Missing or empty translations give an empty string rather than an error.
		if(!Trl.Has(names[i]+countryName))return "";
		string s = Trl.Get(names[i]+countryName);
		if(s == "")return "";
		
		string[] sa;
		// With lineBreakCH set, the ideographic comma splits the list when present; otherwise the
		// ASCII comma does.
		if(MUI_data.lineBreakCH && s.IndexOf('、')>=0)
		{
			sa = s.Split('、');
		}
		else
		{
			sa = s.Split(',');
		}
		
		return sa[Random.Range(0, sa.Length)];
	}
	
	/// <summary>
	/// The order matches the getters: index 0 for towns through 6 for canals.
	/// </summary>
	static string[] names = new string[]{"tTowns_", "tRivers_", "tSeas_", "tStraits_", "tIslands_", "tArchipelagos_", "tCanal_"};
	
	public bool HasNation(eNation n)
	{
		foreach(eNation nat in nations)
		if(nat==n)return true;
		return false;
	}
	
	/// <summary>
	/// Any terrain type without a case yields false.
	/// </summary>
	public bool HasTerrain(eTerrainType tt)
	{
		bool b = false;
		switch(tt)
		{
			case eTerrainType.land: b=land; break;
			case eTerrainType.river: b=river; break;
			case eTerrainType.delta: b=delta; break;
			case eTerrainType.seashore: b=seashore; break;
			case eTerrainType.strait: b=strait; break;
			case eTerrainType.island: b=island; break;
			case eTerrainType.islands: b=islands; break;
			case eTerrainType.sea: b=sea; break;
			case eTerrainType.canal: b=canal; break;
		}
		return b;
	}
}
