using UnityEngine;
using System.Collections;

public class FuelExchange : MonoBehaviour
{
	public void Start()
	{
		StartCoroutine(StartYielded());
	}
	
	public IEnumerator StartYielded()
	{
		if(Player.finishedMissions<5)yield break;
		
		while(Fade.IsFadingIn())
		{
			yield return null;
		}
		
		yield return new WaitForSeconds(1.4f);
		
		while(true)
		{
			if(MessageBox.IsOpen() || BaseMenu.IsOpenedAnyBaseWindow())
			{
				yield return null;
				continue;
			}
			
			// Values 1 to 3 end here, so the offer appears one time in four.
			if(Random.Range(0,4)>0)yield break;
			
			if(Player.GetFuel()<1500)yield break;
			
			// Example: 4500 fuel falls in the 4000 tier and offers 3000 fuel for 12 gold.
			int fuel;
			int gold;
			if(Player.GetFuel()>=6000)
			{
				fuel=5000;
				gold=15;
			}
			else if(Player.GetFuel()>=5000)
			{
				fuel=4000;
				gold=14;
			}
			else if(Player.GetFuel()>=4000)
			{
				fuel=3000;
				gold=12;
			}
			else if(Player.GetFuel()>=3000)
			{
				fuel=2000;
				gold=9;
			}
			else if(Player.GetFuel()>=2000)
			{
				fuel=1000;
				gold=5;
			}
			else
			{
				fuel=500;
				gold=2;
			}
			
			MessageBox.ShowMechanicYesNo(Trl.GetFormat("t_MechanicSellFuelQuestion", ""+fuel, ""+gold));
			
			while(MessageBox.IsOpen())
			{
				yield return null;
			}
			
			if(MessageBox.yes)
			{
				Player.AddFuel(-fuel);
				Player.AddGold(gold);
			}
			
			// Only one offer is made per run, whatever the answer.
			yield break;
		}
	}

}
