/*
 * Shows one base building's owned count, next price and fill level, and buys the next level of it.
 * Print writes the name line, the price and a progress value into the material's _progress
 * property. Build checks and spends gold or silver, upgrades the structure, then reprints and
 * calls BaseStructures.Apply. Price grows with the owned count, so each purchase raises the next
 * price.
 */
using UnityEngine;

public class BuildingTag : MonoBehaviour {
	public eBuilding type;
	public TextMesh tmN;
	public TextMesh tmP;
	public GameObject btn;
	public Renderer progress;
	public bool useGold = false;
	public int price = 50;
	
	void OnEnable()
	{
		Print();
	}
	
	public int Price()
	{
		float discMul = 1.0f;
		if(Premium.HasBooster(PremiumType.discountedBuildings))discMul = 0.5f;
		// Each owned level adds a fifth of the base price, each skill level takes off five
		// percent, and the cast truncates. Example: price 50, 5 owned, skill 2 gives 50*2*0.9 =
		// 90, or 45 with the booster.
		return (int)(
			price *
			discMul *
			((5.0f + (float)Player.structures[(int)type]) / 5.0f) *
			((100.0f-Player.skills[(int)eSkills.raiseStructureCosts]*5.0f) / 100.0f)
		);
	}
	
	public void Print()
	{
		int itype = (int)type;
		if(type == eBuilding.baloon || type == eBuilding.aa)
		{
			int count = Player.structures[(int)type];
			int maxCount = BaseStructures.GetTotalBuildingsCount(type);
			// A count above the limit is clamped, and the clamped value is written back to
			// Player.structures.
			if (count > maxCount)
			{
				count = maxCount;
				Player.structures[(int)type] = count;
			}
			
			tmN.text = ""+
				count+
				"/"+
				maxCount+
				"x "+
				Trl.Get("tBuilding_"+itype);
			if(btn != null)btn.SetActive(count < maxCount);
		}
		else
		{
			tmN.text = ""+
				Player.structures[(int)type]+
				"x "+
				Trl.Get("tBuilding_"+itype);
			if(btn != null)btn.SetActive(true);
		}
		tmN.gameObject.SendMessage("TextChanged");
		tmP.text = ""+Price();
		
		float pr = 0.0f;
		// Skipped when none are owned, which keeps every divisor below above zero; building types
		// without a case keep 0.
		if(Player.structures[(int)type]>0)
		{
			switch(type)
			{
				// Ангар
				case eBuilding.hangar:
					pr = (
						(float)Player.GetPlanesCount()/
						((float)Player.structures[(int)type] * Player.planesInHangar)
					);
					break;
				// Казарма
				case eBuilding.barracks:
					pr = (
						(float)Player.GetPilotsCount()/
						((float)Player.pilotsInBarrack * Player.structures[(int)type])
					);
					break;
				// Топливное хранилище
				case eBuilding.fuelTank:
					pr = (
						(float)Player.GetFuel()/
						((float)Player.fuelInTank * Player.structures[(int)type])
					);
					break;
				// Ремонт
				case eBuilding.workshop:
					pr = (
						(float)Player.repairsDone/
						(float)Player.structures[(int)type]
					);
					break;
			}
		}
		progress.material.SetFloat("_progress", pr);
	}
	
	public void Build()
	{
		if(useGold)
		{
			if(Player.GetGold() < Price())
			{
				Radio.MessageBase("NotEnoughGold");
				MessageBox.ShowGoldInApp(Trl.Get("t_NotEnoughGold"));
				return;
			}
			// The price is charged before UpgradeStructure, so it uses the current count, and the
			// Print below then shows the next, higher price.
			Player.AddGold(-Price());
			
			Player.UpgradeStructure(type);
			Premium.BuildStructure();
		}
		else
		{
			if(Player.GetSilver() < Price())
			{
				Radio.MessageBase("NoSilver");
				MessageBox.Show(Trl.Get("t_NoSilver"));
				return;
			}
			
			Player.AddSilver(-Price());
			
			Player.UpgradeStructure(type);
			Premium.BuildStructure();
		}
		
		Print();
		BaseStructures.Apply();
	}
}
