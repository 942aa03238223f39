/*
 * Picks a plane paint color id from nation and area type and applies the material generated for it
 * to every assigned renderer. Start uses the nation color unless SetColorID or SetColorSetup ran
 * first and set initialized.
 */
using UnityEngine;

public class ChangeMaterial : MonoBehaviour
{
	public eNation nation;
	public Renderer[] renderers;
	/// <summary>
	/// Laid out in rows of three variants, five area types per nation, five nations: 75 entries.
	/// </summary>
	public static int[] col = new int[]
	{
		0,0,0,
		10,10,10,
		20,20,20,
		20,20,20,
		20,20,20,
		
		100,100,100,
		110,110,110,
		120,120,120,
		130,130,130,
		140,140,140,
		
		200,200,200,
		210,210,210,
		220,220,220,
		230,230,230,
		240,240,240,
		
		300,300,300,
		310,310,310,
		320,320,320,
		330,330,330,
		340,340,340,
		
		400,400,400,
		400,400,400,
		400,400,400,
		400,400,400,
		400,400,400
	};
	private bool initialized;
	private int id = -1;

	public void Start()
	{
		if(initialized)return;
		int cid = id;
		// A negative id means no explicit color was set, so the nation color is used.
		if(id<0)cid = GetNationColor(nation);
		CreateTexture(cid);
	}
	
	void CreateTexture(int cid)
	{
		Material m = AirplaneMaterialManager.Generate(cid);
		
		foreach(Renderer r in renderers)
		if(r!=null)r.material = m;
	}
	
	public void SetColorID(int newID)
	{
		initialized = true;
		id = newID;
		CreateTexture(id);
	}
	
	public void SetColorSetup(PlaneColorSetup s)
	{
		initialized = true;
		
		Material m = AirplaneMaterialManager.GenerateS(s);
		
		foreach(Renderer r in renderers)
		if(r!=null)r.material = m;
	}
	
	public static int GetNationColor(eNation nation)
	{
		if(nation==eNation.num)nation=eNation.en;
		return GetNationAreaColor(nation, (int)MissionGenerator.areaType);
	}
	
	public static int GetNationAreaColor(eNation nation, int lType)
	{
		if(nation==eNation.num)nation=eNation.en;
		
		int nat = (int) nation;
		// Example: nation 1, area type 2 gives (5+2)*3 = 21 plus 0 to 2, so col[21..23], each 120.
		int summ = (nat*5+lType)*3+Random.Range(0,3);
		return col[summ];
	}
}
